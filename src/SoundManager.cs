using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds: one background music source (lobby music, battle music) at the music
/// volume, and sound effects on a set of reused sources at the effect volume, each placed at a
/// position or on a moving object. The sources live on a "SoundManager" object kept across scene
/// loads. The clip of each SoundMode is Resources "Sound/&lt;mode name&gt;".
/// </summary>
public class SoundManager
{
    /// <summary>
    /// Resources folder holding one clip per SoundMode, named after the mode.
    /// </summary>
    private const string SoundResourceFolder = "Sound/";

    private GameObject _soundRoot;
    private AudioSource _bgmSource;
    private List<SoundSourceItem> _sfxSourceList = new List<SoundSourceItem>();
    private Dictionary<SoundMode, AudioClip> _clips = new Dictionary<SoundMode, AudioClip>();

    private bool _isVolumeInited;
    private int _bgmVolume = 1;
    private int _sfxVolume = 1;

    public SoundManager()
    {
    }

    /// <summary>
    /// Volume of the sound effects: 1 on, 0 off (the sound setting). Turning it off also mutes the
    /// effects still playing.
    /// </summary>
    public int SFXVolume
    {
        get
        {
            initVolume();
            return _sfxVolume;
        }
        set
        {
            initVolume();
            _sfxVolume = value;
            if (_sfxVolume == 0)
            {
                foreach (SoundSourceItem item in _sfxSourceList)
                {
                    if (item.Source)
                    {
                        item.Source.mute = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Volume of the background music: 1 on, 0 off (the music setting); applies to the music
    /// playing now.
    /// </summary>
    public void ChangeBGMVolume(int volume)
    {
        initVolume();
        _bgmVolume = volume;
        if (_bgmSource)
        {
            _bgmSource.volume = _bgmVolume;
        }
    }

    public void Play(SoundMode soundMode)
    {
        Play(soundMode, null, Vector3.zero, false, null);
    }

    public void Play(SoundMode soundMode, Transform parent)
    {
        Play(soundMode, parent, Vector3.zero, false, null);
    }

    public void Play(SoundMode soundMode, Transform parent, Vector3 position)
    {
        Play(soundMode, parent, position, false, null);
    }

    public void Play(SoundMode soundMode, Transform parent, Vector3 position, Action<AudioSource> onPlay)
    {
        Play(soundMode, parent, position, false, onPlay);
    }

    /// <summary>
    /// Plays the clip of soundMode once or looping. With a parent the sound follows it, at
    /// position relative to it; without one it sits at the world position. Music modes replace the
    /// music playing. onPlay gets the source, e.g. to change its volume or stop it later. None plays
    /// nothing.
    /// </summary>
    public void Play(SoundMode soundMode, Transform parent, Vector3 position, bool isLoop, Action<AudioSource> onPlay)
    {
        if (soundMode == SoundMode.None)
        {
            return;
        }

        AudioClip clip = getClip(soundMode);
        if (clip == null)
        {
            Logger.LogWarning("SoundManager: no clip for " + soundMode);
            return;
        }

        AudioSource source;
        if (isBGM(soundMode))
        {
            source = playBGM(clip, parent, position, isLoop);
        }
        else
        {
            source = playSFX(clip, parent, position, isLoop);
        }

        if (onPlay != null)
        {
            onPlay(source);
        }
    }

    /// <summary>
    /// Plays a battle map's music clip (loaded from its bundle) as the background music.
    /// </summary>
    public void PlayBattleBGM(AudioClip clip, Transform parent, Vector3 position, bool isLoop)
    {
        if (clip == null)
        {
            Logger.LogWarning("SoundManager: battle music clip is null");
            return;
        }
        playBGM(clip, parent, position, isLoop);
    }

    /// <summary>
    /// Stops every sound, music included, and frees all sources (between lobby and battle).
    /// </summary>
    public void ClearSound()
    {
        if (_bgmSource)
        {
            resetSource(_bgmSource);
        }

        _sfxSourceList.RemoveAll(p => !p.Source);
        foreach (SoundSourceItem item in _sfxSourceList)
        {
            resetSource(item.Source);
            item.EndTime = 0f;
        }
    }

    private AudioSource playBGM(AudioClip clip, Transform parent, Vector3 position, bool isLoop)
    {
        initVolume();
        if (!_bgmSource)
        {
            _bgmSource = createSource("BGM");
        }

        _bgmSource.Stop();
        placeSource(_bgmSource, parent, position);
        _bgmSource.clip = clip;
        _bgmSource.loop = isLoop;
        _bgmSource.mute = false;
        _bgmSource.pitch = 1f;
        _bgmSource.volume = _bgmVolume;
        _bgmSource.Play();
        return _bgmSource;
    }

    private AudioSource playSFX(AudioClip clip, Transform parent, Vector3 position, bool isLoop)
    {
        initVolume();
        SoundSourceItem item = getFreeSource();
        AudioSource source = item.Source;

        placeSource(source, parent, position);
        source.clip = clip;
        source.loop = isLoop;
        source.mute = false;
        source.pitch = 1f;
        source.volume = _sfxVolume;
        source.Play();
        item.EndTime = Time.realtimeSinceStartup + clip.length;
        return source;
    }

    /// <summary>
    /// A source not in use: not looping, not playing and past the end of its last clip; a new one
    /// when all are busy. Sources destroyed with the object they followed are dropped.
    /// </summary>
    private SoundSourceItem getFreeSource()
    {
        _sfxSourceList.RemoveAll(p => !p.Source);

        float now = Time.realtimeSinceStartup;
        SoundSourceItem freeItem = _sfxSourceList.Find(p => !p.Source.loop && !p.Source.isPlaying && now >= p.EndTime);
        if (freeItem == null)
        {
            freeItem = new SoundSourceItem(createSource("SFX" + _sfxSourceList.Count));
            _sfxSourceList.Add(freeItem);
        }
        return freeItem;
    }

    private AudioSource createSource(string name)
    {
        GameObject sourceObj = new GameObject(name);
        sourceObj.transform.parent = getSoundRoot().transform;
        AudioSource source = sourceObj.AddComponent<AudioSource>();
        source.playOnAwake = false;
        return source;
    }

    /// <summary>
    /// Puts the source on parent at the local position, or at the world position under the root.
    /// </summary>
    private void placeSource(AudioSource source, Transform parent, Vector3 position)
    {
        if (parent)
        {
            source.transform.parent = parent;
            source.transform.localPosition = position;
        }
        else
        {
            source.transform.parent = getSoundRoot().transform;
            source.transform.position = position;
        }
    }

    private void resetSource(AudioSource source)
    {
        source.Stop();
        source.clip = null;
        source.loop = false;
        source.mute = false;
        source.pitch = 1f;
        source.transform.parent = getSoundRoot().transform;
        source.transform.localPosition = Vector3.zero;
    }

    private AudioClip getClip(SoundMode soundMode)
    {
        AudioClip clip;
        if (!_clips.TryGetValue(soundMode, out clip) || !clip)
        {
            clip = Resources.Load(SoundResourceFolder + soundMode.ToString(), typeof(AudioClip)) as AudioClip;
            if (clip)
            {
                _clips[soundMode] = clip;
            }
        }
        return clip;
    }

    private bool isBGM(SoundMode soundMode)
    {
        return soundMode == SoundMode.LobbyBGM;
    }

    /// <summary>
    /// The volumes start from the user's music and sound settings.
    /// </summary>
    private void initVolume()
    {
        if (!_isVolumeInited)
        {
            _isVolumeInited = true;
            _bgmVolume = GameSystem.Instance.UserSettingManager.UserSettingInfo.MusicValue;
            _sfxVolume = GameSystem.Instance.UserSettingManager.UserSettingInfo.SoundValue;
        }
    }

    private GameObject getSoundRoot()
    {
        if (!_soundRoot)
        {
            _soundRoot = new GameObject("SoundManager");
            UnityEngine.Object.DontDestroyOnLoad(_soundRoot);
        }
        return _soundRoot;
    }

    /// <summary>
    /// An effect source and when its last clip ends.
    /// </summary>
    private class SoundSourceItem
    {
        public readonly AudioSource Source;
        public float EndTime;

        public SoundSourceItem(AudioSource source)
        {
            Source = source;
        }
    }

    /// <summary>
    /// The game's sounds. The numbers are stored in the data tables (t_tank_skill_templete.sound_skill,
    /// t_buff_templete.sound); 0 is no sound.
    /// </summary>
    public enum SoundMode
    {
        None = 0,
        ButtonClick = 1,
        Select = 2,
        Prompt1 = 3,
        Prompt2 = 4,
        LevelUp = 5,
        LobbyBGM = 6,
        EnterBattle = 7,
        EndBattle = 8,
        BattleVictory = 9,
        BattleDefeat = 10,
        BattleDogfall = 11,
        TankEngine = 12,
        TankReload = 13,
        TankBurst = 14,
        Explosion1 = 15,
        Explosion2 = 16,
        Explosion3 = 17,
        Explosion4 = 18,
        Impact1 = 19,
        Impact2 = 20,
        DestroyBox = 21,
        DestroyOil = 22,
        GetOil = 23,
        GetMoney = 24,
        GetDiamond = 25,
        GetPoints = 26,
        OccupationFlag = 27
    }
}

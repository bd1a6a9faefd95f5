/// <summary>
/// A map prop that falls over when a tank drives into it: its hit animation is the fall, so it
/// plays once, and the hit handling (MapItemManager) adds the falling sound for it.
/// </summary>
public class MapFalldownItem : MapEffBase
{
    private bool _isFalldown;

    public override void PlayEffect()
    {
        // A prop already lying down does not fall again.
        if (!_isFalldown)
        {
            _isFalldown = true;
            base.PlayEffect();
        }
    }
}

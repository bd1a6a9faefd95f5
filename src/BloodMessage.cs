/*
 * Floating combat number: Play fills the UILabel from ResultType and Result and hooks the
 * TweenPosition's finish. While the tween runs, Update pins the label's x to FollowTrans. When the
 * tween finishes, the object is destroyed. Set ResultType and Result before calling Play.
 */
using UnityEngine;

public class BloodMessage : MonoBehaviour {

    /// <summary>
    /// 1为非法攻击 2为暴击攻击 3为回血
    /// </summary>
    public byte ResultType { get; set; }

    public int Result { get; set; }

    private UILabel _lblText;

    private TweenPosition _tp;

    public Transform FollowTrans;

    public float FollowXOffset = 200f;

    private bool _isFinish;

    public void Play()
    {
        _lblText = transform.GetComponent<UILabel>();
        _tp = transform.GetComponent<TweenPosition>();
        EventDelegate.Set(_tp.onFinished, onFinish);
        // Any other ResultType leaves the label text as it was, though the tween and finish hook
        // are still set.
        switch (ResultType)
        {
            case 1:
                _lblText.text = "-" + Result;
                break;
            case 2:
                _lblText.text = "Label_BaoJi1".Translate() + "-" + Result;
                break;
            case 3:
                _lblText.text = "+" + Result;
                break;
            default:
                break;
        }
    }

    void Update()
    {
        // Only x is overwritten, so y and z keep whatever the tween set; a target at local x 50
        // puts the label at 250 with the default offset.
        if(!_isFinish && FollowTrans)
        {
            Vector3 pos = transform.localPosition;
            pos.x = FollowTrans.localPosition.x + FollowXOffset;
            transform.localPosition = pos;
        }
    }

    void onFinish()
    {
        _isFinish = true;
        Destroy(gameObject);
    }
   
}

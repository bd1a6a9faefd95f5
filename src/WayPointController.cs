/*
 * Moves a given object along one of two waypoint paths set in the inspector, using iTween at a
 * constant speed (linear ease) and turning the object to face along the path. When the object
 * carries FixTechnical, this component also registers itself as the target of iTween start and end
 * callbacks: onFixPlayEffect when the move begins and onFixMoveEnd with the object when it ends.
 */
using UnityEngine;
using System.Collections;

public class WayPointController : MonoBehaviour
{
    public Transform[] FixPath;

    public Transform[] RocketPath;

    private GameObject _fixGo;

    public void BegionFixMove(GameObject fix)
    {
        BegionWayPoint(fix, FixPath,40);
    }

    public void BegionRocketMove(GameObject rocket)
    {
        BegionWayPoint(rocket, RocketPath, 40);
    }

    /// <summary>
    /// speed is passed to iTween as a rate rather than a duration, so longer paths take longer.
    /// Both public wrappers use 40.
    /// </summary>
    public void BegionWayPoint(GameObject player,Transform[] wayPoints, float speed = 40)
    {
        Hashtable ht = new Hashtable();
        ht.Add("path", wayPoints);
        ht.Add("easeType", iTween.EaseType.linear);
        ht.Add("speed", speed);
        ht.Add("movetopath", true);
        ht.Add("orienttopath", true);
        if (player.GetComponent<FixTechnical>() !=null)
        {
            _fixGo = player;
            StopCoroutine(onFixPlayEffect());
            // The callbacks are named by string on this GameObject, so renaming either method
            // silently breaks them.
            ht.Add("onstart", "onFixPlayEffect");
            ht.Add("onstarttarget", gameObject);
            ht.Add("oncomplete", "onFixMoveEnd");
            ht.Add("oncompletetarget", gameObject);
            ht.Add("oncompleteparams", player);
        }
        iTween.MoveTo(player, ht);
    }

    private IEnumerator onFixPlayEffect()
    {
        // After 1.1 seconds it pauses the tween of the last fix object started here, plays its
        // "attack" animation, waits 5 seconds, then resumes the move.
        yield return new WaitForSeconds(1.1f);
        if (_fixGo !=null)
        {
            iTween.Pause(_fixGo);
            _fixGo.animation.Play("attack");
            yield return new WaitForSeconds(5);
            iTween.Resume(_fixGo);
        }
    } 

	private void onFixMoveEnd(GameObject fixGO)
	{
	    FixTechnical fixtech = fixGO.GetComponent<FixTechnical>();
		// At the end of the path, turns the object's lobby effect back on and resets its
		// next-effect timer.
		fixtech.SetFixTechLobbyPlayEffect(true);
	    fixtech.resetNextPlayZhiLiaoEffectTime();
	}
}

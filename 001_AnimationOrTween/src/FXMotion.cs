/*
 * Moves a particle object for skill visuals. Each Play or Init method places and activates it, and
 * the path-based ones drive it with iTween.MoveTo along a list of points, with each duration
 * scaled by MoveTime. PlayCurve inserts a randomized middle point to make an arc. The callback
 * overload of PlayLine also schedules an event for when the move ends. InitDirectional leaves
 * lifetime to DestroySelf instead of moving the object. The shared path list is cleared at the
 * start of each move.
 */
using UnityEngine;
using System.Collections.Generic;

public class FXMotion : MonoBehaviour
{

    public SkillUseType sType = SkillUseType.unknow;


    /// <summary>
    /// 特效點，階層結構。
    /// </summary>
    private List<Vector3> path = new List<Vector3>();


    /// <summary>
    /// 速度比例
    /// </summary>
    public float MoveTime = 1;

    public FXMotion()
    {
    }
    public void InitDirectional(
 SkillUseType stype, Vector3 pos, Quaternion rot,
 float speed, DmgUnit ref_dmg)
    {
        // Records directional, then lifts the object one unit along its own up axis after
        // rotating, and gives DestroySelf a 5 second timeout.
        this.sType = SkillUseType.directional;

        transform.position = pos;
        transform.rotation = rot;
        gameObject.SetActive(true);
        transform.Translate(0, 1, 0);
        GetComponent<DestroySelf>().timeout = 5;
        GetComponent<DestroySelf>().ResetTime();
    }

    public void InitDirDis(Vector3 from, Vector3 to, DmgUnit ref_dmg)
    {
        this.sType = SkillUseType.directional;
        transform.position = from;
        gameObject.SetActive(true);
        path.Clear();
        path.Add(from);
        path.Add(to);
        float time = 0.4f;
        iTween.MoveTo(transform.gameObject, iTween.Hash("path", path.ToArray(), "time", time * MoveTime, "orienttopath", false,
                                    "looktime", 0.0f, "easetype", iTween.EaseType.linear));
    }


    //爆炸球
    public void PlayCurve(Vector3 from, Vector3 to, DmgUnit ref_dmg)
    {
        transform.position = from;
        path.Clear();
        path.Add(from);
        // 得到中間節點
        Vector3 vec = Vector3.MoveTowards(from, to, Vector3.Distance(from, to) / 2.3f);
        vec.Set(vec.x, (vec.y + UnityEngine.Random.Range(-0.5f, 3.0f)), (vec.z + UnityEngine.Random.Range(-3.0f, 3.0f)));
        path.Add(vec);
        path.Add(to);
        gameObject.SetActive(true);
        float time = 0.4f;
        iTween.MoveTo(transform.gameObject, iTween.Hash("path", path.ToArray(), "time", time * MoveTime, "orienttopath", false,
                                    "looktime", 0.0f, "easetype", iTween.EaseType.linear, "oncomplete", "Complete", "oncompletetarget", gameObject));
    }
    //直接砍
    public void PlayLine(Transform from, Transform to, DmgUnit ref_dmg)
    {


        transform.position = from.position;

        gameObject.SetActive(true);
        path.Clear();
        path.Add(from.position);
        path.Add(to.position);
        float time = 0.4f;
        iTween.MoveTo(transform.gameObject, iTween.Hash("path", path.ToArray(), "time", time * MoveTime, "orienttopath", false,
                                    "looktime", 0.0f, "easetype", iTween.EaseType.linear, "oncomplete", "Complete", "oncompletetarget", gameObject));
    }


    /// <summary>
    /// 直線開火
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <param name="ev"></param>
    public void PlayLine(Transform from, Transform to, EventDelegate.Callback ev)
    {
        transform.position = from.position;

        gameObject.SetActive(true);

        path.Clear();
        path.Add(from.position);
        transform.LookAt(to);
        // The end point keeps the start height, so the shot travels level; LookAt turns the object
        // toward the target first.
        path.Add(new Vector3(to.position.x, from.position.y, to.position.z));

        float time = 1;
        iTween.MoveTo(transform.gameObject, iTween.Hash("path", path.ToArray(), "time", time * MoveTime, "orienttopath", false,
                                    "looktime", 0.0f, "easetype", iTween.EaseType.linear, "oncomplete", "Complete", "oncompletetarget", gameObject));

        // The callback fires after the same time as the move (1 s times MoveTime), scheduled
        // separately from iTween's completion.
        CorutineInstance.Inst.TimeWaitEventStart(null, time * MoveTime, ev);
    }

    /// <summary>
    /// Named as iTween's oncomplete handler; it does nothing.
    /// </summary>
    void Complete()
    {
    }

    /// <summary>
    /// 正常位置播放
    /// </summary>
    /// <param name="pos"></param>
    public void PlayNormal(Vector3 pos)
    {
        transform.position = pos;
        gameObject.SetActive(true);
    }

    public void InitMoveRange(Vector3 pos, DmgUnit refDmg)
    {
        transform.position = pos;
        gameObject.SetActive(true);
    }

    void OnDisable()
    {
    }

}

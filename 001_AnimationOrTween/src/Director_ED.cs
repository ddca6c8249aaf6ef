/*
 * Plays a two-act scripted cutscene with the main camera, three monsters and particle effects
 * found by name in Awake. For each act, Update starts a new coroutine every frame until that act's
 * _OK flag is set. Only the first of these runs the timed event sequence, guarded by Action01.
 * Each later one adds one frame of scaled time to TimeCount and applies the camera or monster
 * motion whose TimeCount window is current. Act two ends by invoking OnEDDirEnd.
 */
using System.Collections;
using UnityEngine;

public class Director_ED : MonoBehaviour
{
    public delegate void OnEndDel();

    /// <summary>
    /// Invoked once, when act two's sequence finishes; it must be assigned before then, since it is
    /// called directly.
    /// </summary>
    public OnEndDel OnEDDirEnd;

    GameObject Camera;
    float CameraSpeed;
    /// <summary>
    /// Elapsed scaled seconds of the current act, advanced by the per-frame coroutines and reset to
    /// zero at the start and end of each act's sequence.
    /// </summary>
    public float TimeCount;

    /// <summary>
    /// ActNN marks that an act has been set up and ActNN_OK that its sequence has finished; Update
    /// reads these pairs to move from act one to act two.
    /// </summary>
    public bool Act01;
    public bool Act01_OK;
    public bool Act02;
    public bool Act02_OK;

    GameObject Monsters;
    GameObject monster_158;
    GameObject monster_157;
    GameObject monster_000;

    GameObject Particles;
    GameObject P9500;
    GameObject P9500_1;
    GameObject Teleport;
    GameObject P9902;
    GameObject P0562;
    GameObject P0157;
    GameObject P1157;
    GameObject P1157_1;
    GameObject P1157_2;
    GameObject P1157_3;
    GameObject P1157_4;
    GameObject P_FinalWhite;

    /// <summary>
    /// True while an act's timed sequence runs; both acts share it, so act one must clear it before
    /// act two's sequence can start, and TimeCount only advances while it is set.
    /// </summary>
    bool Action01;

    Quaternion _lookRotation;

    Vector3 _direction;

    /// <summary>
    /// GameObject.Find only returns active objects, so the three roots must be active here, while
    /// Transform.Find also reaches inactive children.
    /// </summary>
    void Awake()
    {
        Camera = GameObject.Find("Main Camera");
        P9500 = Camera.transform.Find("P9500").gameObject;
        P9500_1 = Camera.transform.Find("P9500_1").gameObject;
        P_FinalWhite = Camera.transform.Find("P_FinalWhite").gameObject;

        Monsters = GameObject.Find("Monsters");
        monster_158 = Monsters.transform.Find("monster_158").gameObject;
        monster_157 = Monsters.transform.Find("monster_157").gameObject;
        monster_000 = Monsters.transform.Find("monster_000").gameObject;

        Particles = GameObject.Find("Particles");
        Teleport = Particles.transform.Find("Teleport").gameObject;
        P9902 = Particles.transform.Find("P9902").gameObject;
        P0562 = Particles.transform.Find("P0562").gameObject;
        P0157 = Particles.transform.Find("P0157").gameObject;
        P1157 = Particles.transform.Find("P1157").gameObject;
        P1157_1 = Particles.transform.Find("P1157_1").gameObject;
        P1157_2 = Particles.transform.Find("P1157_2").gameObject;
        P1157_3 = Particles.transform.Find("P1157_3").gameObject;
        P1157_4 = Particles.transform.Find("P1157_4").gameObject;
    }

    void Update()
    {
        if (!Act01)
        {
            Act01 = true;
            Camera.transform.localPosition = new Vector3(-2.42f, 2.72f, -10f);
            Camera.transform.rotation = Quaternion.Euler(13, 90, 0);
        }

        // Starts another coroutine every frame until act one finishes; these per-frame starts are
        // what advance TimeCount and drive the timed camera motion.
        if (Act01 && !Act01_OK) StartCoroutine(Act01Cs());

        // Runs on the first frame after act one finishes: it puts the camera and monster_000 at
        // act two's start and hides monster_157.
        if (!Act02 && Act01_OK)
        {
            Act02 = true;
            Camera.transform.localPosition = new Vector3(-3.23f, 2.49f, -10f);
            Camera.transform.rotation = Quaternion.Euler(13, 90, 0);
            monster_000.transform.localPosition = new Vector3(1f, 0, -10f);
            monster_157.SetActive(false);
        }

        if (Act02 && !Act02_OK) StartCoroutine(Act02Cs());

    }

    IEnumerator Act01Cs()
    {
        // The first coroutine waits here through the whole act-one sequence; in every later one
        // Action01 is already true, so the nested call does nothing and the timeline checks below
        // run.
        yield return StartCoroutine(Act01_Action01());

        if (Action01) TimeCount += Time.deltaTime;

        // At 1 unit per second for 1.5 seconds, the camera moves at most 1.5 units from (-2.42,
        // 2.72) toward (-0.67, 2.49).
        if (TimeCount > 0 && TimeCount <= 1.5) Camera.transform.localPosition = Vector3.MoveTowards(Camera.transform.localPosition, new Vector3(-0.67f, 2.49f, -10f), Time.deltaTime * 1f);

        if (TimeCount > 1.5 && TimeCount <= 1.7) ShakeCamera();
        if (TimeCount > 1.7 && TimeCount <= 1.9) RevCamera();

        if (TimeCount > 2.3 && TimeCount <= 2.5) ShakeCamera();
        if (TimeCount > 2.5 && TimeCount <= 2.7) RevCamera();

        if (TimeCount > 2.7 && TimeCount <= 3) ShakeCamera();
        if (TimeCount > 3 && TimeCount <= 3.2) RevCamera();

        // Camera and monster_000 both head toward act two's start positions, which Update also
        // sets directly when act two begins.
        if (TimeCount > 5 && TimeCount <= 11) Camera.transform.localPosition = Vector3.MoveTowards(Camera.transform.localPosition, new Vector3(-3.23f, 2.49f, -10f), Time.deltaTime * 0.6f);
        if (TimeCount > 5 && TimeCount <= 11) monster_000.transform.localPosition = Vector3.MoveTowards(monster_000.transform.localPosition, new Vector3(1f, 0, -10f), Time.deltaTime * 0.6f);
    }

    /// <summary>
    /// The waits use scaled time, so the timeScale changes below stretch them in real time.
    /// </summary>
    IEnumerator Act01_Action01()
    {
        if (!Action01)
        {
            Action01 = true;
            TimeCount = 0;

            P9500.SetActive(true);
            
            yield return new WaitForSeconds(1.5f);

            monster_157.GetComponentInChildren<Animator>().Play("hurt");
            P0157.SetActive(true);
            P1157.SetActive(true);
            
            yield return new WaitForSeconds(0.8f);

            monster_157.GetComponentInChildren<Animator>().Play("hurt");

            P1157_1.SetActive(true);

            yield return new WaitForSeconds(0.4f);

            P1157_2.SetActive(true);

            yield return new WaitForSeconds(0.2f);

            // At timeScale 0.2, each 0.2-second wait that follows lasts about one real second.
            Time.timeScale = 0.2f;

            P1157_3.SetActive(true);

            monster_157.GetComponentInChildren<Animator>().Play("idle");
            monster_157.GetComponentInChildren<Animator>().Play("hurt");

            yield return new WaitForSeconds(0.2f);

            P1157_4.SetActive(true);
            
            yield return new WaitForSeconds(0.2f);
            
            // At 0.1, the next 0.2-second wait takes about 2 real seconds, and the 0.8-second wait
            // after hiding monster_157 takes about 8, until timeScale returns to 1.
            Time.timeScale = 0.1f;

            monster_157.GetComponentInChildren<Animator>().Play("hurt");

            P1157.SetActive(true);
            P9500.SetActive(true);

            yield return new WaitForSeconds(0.2f);

            monster_157.SetActive(false);

            yield return new WaitForSeconds(0.8f);

            Time.timeScale = 1;

            monster_000.GetComponentInChildren<Animator>().Play("move");

            yield return new WaitForSeconds(5f);

            monster_000.GetComponentInChildren<Animator>().Play("idle");

            // Marks act one done and clears the shared guard and clock, so Update can set up act
            // two and its sequence starts from zero.
            Act01_OK = true;
            Action01 = false;
            TimeCount = 0;
        }
    }

    IEnumerator Act02Cs()
    {
        yield return StartCoroutine(Act02_Action01());

        if (Action01) TimeCount += Time.deltaTime;
        
        if (TimeCount > 1 && TimeCount <= 1.2) ShakeCamera();
        if (TimeCount > 1.2 && TimeCount <= 1.4) RevCamera();
        
        if (TimeCount > 4.5 && TimeCount <= 4.7) ShakeCamera();
        if (TimeCount > 4.7 && TimeCount <= 4.9) RevCamera();

        // In these windows monster_000 turns toward the target point, each frame covering a
        // deltaTime * 0.8 fraction of the remaining angle; with a deltaTime of 0.02, that is 1.6
        // percent per frame.
        if (TimeCount > 8.5 && TimeCount <= 13) _direction = (new Vector3(-1.5f, 0, -10) - monster_000.transform.localPosition).normalized;
        if (TimeCount > 8.5 && TimeCount <= 13) _lookRotation = Quaternion.LookRotation(_direction);
        if (TimeCount > 8.5 && TimeCount <= 13) monster_000.transform.rotation = Quaternion.Slerp(monster_000.transform.rotation, _lookRotation, Time.deltaTime * 0.8f);
        
        if (TimeCount > 18 && TimeCount <= 23) _direction = (new Vector3(3f, 0, -10) - monster_000.transform.localPosition).normalized;
        if (TimeCount > 18 && TimeCount <= 23) _lookRotation = Quaternion.LookRotation(_direction);
        if (TimeCount > 18 && TimeCount <= 23) monster_000.transform.rotation = Quaternion.Slerp(monster_000.transform.rotation, _lookRotation, Time.deltaTime * 0.8f);

        // Overlaps the second turn window, so from 22 to 23 the monster moves and turns at once,
        // at 0.6 units per second.
        if (TimeCount > 22 && TimeCount <= 26) monster_000.transform.localPosition = Vector3.MoveTowards(monster_000.transform.localPosition, new Vector3(3f, 0, -10f), Time.deltaTime * 0.6f);
    }

    IEnumerator Act02_Action01()
    {
        if (!Action01)
        {
            Action01 = true;
            TimeCount = 0;

            yield return new WaitForSeconds(1f);

            monster_000.GetComponentInChildren<Animator>().Play("attack");

            P0562.SetActive(true);

            yield return new WaitForSeconds(3.5f);

            Teleport.SetActive(true);

            P9902.SetActive(true);

            yield return new WaitForSeconds(4f);

            monster_000.GetComponentInChildren<Animator>().Play("move");

            yield return new WaitForSeconds(4.5f);

            monster_000.GetComponentInChildren<Animator>().Play("idle");

            yield return new WaitForSeconds(1f);

            monster_000.GetComponentInChildren<Animator>().Play("idle_02");

            yield return new WaitForSeconds(2f);

            monster_000.GetComponentInChildren<Animator>().Play("idle");

            yield return new WaitForSeconds(2f);

            monster_000.GetComponentInChildren<Animator>().Play("move");

            yield return new WaitForSeconds(6f);

            // Under timeScale 0.2, the 1.5-second wait lasts about 7.5 real seconds before normal
            // speed returns.
            Time.timeScale = 0.2f;

            P_FinalWhite.SetActive(true);

            yield return new WaitForSeconds(1.5f);

            Time.timeScale = 1;

            Act02_OK = true;
            Action01 = false;
            TimeCount = 0;

            OnEDDirEnd();
        }
    }

    /// <summary>
    /// Steps the camera toward a random point up to 30 units off the act's anchor on x and z. With
    /// a deltaTime of 0.02 the step is 0.1 units, so the camera jitters rather than jumps.
    /// </summary>
    void ShakeCamera()
    {
        if(Act01 && !Act02)
        {
            var rod = Random.Range(-30f, 30f);
            var rod2 = Random.Range(-30f, 30f);
            Camera.transform.localPosition = Vector3.MoveTowards(Camera.transform.localPosition, new Vector3(-0.67f + rod, 2.49f, -10f + rod2), Time.deltaTime * 5f);
        }

        if(Act02)
        {
            var rod = Random.Range(-30f, 30f);
            var rod2 = Random.Range(-30f, 30f);
            Camera.transform.localPosition = Vector3.MoveTowards(Camera.transform.localPosition, new Vector3(-3.23f + rod, 2.49f, -10f + rod2), Time.deltaTime * 5f);
        }
    }

    /// <summary>
    /// Returns the camera toward the current act's anchor at 15 units per second, three times the
    /// shake speed.
    /// </summary>
    void RevCamera()
    {
        if (Act01 && !Act02) Camera.transform.localPosition = Vector3.MoveTowards(Camera.transform.localPosition, new Vector3(-0.67f, 2.49f, -10f), Time.deltaTime * 15f);
        if (Act02) Camera.transform.localPosition = Vector3.MoveTowards(Camera.transform.localPosition, new Vector3(-3.23f, 2.49f, -10f), Time.deltaTime * 15f);
    }
}

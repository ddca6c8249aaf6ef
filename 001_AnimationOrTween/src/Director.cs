/*
 * Plays a fixed five-act cutscene by moving the main camera, a set of monster models and particle
 * effect objects that it finds by name in the scene. Update runs the acts in order: each act has a
 * one-time setup block guarded by ActNN, then its coroutine is started again on every frame until
 * that act's ActNN_OK flag turns true, which lets the next act's setup run. Each per-frame copy
 * adds Time.deltaTime to the shared TimeCount and applies whatever camera or monster step falls in
 * the current time window. A nested Action coroutine plays the act's timed beats once, then resets
 * the shared Action flags. After the fifth act, OnOPDirEnd is raised.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Director : MonoBehaviour
{
    /// <summary>
    /// Signature of the callback raised once the final act has finished; it takes and returns
    /// nothing.
    /// </summary>
    public delegate void OnEndDel();
    /// <summary>
    /// Invoked without a null check at the end of Act05_Action01, so a handler must be assigned
    /// before the fifth act ends or the call throws a NullReferenceException.
    /// </summary>
    public OnEndDel OnOPDirEnd;

    /// <summary>
    /// The object named "Main Camera"; several effect objects are its children, so they travel with
    /// the view.
    /// </summary>
    private GameObject Camera;
    /// <summary>
    /// Used two ways: as units per second for the opening descent in Act01Cs (1.2) and as the Slerp
    /// factor in Act03Cs (6).
    /// </summary>
    private float CameraSpeed;
    /// <summary>
    /// Shared act clock in scaled seconds. Each per-frame act coroutine adds Time.deltaTime to it,
    /// and it is set back to 0 around each act's beat sequence, so every act's windows are measured
    /// from its own start. Because deltaTime follows Time.timeScale, the clock slows during the
    /// slow-motion stretches.
    /// </summary>
    public float TimeCount;
    /// <summary>
    /// For each act N, ActNN is set once its setup block in Update has placed the camera and
    /// models, and ActNN_OK is set once its beat sequence has finished; the ActNN_OK of one act
    /// triggers the next act's setup.
    /// </summary>
    public bool Act01;
    public bool Act01_OK;
    public bool Act02;
    public bool Act02_OK;
    public bool Act03;
    public bool Act03_OK;
    public bool Act04;
    public bool Act04_OK;
    public bool Act05;
    public bool Act05_OK;

    /// <summary>
    /// These make the Glaciwaker and Powmen effects fire once, even though Act01Cs is started again
    /// every frame.
    /// </summary>
    private bool Glaciwaker_OK;
    private bool Powmen_OK;

    /// <summary>
    /// Parent found by name; the monster fields below are its children.
    /// </summary>
    private GameObject Monsters;
    private GameObject monster_005;
    private GameObject monster_009;
    private GameObject monster_069;
    private GameObject monster_072;
    private GameObject monster_073;
    private GameObject monster_158;
    private GameObject monster_157;
    private GameObject monster_000;

    /// <summary>
    /// Parent of most effect objects; each effect is switched on with SetActive(true) at its beat.
    /// </summary>
    private GameObject Particles;
    private GameObject P0072;
    private GameObject P1072;
    private GameObject P0073;
    private GameObject P1073;
    private GameObject P0557;
    private GameObject P0009;
    private GameObject P1016;
    private GameObject P0158;
    private GameObject P9500;
    private GameObject P9500_1;
    private GameObject Glaciwaker;
    private GameObject Powmen;
    private GameObject Teleport;
    private GameObject P9902;
    private GameObject P1515;
    private GameObject P0157;
    private GameObject P1157;
    private GameObject P1157_1;
    private GameObject P1157_2;
    private GameObject P1157_3;
    private GameObject P1157_4;
    private GameObject P_DarkHole;
    private GameObject P_finalBrust;
    private GameObject P_FinalBlack;

    /// <summary>
    /// Shared by all acts and reset to false when each act finishes. In acts 1 and 2, ActionNN
    /// gates starting a beat coroutine, and ActionNN_OO lets only the first of the many started
    /// copies play the beats. From act 3 on, Action01 marks that the act's beat sequence is running
    /// and that TimeCount should advance.
    /// </summary>
    private bool Action01;
    private bool Action01_OO;
    private bool Action02;
    private bool Action02_OO;
    /// <summary>
    /// Scratch values for the turn-toward-a-point steps in Act03Cs and Act05Cs; they are rebuilt on
    /// every use.
    /// </summary>
    private Quaternion _lookRotation;
    private Vector3 _direction;

    /// <summary>
    /// Caches every object the cutscene touches. Parents are located with GameObject.Find, which
    /// sees only active objects, while children are reached with transform.Find, which also returns
    /// inactive children, so effects can sit disabled in the scene until their beat. A missing name
    /// makes Find return null, and the following .gameObject then throws, stopping the setup.
    /// </summary>
    void Awake()
    {
        Camera = GameObject.Find("Main Camera");
        P9500 = Camera.transform.Find("P9500").gameObject;
        P9500_1 = Camera.transform.Find("P9500_1").gameObject;
        P_FinalBlack = Camera.transform.Find("P_FinalBlack").gameObject;


        Monsters = GameObject.Find("Monsters");
        monster_005 = Monsters.transform.Find("monster_005").gameObject;
        monster_009 = Monsters.transform.Find("monster_009").gameObject;
        monster_069 = Monsters.transform.Find("monster_069").gameObject;
        monster_072 = Monsters.transform.Find("monster_072").gameObject;
        monster_073 = Monsters.transform.Find("monster_073").gameObject;
        monster_158 = Monsters.transform.Find("monster_158").gameObject;
        monster_157 = Monsters.transform.Find("monster_157").gameObject;
        monster_000 = Monsters.transform.Find("monster_000").gameObject;

        Particles = GameObject.Find("Particles");
        P0072 = Particles.transform.Find("P0072").gameObject;
        P1072 = Particles.transform.Find("P1072").gameObject;
        P0073 = Particles.transform.Find("P0073").gameObject;
        P1073 = Particles.transform.Find("P1073").gameObject;
        P0557 = Particles.transform.Find("P0557").gameObject;
        P0009 = Particles.transform.Find("P0009").gameObject;
        P1016 = Particles.transform.Find("P1016").gameObject;
        P0158 = Particles.transform.Find("P0158").gameObject;
        Glaciwaker = Camera.transform.Find("Particle_Glaciwaker").gameObject;
        Powmen = Camera.transform.Find("Particle_Powmen").gameObject;
        Teleport = Particles.transform.Find("Teleport").gameObject;
        // Puts the teleport effect at its fixed spot before any act turns it on.
        Teleport.transform.localPosition = new Vector3(0.65f, 0, -7.5f);

        P9902 = Particles.transform.Find("P9902").gameObject;
        P1515 = Particles.transform.Find("P1515").gameObject;
        P0157 = Particles.transform.Find("P0157").gameObject;
        P1157 = Particles.transform.Find("P1157").gameObject;
        P_DarkHole = Camera.transform.Find("P_DarkHole").gameObject;

        P1157_1 = Particles.transform.Find("P1157_1").gameObject;
        P1157_2 = Particles.transform.Find("P1157_2").gameObject;
        P1157_3 = Particles.transform.Find("P1157_3").gameObject;
        P1157_4 = Particles.transform.Find("P1157_4").gameObject;
        P_finalBrust = Particles.transform.Find("P_finalBrust").gameObject;

    }

    /// <summary>
    /// Runs the acts as a chain of flag checks in one pass. Coroutines that resume after a wait run
    /// after Update in Unity's frame, so an ActNN_OK set there is seen on the next Update; there
    /// the next act's setup block runs and its first coroutine starts in the same pass.
    /// </summary>
    void Update()
    {
        // First frame only: lifts the camera high above the scene, facing along +z, for the
        // descent in Act01Cs.
        if(!Act01)
        {
            Act01 = true;
            Camera.transform.localPosition = new Vector3(0, 25, -17);
            Camera.transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        // Started again on every frame until Act01_OK is set. Each copy advances the clock by one
        // frame and does one step, so the many copies together form the act's per-frame loop.
        if(Act01 && !Act01_OK)
        {
            StartCoroutine(Act01Cs());
        }
        if (!Act02 && Act01_OK)
        {
            Act02 = true;
            Camera.transform.localPosition = new Vector3(0.44f, 1.45f, -7.5f);
            Camera.transform.rotation = Quaternion.Euler(11.5f, -90, 0);

        }
        if (Act02 && !Act02_OK)
        {
            StartCoroutine(Act02Cs());
        }
        // Act 3 setup: brings back monster_073, which was hidden during act 2, and places the
        // three models used in the next sequence.
        if (!Act03 && Act02_OK)
        {
            Teleport.SetActive(true);
            Camera.transform.localPosition = new Vector3(-5.33f, 2.1f, -7.5f);
            Camera.transform.rotation = Quaternion.Euler(0, 90, 0);
            monster_073.SetActive(true);
            monster_073.transform.localPosition = new Vector3(3, 0, -9.5f);
            monster_157.transform.localPosition = new Vector3(5, 0, -7.5f);
            monster_000.transform.localPosition = new Vector3(0, 0, -8.7f);
            Act03 = true;
        }
        if (Act03 && !Act03_OK)
        {

            StartCoroutine(Act03Cs());

        }


        // Act 4 setup re-enables the four monsters hidden late in act 3 and poses monster_000
        // higher than the rest.
        if (!Act04 && Act03_OK)
        {
            Teleport.SetActive(true);
            Camera.transform.localPosition = new Vector3(0.84f, 2.14f, -9.75f);
            Camera.transform.rotation = Quaternion.Euler(0, 0, 0);
            monster_005.SetActive(true);
            monster_069.SetActive(true);
            monster_072.SetActive(true);
            monster_073.SetActive(true);
            monster_073.transform.localPosition = new Vector3(3, 0, -9.5f);
            monster_157.transform.localPosition = new Vector3(5, 0, -7.5f);
            monster_157.transform.rotation = Quaternion.Euler(0, -90, 0);
            monster_000.transform.localPosition = new Vector3(1.05f, 1.75f, -6.95f);
            monster_000.transform.rotation = Quaternion.Euler(-40, 100, 9.45f);

            Act04 = true;
        }
        if (Act04 && !Act04_OK)
        {
            StartCoroutine(Act04Cs());
        }


        // Act 5 setup also parks the P1157 effects just under monster_000, and the P0158 and P0157
        // effects on monster_158 and monster_157, so each appears on its model when turned on.
        if (!Act05 && Act04_OK)
        {
            Teleport.SetActive(true);
            Camera.transform.localPosition = new Vector3(-4f, 1.3f, -8.4f);
            Camera.transform.rotation = Quaternion.Euler(0, 76.5f , 0);
            monster_073.transform.localPosition = new Vector3(3, 0, -9.5f);
            monster_157.transform.localPosition = new Vector3(3.33f, 0, -7.5f);
            monster_157.transform.rotation = Quaternion.Euler(0, -90, 0);
            monster_158.transform.localPosition = new Vector3(-1.65f, 0, -7.5f);
            monster_000.transform.localPosition = new Vector3(0.852f,0.31f,-7.47f);
            monster_000.transform.rotation = Quaternion.Euler(-43.5f, 137.65f, -60.43f);

            P1157_1.transform.localPosition = new Vector3(0.852f, -0.2f, -7.47f);
            P1157_2.transform.localPosition = new Vector3(0.852f, -0.2f, -7.47f);
            P1157_3.transform.localPosition = new Vector3(0.852f, -0.2f, -7.47f);
            P0158.transform.localPosition = new Vector3(-1.65f, 0, -7.5f);
            P0157.transform.localPosition = new Vector3(3.33f, 0, -7.5f);

            Act05 = true;
        }
        if (Act05 && !Act05_OK)
        {
            StartCoroutine(Act05Cs());
        }

    }

    /// <summary>
    /// One frame of act 1: advances the clock, fires the timed effects and beats, and lowers the
    /// camera. Glaciwaker shows from 3 s for 5 s, and Powmen from 9 s for 5 s; the copy that enters
    /// either block waits there while later copies carry on. The camera descends at 1.2 units per
    /// second while y is at least 1.5, so from y = 25 it takes about 23.5 / 1.2 ≈ 19.6 s, just
    /// before Act01_Action02 ends the act at about 20.7 s.
    /// </summary>
    IEnumerator Act01Cs()
    {

        CameraSpeed = 1.2f;

        TimeCount += Time.deltaTime;

        if (TimeCount >= 3 && !Glaciwaker_OK)
        {
            Glaciwaker_OK = true;
            Glaciwaker.SetActive(true);
            yield return new WaitForSeconds(5);
            Glaciwaker.SetActive(false);
        }
        if (TimeCount >= 9 && !Powmen_OK)
        {
            Powmen_OK = true;
            Powmen.SetActive(true);
            yield return new WaitForSeconds(5);
            Powmen.SetActive(false);
        }
        // From 13 s, a copy of Act01_Action01 is started each frame until one of them sets
        // Action01 after its 1.5 s wait.
        if (TimeCount >= 13 && !Action01)
        {
           StartCoroutine( Act01_Action01());
        }
        if (TimeCount >= 16 && !Action02)
        {
           StartCoroutine(Act01_Action02());
        }
        if (Camera.transform.localPosition.y >= 1.5)
            Camera.transform.localPosition = new Vector3(0, Camera.transform.localPosition.y - CameraSpeed * Time.deltaTime, -17);

    }

    /// <summary>
    /// Each copy started while Action01 is false plays the move clip and steps monster_072 once
    /// toward (0, 0, -5) at 0.5 units per second, so the walk lasts the 1.5 s until the first copy
    /// sets Action01, covering about 0.75 units. Only that first copy passes the Action01_OO check
    /// and plays the strike: monster_072 attacks; 1 s later monster_073 attacks as monster_005 is
    /// hurt; 1.2 s later monster_158 is hurt; and 0.5 s after that, P0557 appears.
    /// </summary>
    IEnumerator Act01_Action01()
    {
        monster_072.GetComponentInChildren<Animator>().Play("move");
        monster_072.transform.localPosition = Vector3.MoveTowards(monster_072.transform.localPosition, new Vector3(0, 0, -5), Time.deltaTime * 0.5f);
        yield return new WaitForSeconds(1.5f);
        Action01 = true;
        if (Action01 && !Action01_OO)
        {

            Action01_OO = true;
            monster_072.GetComponentInChildren<Animator>().Play("attack");
            P0072.SetActive(true);
            yield return new WaitForSeconds(1f);
            monster_073.GetComponentInChildren<Animator>().Play("attack");
            P0073.SetActive(true);
            monster_005.GetComponentInChildren<Animator>().Play("hurt");
            P1072.SetActive(true);

            yield return new WaitForSeconds(1.2f);

            monster_158.GetComponentInChildren<Animator>().Play("hurt");
            P1073.SetActive(true);

            yield return new WaitForSeconds(0.5f);
            P0557.SetActive(true);

        }
    }

    /// <summary>
    /// Same pattern from 16 s: monster_009 walks toward (-0.4, 0, -13) for 2 s, about 1 unit, then
    /// the first copy plays the attack, the hit on monster_069 and P9500. It then resets TimeCount
    /// and all four Action flags for act 2 and, 0.2 s later, sets Act01_OK to hand over to act 2.
    /// </summary>
    IEnumerator Act01_Action02()
    {
        monster_009.GetComponentInChildren<Animator>().Play("move");
        monster_009.transform.localPosition = Vector3.MoveTowards(monster_009.transform.localPosition, new Vector3(-0.4f, 0, -13), Time.deltaTime * 0.5f);
        yield return new WaitForSeconds(2f);
        Action02 = true;
        if (Action02 && !Action02_OO)
        {

            Action02_OO = true;
            monster_009.GetComponentInChildren<Animator>().Play("attack");
            P0009.SetActive(true);

            yield return new WaitForSeconds(2f);

            monster_069.GetComponentInChildren<Animator>().Play("hurt");
            P1016.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            P9500.SetActive(true);

            TimeCount = 0;
            Action01 = false;
            Action01_OO = false;
            Action02 = false;
            Action02_OO = false;
            yield return new WaitForSeconds(0.2f);
            Act01_OK = true;

        }
    }

    /// <summary>
    /// One frame of act 2. From 1 s, the camera slides toward (1.35, 1.89, -7.5) at 0.3 units per
    /// second and a copy of Act02_Action01 is started, until Action01 turns true at about 4.5 s.
    /// From 2.8 s, monster_073 is hidden and the camera also moves toward x = 4.154 at 6 units per
    /// second, so up to about 4.5 s both moves run in the same frame.
    /// </summary>
    IEnumerator Act02Cs()
    {
        TimeCount += Time.deltaTime;
        if (TimeCount >= 1 && !Action01)
        {
            Camera.transform.localPosition = Vector3.MoveTowards(Camera.transform.localPosition, new Vector3(1.35f, 1.89f, -7.5f), Time.deltaTime * 0.3f);
            StartCoroutine(Act02_Action01());
        }
        if (TimeCount >= 2.8 && !Action02)
        {
            monster_073.SetActive(false);
            Camera.transform.localPosition = Vector3.MoveTowards(Camera.transform.localPosition, new Vector3(4.154f, 1.89f, -7.5f), Time.deltaTime * 6f);
        }
        // The yield makes the method an iterator so StartCoroutine can run it; all of its work
        // happens before this point.
        yield return new WaitForSeconds(0f);

    }

    /// <summary>
    /// The zero wait defers the body to a later frame. After it, only the copy that finds
    /// Action01_OO false plays the beats: monster_158 attacks, then Teleport and P9902 follow.
    /// Setting Action01 stops the slow drift and the starting of new copies. Then 0.4 s later
    /// TimeCount goes back to 0, which keeps both timed moves in Act02Cs below their thresholds for
    /// the last 0.2 s before Teleport is turned off and Act02_OK is set.
    /// </summary>
    IEnumerator Act02_Action01()
    {
        yield return new WaitForSeconds(0f);
        if (!Action01_OO)
        {

            Action01_OO = true;
            monster_158.GetComponentInChildren<Animator>().Play("attack");
            P0158.SetActive(true);
            yield return new WaitForSeconds(1f);
            Teleport.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            P9902.SetActive(true);
            yield return new WaitForSeconds(2f);
            Action01 = true;
            yield return new WaitForSeconds(0.4f);
            Action02 = true;
            P9500.SetActive(true);
            TimeCount = 0;
            Action01 = false;
            Action01_OO = false;
            Action02 = false;
            Action02_OO = false;
            yield return new WaitForSeconds(0.2f);
            Teleport.SetActive(false);
            Act02_OK = true;
        }
    }
    /// <summary>
    /// One frame of act 3. The first copy runs the whole Act03_Action01 sequence before going on.
    /// Later copies find Action01 already set, so the inner call does nothing, and they only
    /// advance TimeCount and apply the step for the current window. The windows form a camera path:
    /// close in, swing to look at monster_157, a half-speed stretch turning toward monster_000,
    /// then monster_000 is pushed one way and back and raised while the camera pulls away.
    /// </summary>
    IEnumerator Act03Cs()
    {
        yield return StartCoroutine(Act03_Action01());

        if (Action01)
        {
            TimeCount += Time.deltaTime;
        }

        if (TimeCount > 0.6 && TimeCount <= 1.5)
        {
            Camera.transform.localPosition = Vector3.MoveTowards(Camera.transform.localPosition, new Vector3(1.21f, 1.37f, -7.5f), Time.deltaTime * 10f);

        }

        if (TimeCount > 1.5 && TimeCount <= 2.2)
        {
            Camera.transform.LookAt(monster_157.transform);
            Camera.transform.localPosition = Vector3.MoveTowards(Camera.transform.localPosition, new Vector3(8.25f, 5.5f, -7.5f), Time.deltaTime * 15f);
        }

        if (TimeCount > 2.2 && TimeCount <= 2.5)
        {
            // Half speed for 2.2–2.5 s; the next window sets it back to 1. Time.timeScale is
            // global, so it also slows the scaled WaitForSeconds waits in Act03_Action01 and every
            // deltaTime-based step.
            Time.timeScale = 0.5f;
            CameraSpeed = 6f;
            Camera.transform.localPosition = Vector3.MoveTowards(Camera.transform.localPosition, new Vector3(8.78f, 6.66f, -7.03f), Time.deltaTime * 5f);
            _direction = (monster_000.transform.localPosition - Camera.transform.localPosition).normalized;
            _lookRotation = Quaternion.LookRotation(_direction);
            // Slerp with t = deltaTime × 6 turns the camera a fraction of the way each frame,
            // easing toward monster_000 instead of snapping; at 60 fps and half speed, deltaTime
            // is about 0.0083, so t is about 0.05.
            Camera.transform.rotation = Quaternion.Slerp(Camera.transform.rotation, _lookRotation, Time.deltaTime * CameraSpeed);

        }

        if (TimeCount > 2.5 && TimeCount <= 3)
        {
            Time.timeScale = 1f;
            Camera.transform.LookAt(monster_000.transform);
            Camera.transform.localPosition = Vector3.MoveTowards(Camera.transform.localPosition, new Vector3(2.239f, 1.785f, -8.67f), Time.deltaTime * 20f);
        }

        if (TimeCount > 3.2 && TimeCount <= 3.5)
        {
            monster_000.transform.localPosition = Vector3.MoveTowards(monster_000.transform.localPosition, new Vector3(-0.266f, 0.056f, -8.7f), Time.deltaTime * 15f);
        }

        if (TimeCount > 3.5 && TimeCount <= 3.7)
        {
            monster_000.transform.localPosition = Vector3.MoveTowards(monster_000.transform.localPosition, new Vector3(1.617f, 0.969f, -8.7f), Time.deltaTime * 15f);
        }

        if (TimeCount > 3.75 && TimeCount <= 3.9)
        {
            // Tenth speed for 3.75–3.9 s of the act clock. Since TimeCount also grows at a tenth
            // of the rate, this 0.15 s window lasts about 1.5 s of real time.
            Time.timeScale = 0.1f;
            monster_000.transform.localPosition = Vector3.MoveTowards(monster_000.transform.localPosition, new Vector3(1.486f, 1.096f, -6.95f), Time.deltaTime * 2f);
            Camera.transform.localPosition = Vector3.MoveTowards(Camera.transform.localPosition, new Vector3(2, 1.57f, -12.4f), Time.deltaTime * 20f);
        }

        if (TimeCount > 3.9 && TimeCount <= 4.1)
        {
            Time.timeScale = 1;

        }

        if (TimeCount > 4.1 && TimeCount <= 4.8)
        {
            monster_157.transform.localPosition = Vector3.MoveTowards(monster_157.transform.localPosition, new Vector3(5.21f, 4.35f, -6.95f), Time.deltaTime * 5f);
            monster_000.transform.localPosition = Vector3.MoveTowards(monster_000.transform.localPosition, new Vector3(0.83f, 2.22f, -6.95f), Time.deltaTime * 1.5f);
            // monster_000 turns gradually to face the fixed point (1.27, 3.83, -6.95) while it
            // rises toward (0.83, 2.22, -6.95).
            _direction = (new Vector3(1.27f, 3.83f, -6.95f) - monster_000.transform.localPosition).normalized;
            _lookRotation = Quaternion.LookRotation(_direction);
            monster_000.transform.rotation = Quaternion.Slerp(monster_000.transform.rotation, _lookRotation, Time.deltaTime * 1.5f);

            Camera.transform.localPosition = Vector3.MoveTowards(Camera.transform.localPosition, new Vector3(0.65f, 1.57f, -12.4f), Time.deltaTime * 1.5f);

        }

    }

    /// <summary>
    /// Runs its body only in the copy that finds Action01 false. It zeroes TimeCount and sets
    /// Action01, which starts the clock in Act03Cs. Beats: monster_157 plays hurt then idle, P1515
    /// appears, monster_157 attacks, then jumps beside monster_000 for a second attack; the other
    /// four monsters are hidden, the camera cuts back and P1157 fires. The waits add up to 4.9 s of
    /// scaled time, which the slow-motion windows stretch in real time.
    /// </summary>
    IEnumerator Act03_Action01()
    {
        if (!Action01)
        {
            TimeCount = 0;
            Action01 = true;
            monster_157.GetComponentInChildren<Animator>().Play("hurt");
            yield return new WaitForSeconds(0.02f);
            monster_157.GetComponentInChildren<Animator>().Play("idle");
            yield return new WaitForSeconds(0.3f);
            P1515.SetActive(true);
            yield return new WaitForSeconds(1f);
            monster_157.GetComponentInChildren<Animator>().Play("attack");
            P0157.SetActive(true);
            yield return new WaitForSeconds(1.68f);
            // P0157 is switched off first, so the SetActive(true) below enables it anew;
            // SetActive(true) on an object that is already active has no effect.
            P0157.SetActive(false);

            monster_000.GetComponentInChildren<Animator>().Play("hurt");
            monster_157.transform.localPosition = new Vector3(2.61f, 1.33f, -6.94f);
            monster_157.GetComponentInChildren<Animator>().Play("attack");
            // The effect is moved along with monster_157, so the second attack shows at the new
            // spot.
            P0157.transform.localPosition = new Vector3(2.73f, 0.97f, -7.5f);
            P0157.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            monster_005.SetActive(false);
            monster_069.SetActive(false);
            monster_073.SetActive(false);
            monster_072.SetActive(false);
            yield return new WaitForSeconds(0.2f);
            monster_000.transform.localPosition = new Vector3(1.091f,0.855f,-6.95f);
            Camera.transform.localPosition = new Vector3(2, 1.57f, -15.07f);
            Camera.transform.rotation = Quaternion.Euler(0, 0, 0);
            yield return new WaitForSeconds(0.3f);

            P1157.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            // The 0.2 time scale makes the 0.5 s wait below last about 2.5 s of real time.
            Time.timeScale = 0.2f;
            yield return new WaitForSeconds(0.5f);
            Time.timeScale = 1;
            P9500.SetActive(true);

            yield return new WaitForSeconds(0.2f);


            Act03_OK = true;
            Action01 = false;
            Action01_OO = false;
            Action02 = false;
            Action02_OO = false;
            Teleport.SetActive(false);
        }


    }

    /// <summary>
    /// One frame of act 4, on the same clock pattern as act 3. From 0.2 to 1.2 s, everything runs
    /// at a fifth of normal speed while monster_000 and the camera drift. From 1.2 to 6 s, the
    /// camera rises toward y = 5.26 looking straight down while it spins. From 7 s, short
    /// alternating ShakeCamera and RevCamera windows jolt the camera near the beats Act04_Action01
    /// fires at about 7.0, 8.2, 9.0 and 9.5 s.
    /// </summary>
    IEnumerator Act04Cs()
    {
        yield return StartCoroutine(Act04_Action01());

        if (Action01)
        {
            TimeCount += Time.deltaTime;
        }

        if (TimeCount >= 0.2 && TimeCount <= 1.2)
        {

            Time.timeScale = 0.2f;
            monster_000.transform.localPosition = Vector3.MoveTowards(monster_000.transform.localPosition, new Vector3(0.695f, 2.1f, -6.95f), Time.deltaTime * 0.5f);
            Camera.transform.localPosition = Vector3.MoveTowards(Camera.transform.localPosition, new Vector3(0.463f, 2.347f, -9.75f), Time.deltaTime * 0.5f);

        }
        if (TimeCount > 1.2 && TimeCount <= 6)
        {
            Time.timeScale = 1;
            Camera.transform.localPosition = Vector3.MoveTowards(Camera.transform.localPosition, new Vector3(0.65f, 5.26f, -7.51f), Time.deltaTime * 1f);
            // Yaw is 90 + 30 × TimeCount, e.g. 150° at 2 s and 270° at 6 s. Act04_Action01 sets
            // (90, -90, 0) at about 6.01 s, the same heading as 270°, so the spin stops without a
            // jump.
            Camera.transform.rotation = Quaternion.Euler(90, 90 + TimeCount * 30, 0);
        }

        // Each ShakeCamera window pushes the camera toward a random point, and the RevCamera
        // window after it pulls it back toward the rest point (0.65, 5.26, -7.51).
        if (TimeCount > 7 && TimeCount <= 7.2)
        {
            ShakeCamera();
        }
        if (TimeCount > 7.2 && TimeCount <= 7.4)
        {
            RevCamera();
        }
        if (TimeCount > 8.2 && TimeCount <= 8.4)
        {
            ShakeCamera();
        }
        if (TimeCount > 7.2 && TimeCount <= 7.4)
        {
            RevCamera();
        }

        if (TimeCount > 9 && TimeCount <= 9.2)
        {
            ShakeCamera();
        }
        if (TimeCount > 9.2 && TimeCount <= 9.4)
        {
            RevCamera();
        }
        if (TimeCount > 9.5 && TimeCount <= 9.7)
        {
            ShakeCamera();
        }
        if (TimeCount > 9.7 && TimeCount <= 9.9)
        {
            RevCamera();
        }
        if (TimeCount > 9.5 && TimeCount <= 9.7)
        {
            ShakeCamera();
        }
        if (TimeCount > 10.1 && TimeCount <= 10.3)
        {
            RevCamera();
        }
        if (TimeCount > 10.3 && TimeCount <= 10.5)
        {
            ShakeCamera();
        }
        if (TimeCount > 10.5 && TimeCount <= 10.7)
        {
            RevCamera();
        }

        if (TimeCount > 10.7 && TimeCount <= 10.9)
        {
            ShakeCamera();
        }
        if (TimeCount > 10.9 && TimeCount <= 11.1)
        {
            RevCamera();
        }


    }

    /// <summary>
    /// Beat sequence for act 4, run only by the copy that finds Action01 false. P9500 is switched
    /// off and on again so it becomes active anew, the three models are reset, and the camera is
    /// placed low above them. After the spin, P1157_1 to P1157_4 fire 1.2, 0.8 and 0.5 s apart,
    /// with P_DarkHole. P1157_1 to P1157_3 are then moved to heights -0.6, -0.4 and -0.2, 0.4 s
    /// apart. At about 11.4 s the flags are reset and Act04_OK is set.
    /// </summary>
    IEnumerator Act04_Action01()
    {
        if (!Action01)
        {
            TimeCount = 0;
            Action01 = true;
            yield return new WaitForSeconds(1f);
            P9500_1.SetActive(true);
            P9500.SetActive(false);
            yield return new WaitForSeconds(0.2f);
            P9500.SetActive(true);
            // Same poses as the act 5 setup in Update, so the cut into act 5 keeps the models in
            // place.
            monster_158.transform.localPosition = new Vector3(-1.65f, 0, -7.5f);
            monster_157.transform.localPosition = new Vector3(3.33f, 0, -7.5f);
            monster_000.transform.localPosition = new Vector3(0.852f, 0.31f, -7.47f);
            monster_000.transform.rotation = Quaternion.Euler(-43.5f, 137.65f, -60.43f);
            Camera.transform.localPosition = new Vector3(0.65f, 1.35f, -7.51f);
            // This wait brings the clock to about 6.01 s, right after the yaw spin in Act04Cs ends
            // at 6 s.
            yield return new WaitForSeconds(4.81f);
            Camera.transform.rotation = Quaternion.Euler(90, -90, 0);
            yield return new WaitForSeconds(0.99f);
            monster_157.GetComponentInChildren<Animator>().Play("hurt");
            monster_158.GetComponentInChildren<Animator>().Play("hurt");
            P1157_1.SetActive(true);
            P_DarkHole.SetActive(true);
            yield return new WaitForSeconds(1.2f);
            P1157_2.SetActive(true);
            P_DarkHole.SetActive(true);
            yield return new WaitForSeconds(0.8f);
            P1157_3.SetActive(true);
            P_DarkHole.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            P1157_4.SetActive(true);
            P_DarkHole.SetActive(true);
            yield return new WaitForSeconds(0.7f);
            P1157_1.transform.position = new Vector3(0.852f, -0.6f, -7.47f);
            P1157_1.SetActive(true);
            monster_157.GetComponentInChildren<Animator>().Play("hurt");
            monster_158.GetComponentInChildren<Animator>().Play("hurt");
            P_DarkHole.SetActive(true);
            yield return new WaitForSeconds(0.4f);
            P1157_2.transform.position = new Vector3(0.852f, -0.4f, -7.47f);
            P1157_2.SetActive(true);
            P_DarkHole.SetActive(true);
            yield return new WaitForSeconds(0.4f);
            P1157_3.transform.position = new Vector3(0.852f, -0.2f, -7.47f);
            P1157_3.SetActive(true);
            P_DarkHole.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            P9500.SetActive(true);
            

            yield return new WaitForSeconds(0.2f);


            Act04_OK = true;
            Action01 = false;
            Action01_OO = false;
            Action02 = false;
            Action02_OO = false;
            Teleport.SetActive(false);
        }
    }

    /// <summary>
    /// One frame of act 5, on the same clock pattern. Three short shake-and-return pairs mark the
    /// opening beats at 0, 0.5 and 1.5 s. From 2.4 s the camera shakes every frame and, until 4 s,
    /// turns toward (-0.85, 7.41, -7.95). From 6 s, monster_009, monster_005, monster_000,
    /// monster_157 and monster_158 in turn are drawn toward (0.5, 10.53, -7.08) at 5 units per
    /// second. Each has its own 4 s window, opening 0.4 s before that model's hurt clip in
    /// Act05_Action01.
    /// </summary>
    IEnumerator Act05Cs()
    {
        yield return StartCoroutine(Act05_Action01());

        if (Action01)
        {
            TimeCount += Time.deltaTime;
        }
        if (TimeCount > 0 && TimeCount <= 0.2)
        {
            ShakeCamera();
        }
        if (TimeCount > 0.2 && TimeCount <= 0.4)
        {
            RevCamera();
        }
        if (TimeCount > 0.5 && TimeCount <= 0.7)
        {
            ShakeCamera();
        }
        if (TimeCount > 0.7 && TimeCount <= 0.9)
        {
            RevCamera();
        }
        if (TimeCount > 1.5 && TimeCount <= 1.7)
        {
            ShakeCamera();
        }
        if (TimeCount > 1.7 && TimeCount <= 1.9)
        {
            RevCamera();
        }

        if (TimeCount > 2.4 && TimeCount <= 16)
        {
            ShakeCamera();
        }
        if (TimeCount > 2.4 && TimeCount <= 4)
        {
            _direction = (new Vector3(-0.85f, 7.41f, -7.95f) - Camera.transform.localPosition).normalized;
            _lookRotation = Quaternion.LookRotation(_direction);
            Camera.transform.rotation = Quaternion.Slerp(Camera.transform.rotation, _lookRotation, Time.deltaTime * 0.5f);
        }
        if (TimeCount > 6f && TimeCount <= 10f)
        {
            monster_009.transform.localPosition = Vector3.MoveTowards(monster_009.transform.localPosition, new Vector3(0.5f, 10.53f, -7.08f), Time.deltaTime * 5f);
        }
        if (TimeCount > 7f && TimeCount <= 11f)
        {
            monster_005.transform.localPosition = Vector3.MoveTowards(monster_005.transform.localPosition, new Vector3(0.5f, 10.53f, -7.08f), Time.deltaTime * 5f);
        }
        if (TimeCount > 8f && TimeCount <= 12f)
        {
            monster_000.transform.localPosition = Vector3.MoveTowards(monster_000.transform.localPosition, new Vector3(0.5f, 10.53f, -7.08f), Time.deltaTime * 5f);
        }
        if (TimeCount > 10f && TimeCount <= 14f)
        {
            monster_157.transform.localPosition = Vector3.MoveTowards(monster_157.transform.localPosition, new Vector3(0.5f, 10.53f, -7.08f), Time.deltaTime * 5f);
        }
        if (TimeCount > 12f && TimeCount <= 16f)
        {
            monster_158.transform.localPosition = Vector3.MoveTowards(monster_158.transform.localPosition, new Vector3(0.5f, 10.53f, -7.08f), Time.deltaTime * 5f);
        }
    }

    /// <summary>
    /// Final beat sequence, run only by the copy that finds Action01 false. monster_157 and
    /// monster_158 attack together with the P1157 effects and P_finalBrust, and both are hurt at
    /// 2.4 s. Hurt clips then follow on each model at 6.4, 7.4, 8.4, 10.4 and 12.4 s of the act
    /// clock. P_FinalBlack appears at 14.4 s. At 15.4 s, P_finalBrust is turned off, every flag and
    /// TimeCount are reset, and OnOPDirEnd is raised once.
    /// </summary>
    IEnumerator Act05_Action01()
    {
       
        if (!Action01)
        {
            TimeCount = 0;
            Action01 = true;

            monster_157.GetComponentInChildren<Animator>().Play("attack");
            monster_158.GetComponentInChildren<Animator>().Play("attack");
            P0158.SetActive(true);
            P0157.SetActive(true);
            P1157_1.SetActive(true);

            yield return new WaitForSeconds(0.5f);
            P1157_2.SetActive(true);
            yield return new WaitForSeconds(1f);
            P1157_3.SetActive(true);
            P_finalBrust.SetActive(true);
            yield return new WaitForSeconds(0.9f);

            monster_157.GetComponentInChildren<Animator>().Play("hurt");
            monster_158.GetComponentInChildren<Animator>().Play("hurt");
            P1157_1.SetActive(true);

            yield return new WaitForSeconds(1.1f);
            Teleport.SetActive(false);
            yield return new WaitForSeconds(2.9f);
            monster_009.GetComponentInChildren<Animator>().Play("hurt");
            yield return new WaitForSeconds(1);

            monster_005.GetComponentInChildren<Animator>().Play("hurt");
            yield return new WaitForSeconds(1);

            monster_000.GetComponentInChildren<Animator>().Play("hurt");
            yield return new WaitForSeconds(2f);

            monster_157.GetComponentInChildren<Animator>().Play("hurt");
            monster_158.transform.rotation = Quaternion.Euler(40, -111, 31.5f);

            yield return new WaitForSeconds(2f);
            monster_158.GetComponentInChildren<Animator>().Play("hurt");

            yield return new WaitForSeconds(2f);

            P_FinalBlack.SetActive(true);

            yield return new WaitForSeconds(1f);
            P_finalBrust.SetActive(false);

            // Act05_OK stops Update from starting Act05Cs again, and a TimeCount of 0 falls
            // outside every window in Act05Cs.
            Act05_OK = true;
            Action01 = false;
            Action01_OO = false;
            Action02 = false;
            Action02_OO = false;
            Teleport.SetActive(false);
            TimeCount = 0;
            OnOPDirEnd();
        }

    }
    /// <summary>
    /// One jitter step: picks a random offset and moves the camera toward it by at most 5 ×
    /// deltaTime, so at 60 fps a step is about 0.083 units however far away the target is. A new
    /// target each frame makes the camera tremble around the act's rest point. Offsets are ±30
    /// around (0.65, 5.26, -7.51) when Act04 is set, and ±2 around (-4, 1.3, -8.4) when Act05 is
    /// set.
    /// </summary>
    void ShakeCamera()
    {
        if(Act04)
        {
            // Random.Range with float arguments returns a value in [-30, 30]; only x and z are
            // varied, and y stays at 5.26.
            float x = Random.Range(-30f, 30f);
            float y = Random.Range(-30f, 30f);
            Camera.transform.localPosition = Vector3.MoveTowards(Camera.transform.localPosition, new Vector3(0.65f + x, 5.26f, -7.51f + y), Time.deltaTime * 5f);
        }
        if (Act05)
        {
            float x = Random.Range(-2f, 2f);
            float y = Random.Range(-2f, 2f);
            Camera.transform.localPosition = Vector3.MoveTowards(Camera.transform.localPosition, new Vector3(-4f + x, 1.3f, -8.4f + y), Time.deltaTime * 5f);
        }
    }

    /// <summary>
    /// Pulls the camera back toward the act's rest point, the centre of ShakeCamera's offsets. It
    /// moves at 5 units per second for act 4 and 10 for act 5, so a 0.2 s return window can undo
    /// about 1 or 2 units of drift.
    /// </summary>
    void RevCamera()
    {
        if (Act04)
        {
            Camera.transform.localPosition = Vector3.MoveTowards(Camera.transform.localPosition, new Vector3(0.65f, 5.26f, -7.51f), Time.deltaTime * 5f);
        }
        if (Act05)
        {
            Camera.transform.localPosition = Vector3.MoveTowards(Camera.transform.localPosition, new Vector3(-4f, 1.3f, -8.4f), Time.deltaTime * 10f);
        }
    }
}

// Stand-in for the NGUI UI kit: controls and layout (UICamera, UIButton, UIInput, UISlider, UIGrid, UIScrollView, UIDragScrollView, UIPlayTween). Not NGUI's code.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    static readonly List<UICamera> mList = new List<UICamera>();
    static Camera mCurrent;
    static int mLastClickFrame = -1;

    // What the finger is over: the object the Player's tap names.
    public static GameObject hoveredObject { get { return EngineHost.TapTarget; } }

    public static Camera currentCamera
    {
        get
        {
            if (mCurrent != null) return mCurrent;
            foreach (UICamera c in mList)
            {
                Camera cam = c.GetComponent<Camera>();
                if (cam != null) return cam;
            }
            return Camera.main;
        }
    }

    // A new camera starts with no click taken (the frame count restarts when the engine is reset).
    void OnEnable() { mList.Add(this); mLastClickFrame = -1; }
    void OnDisable() { mList.Remove(this); }

    // A tap (mouse released over the hovered object) clicks it, once per frame whatever the number of UI cameras.
    void Update()
    {
        if (!Input.GetMouseButtonUp(0) || mLastClickFrame == Time.frameCount) return;
        mLastClickFrame = Time.frameCount;
        GameObject go = hoveredObject;
        if (go != null) Click(go);
    }

    // Sends OnClick to an active object whose collider (if it has one) is enabled.
    public static bool Click(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        if (go.TryGetComponent(out Collider col) && !col.enabled) return false;
        Camera prev = mCurrent;
        mCurrent = currentCamera;
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        mCurrent = prev;
        return true;
    }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            return !gameObject.TryGetComponent(out Collider col) || col.enabled;
        }
    }

    public void OnClick()
    {
        if (!isEnabled) return;
        EventDelegate.Execute(onClick);
    }
}

// Typed text lives in the label on the same object (or the one set), which is what the game reads.
public class UIInput : MonoBehaviour
{
    public UILabel label;
    public string defaultText = "";

    UILabel Label { get { if (label == null) label = GetComponent<UILabel>(); return label; } }

    public string value
    {
        get { return Label != null ? Label.text : ""; }
        set { if (Label != null) Label.text = value ?? ""; }
    }
}

public class UISlider : MonoBehaviour
{
    public delegate void OnDragFinished();

    public OnDragFinished onDragFinished;
    float mValue;

    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UIGrid : MonoBehaviour
{
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow;

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    // Puts each active child in its cell: rows of maxPerLine going right then down.
    public void Reposition()
    {
        List<Transform> kids = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (t.gameObject.activeSelf) kids.Add(t);
        }
        for (int i = 0; i < kids.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i;
            int across = maxPerLine > 0 ? i / maxPerLine : 0;
            float x = along * cellWidth;
            float y = -across * cellHeight;
            kids[i].localPosition = new Vector3(x, y, kids[i].localPosition.z);
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public bool isDragging;
    Vector3 mStart;
    bool mHasStart;

    void Awake() { mStart = transform.localPosition; mHasStart = true; }

    // Scrolls back to where the view began.
    public void ResetPosition()
    {
        isDragging = false;
        if (mHasStart) transform.localPosition = mStart;
    }
}

public class UIDragScrollView : MonoBehaviour
{
    UIScrollView mView;

    public UIScrollView scrollView
    {
        get
        {
            if (mView == null) mView = GetComponentInParent<UIScrollView>();
            if (mView == null && transform.parent != null) mView = transform.parent.GetComponentInChildren<UIScrollView>(true);
            return mView;
        }
    }
}

// Plays the tweens on this object.
public class UIPlayTween : MonoBehaviour
{
    public void Play(bool forward)
    {
        foreach (UITweener tw in GetComponents<UITweener>()) tw.Play(forward);
    }
}

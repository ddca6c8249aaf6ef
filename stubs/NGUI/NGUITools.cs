// Stand-in for the NGUI UI kit: NGUITools helpers and TypewriterEffect. Not NGUI's code.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    // A copy of prefab under parent, reset to the parent's origin, on the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        Attach(parent, go);
        return go;
    }

    static void Attach(GameObject parent, GameObject go)
    {
        if (parent == null) return;
        Transform t = go.transform;
        t.SetParent(parent.transform, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    // Sets the layer of go and everything under it.
    public static void SetLayer(GameObject go, int layer)
    {
        if (go == null) return;
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i).gameObject, layer);
    }
}

// Reveals the label's text a few characters at a time. The label keeps the whole text (what the game
// and the Player read). Finish reveals it all at once.
public class TypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 20;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    UILabel mLabel;
    string mFull = "";
    float mCount;
    bool mActive;

    void Start() { ResetToBeginning(); }

    public void ResetToBeginning()
    {
        if (mLabel == null) mLabel = GetComponent<UILabel>();
        mFull = mLabel != null ? mLabel.text ?? "" : "";
        mCount = 0f;
        mActive = true;
    }

    void Update()
    {
        if (!mActive) return;
        if (mLabel != null && mLabel.text != mFull) { mFull = mLabel.text ?? ""; mCount = 0f; }
        mCount += Time.deltaTime * charsPerSecond;
        if (mCount >= mFull.Length) Finish();
    }

    public void Finish()
    {
        if (!mActive) return;
        mActive = false;
        EventDelegate.Execute(onFinished);
    }
}

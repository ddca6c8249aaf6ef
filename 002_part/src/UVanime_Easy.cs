[System.Serializable]
public partial class UVanime_Easy : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Sets the material's tiling so one frame of the sheet fills the surface.
    /// </summary>
    public UnityEngine.Vector2 singleTexSize;
    public float scrollSpeed;
    public float countY;
    public float offsetX;
    private float offsetY;
    public UVanime_Easy()
    {
        this.scrollSpeed = 30;
        this.countY = -0.005f;
    }
    public virtual void Start()
    {
        this.GetComponent<UnityEngine.Renderer>().material.mainTextureScale = (UnityEngine.Vector2) singleTexSize;
    }
    public virtual void Update()
    {
        // Floor makes the offset jump in whole steps, scrollSpeed steps per second; at Time.time
        // 2.0 num is 60, so offsetY is 60 × -0.005 = -0.3.
        float num = UnityEngine.Mathf.Floor(UnityEngine.Time.time * this.scrollSpeed);
        this.offsetY = num * this.countY;
        // offsetX stays fixed; Time.time is global, so the animation is not reset on enable.
        this.GetComponent<UnityEngine.Renderer>().material.SetTextureOffset("_MainTex", new UnityEngine.Vector2((float) this.offsetX, this.offsetY));
    }
}

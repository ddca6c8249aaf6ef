[System.Serializable]
public partial class Red_UVScroller : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Index into the renderer's materials array; it must be below the array length or both Update
    /// and OnEnable fail.
    /// </summary>
    public int targetMaterialSlot;
    public float speedY;
    public float speedX;
    /// <summary>
    /// Offsets build up without bound, each frame adding deltaTime times its speed; with speedY
    /// 0.5, Y reaches 1.0 after two seconds.
    /// </summary>
    private float timeWentX;
    private float timeWentY;
    public Red_UVScroller()
    {
        this.speedY = 0.5f;
    }
    public virtual void Start()
    {
    }
    public virtual void Update()
    {
        this.timeWentY += UnityEngine.Time.deltaTime * this.speedY;
        this.timeWentX += UnityEngine.Time.deltaTime * this.speedX;
        this.GetComponent<UnityEngine.Renderer>().materials[this.targetMaterialSlot].SetTextureOffset("_MainTex", new UnityEngine.Vector2(this.timeWentX, this.timeWentY));
    }
    // Reset uv when the emitter is re-enabled
    public virtual void OnEnable()
    {
        // Zeroing the offset and both counters makes the scroll restart from the texture's origin
        // each time the object is enabled.
        this.GetComponent<UnityEngine.Renderer>().materials[this.targetMaterialSlot].SetTextureOffset("_MainTex", new UnityEngine.Vector2(0, 0));
        this.timeWentX = 0;
        this.timeWentY = 0;
    }
}

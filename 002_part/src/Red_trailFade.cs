[System.Serializable]
public partial class Red_trailFade : UnityEngine.MonoBehaviour
{
    public UnityEngine.TrailRenderer thisTrail;
    public float fadeInTime;
    public float stayTime;
    public float fadeOutTime;
    /// <summary>
    /// timeElapsed runs from enable through every phase, while timeElapsedLast counts only the
    /// fade-out frames.
    /// </summary>
    private float timeElapsed;
    private float timeElapsedLast;
    private float percent;
    public Red_trailFade()
    {
        this.fadeInTime = 0.1f;
        this.stayTime = 1;
        this.fadeOutTime = 0.7f;
    }
    public virtual void Start()
    {
        // Starts fully opaque before the first Update.
        this.thisTrail.material.SetColor("_TintColor", new UnityEngine.Color(0.5f, 0.5f, 0.5f, 1));
        if (this.fadeInTime < 0.01f)
        {
            // The floor keeps the fade-in division away from zero.
            this.fadeInTime = 0.01f;
        }
        this.percent = this.timeElapsed / this.fadeInTime;
    }
    public virtual void Update()
    {
        this.timeElapsed += UnityEngine.Time.deltaTime;
        //fade in
        if (this.timeElapsed <= this.fadeInTime)
        {
            // Alpha rises linearly; with fadeInTime 0.1, a timeElapsed of 0.05 gives alpha 0.5.
            this.percent = this.timeElapsed / this. fadeInTime;
            this.thisTrail.material.SetColor("_TintColor", new UnityEngine.Color(0.5f, 0.5f, 0.5f, this.percent));
        }
        //stay
        if (this.timeElapsed > this.fadeInTime && this.timeElapsed < this.fadeInTime + this.stayTime)
        {
            this.thisTrail.material.SetColor("_TintColor", new UnityEngine.Color(0.5f, 0.5f, 0.5f, 1));
        }
        //fade out
        if (this.timeElapsed >= this.fadeInTime + this.stayTime && this.timeElapsed < this.fadeInTime + this.stayTime + this.fadeOutTime)
        {
            // A separate counter lets alpha start near 1 at the phase start; with defaults the
            // phase spans 1.1 to 1.8 seconds, and 0.35 seconds in gives 1 - 0.35/0.7 = 0.5.
            this.timeElapsedLast += UnityEngine.Time.deltaTime;
            this.percent = 1 - this.timeElapsedLast / this.fadeOutTime;
            // After this window no branch runs, so alpha keeps its last fade-out value.
            this.thisTrail.material.SetColor("_TintColor", new UnityEngine.Color(0.5f, 0.5f, 0.5f, this.percent));
        }
    }
    // Reset color and times when the emitter is re-enabled
    public virtual void OnEnable()
    {
        this.thisTrail.material.SetColor("_TintColor", new UnityEngine.Color(0.5f, 0.5f, 0.5f, 1));
        this.timeElapsed = 0;
        this.timeElapsedLast = 0;
        // Clearing both counters lets the whole fade sequence replay on re-enable.
        this.percent = this.timeElapsed / this.fadeInTime;
    }
}

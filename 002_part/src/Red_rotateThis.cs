[System.Serializable]
public partial class Red_rotateThis : UnityEngine.MonoBehaviour
{
    public float rotationSpeedX;
    public float rotationSpeedY;
    public float rotationSpeedZ;
    public bool local;
    private UnityEngine.Vector3 rotationVector;
    public Red_rotateThis()
    {
        this.rotationSpeedX = 90;
        this.local = true;
        this.rotationVector = new UnityEngine.Vector3(this.rotationSpeedX, this.rotationSpeedY, this.rotationSpeedZ);
    }
    /// <summary>
    /// Speeds are degrees per second; scaling by deltaTime keeps turning frame-rate independent, so
    /// X at 90 makes a quarter turn each second.
    /// </summary>
    public virtual void Update()
    {
        bool isLocal = true;
        if (this.local == isLocal)
        {
            // When local is true the object spins about its own axes.
            this.transform.Rotate((new UnityEngine.Vector3(this.rotationSpeedX, this.rotationSpeedY, this.rotationSpeedZ)) * UnityEngine.Time.deltaTime);
        }
        if (!this.local)
        {
            // Otherwise the same angles are applied about the world axes, which differs once the
            // object is tilted.
            this.transform.Rotate((new UnityEngine.Vector3(this.rotationSpeedX, this.rotationSpeedY, this.rotationSpeedZ)) * UnityEngine.Time.deltaTime, UnityEngine.Space.World);
        }
    }
}

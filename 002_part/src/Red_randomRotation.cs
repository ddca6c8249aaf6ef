[System.Serializable]
public partial class Red_randomRotation : UnityEngine.MonoBehaviour
{
    public float rotationMaxX;
    public float rotationMaxY;
    public float rotationMaxZ;
    public Red_randomRotation()
    {
        this.rotationMaxY = 360;
    }
    public virtual void Start()
    {
        // On spawn, randomly rotate everything
        float randomRotX = UnityEngine.Random.Range(-this.rotationMaxX, this.rotationMaxX);
        // Each axis draws from minus to plus its maximum, so the default Y of 360 gives any angle
        // in -360 to 360, while X and Z stay zero unless set.
        float randomRotY = UnityEngine.Random.Range(-this.rotationMaxY, this.rotationMaxY);
        float randomRotZ = UnityEngine.Random.Range(-this.rotationMaxZ, this.rotationMaxZ);
        // Rotate adds to the spawned orientation in local space rather than replacing it.
        this.transform.Rotate(randomRotX, randomRotY, randomRotZ);
    }
}

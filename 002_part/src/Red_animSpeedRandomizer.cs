[System.Serializable]
public partial class Red_animSpeedRandomizer : UnityEngine.MonoBehaviour
{
    public float minSpeed;
    public float maxSpeed;
    public Red_animSpeedRandomizer()
    {
        this.minSpeed = 0.7f;
        this.maxSpeed = 1.5f;
    }
    public virtual void Start()
    {
        // Randomize the speed of the animation at the start so it doesn't play back in sync.
        this.GetComponent<UnityEngine.Animation>()[this.GetComponent<UnityEngine.Animation>().clip.name].speed = UnityEngine.Random.Range(this.minSpeed, this.maxSpeed);
    }
}

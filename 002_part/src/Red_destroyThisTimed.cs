[System.Serializable]
public partial class Red_destroyThisTimed : UnityEngine.MonoBehaviour
{
    public float destroyTime;
    public Red_destroyThisTimed()
    {
        this.destroyTime = 5;
    }
    public virtual void Start()
    {
        // On start, destroy the gameobject from the scene after X seconds
        UnityEngine.Object.Destroy(this.gameObject, this.destroyTime);
    }
    public virtual void Update()
    {
    }
}

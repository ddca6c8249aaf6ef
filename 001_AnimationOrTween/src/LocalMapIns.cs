using UnityEngine;

public class LocalMapIns : MonoBehaviour
{
    /// <summary>
    /// Public so it can be set in the Inspector; nothing here reads it.
    /// </summary>
    public float speed = 5f;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}

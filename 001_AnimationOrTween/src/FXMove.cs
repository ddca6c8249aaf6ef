using UnityEngine;

public class FXMove : MonoBehaviour
{
	void Start () 
	{
	
	}
	
	void Update () 
	{
        // Moves 20 units per second along its own forward axis.
        transform.Translate(0, 0, Time.deltaTime*20);
    }
}

/*
 * Pulls an object toward a target transform each frame and destroys the object on arrival. Play
 * starts the movement and turns off gravity on the Rigidbody.
 */
using UnityEngine;

public class MyTween : MonoBehaviour {

	public Transform tar;
	bool IsPlaying = false;
	float dis;
	float Speed=3;
	void Start () {
		
	}
	
	void Update () {

		if (IsPlaying){
			// Each frame covers a deltaTime*Speed share of the remaining distance. At 60 fps with
			// Speed 3 that is 5%, so the object slows down as it nears the target.
			transform.position = Vector3.Lerp(transform.position, tar.position, Time.deltaTime*Speed);
			dis = (transform.position - tar.position).magnitude;
		
			if (dis < 0.2f){
				Destroy(this.gameObject);
			}			
		}
		
	}
	
	public void Play(Transform target, float spd)
	{
		tar = target; 
		IsPlaying = true;
		Speed = spd;
		GetComponent<Rigidbody>().useGravity = false;
	}
}

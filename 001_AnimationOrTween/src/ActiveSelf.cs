/*
 * Caches the transforms active under this object at Awake and reactivates each of them every time
 * the component is enabled.
 */
using UnityEngine;

public class ActiveSelf : MonoBehaviour
{
    private  Transform[] childs;

	private  void Awake()
	 {
		 childs=GetComponentsInChildren<Transform>();
	 }

	 void OnEnable ()
	 {
		 for (int i = 0; i < childs.Length; i++) 
		 {
			 childs[i].gameObject.SetActive(true);
		 }
		 print(childs.Length+"@@@@@@@");
	 }
}

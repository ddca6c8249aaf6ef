using UnityEngine;

/// <summary>
/// Obstacle subtype that adds no behaviour beyond ObstacleUnit.
/// </summary>
public class TallGroundUnit : ObstacleUnit
{
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

/*
 * An ObstacleUnit subclass that adds no behaviour; its Start and Update methods do nothing.
 */
using UnityEngine;

public class WaterUnit : ObstacleUnit
{
	private void Start()
	{
	}
	private void Update()
	{
	}
}

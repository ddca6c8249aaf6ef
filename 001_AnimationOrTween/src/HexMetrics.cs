/*
 * Shared hexagon sizes: innerRadius is outerRadius times √3/2.
 */
using UnityEngine;

public static class HexMetrics
{
    // Longitud del Exagono
    public const float outerRadius = 1f;
    // Radio interior del Exagono
    public const float innerRadius = outerRadius * 0.866025404f;

	/// <summary>
	/// Seven corners running clockwise from +z; the last repeats the first, so corners i and i+1
	/// always exist.
	/// </summary>
	public static Vector3[] corners = {
		new Vector3(0f, 0f, outerRadius),
		new Vector3(innerRadius, 0f, 0.5f * outerRadius),
		new Vector3(innerRadius, 0f, -0.5f * outerRadius),
		new Vector3(0f, 0f, -outerRadius),
		new Vector3(-innerRadius, 0f, -0.5f * outerRadius),
		new Vector3(-innerRadius, 0f, 0.5f * outerRadius),
		new Vector3(0f, 0f, outerRadius)
	};
}

/*
 * Converts between degree angles and 2D directions, where 0 degrees means up. For example, (1,0)
 * gives 270.
 */
using UnityEngine;

public static class MathUtils
{
	public static Vector2 FloatToVector2(float angle)
	{
		return (Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.up).normalized;
	}

	public static float Vector2ToAngle(Vector2 v)
	{
		var rad = Mathf.Atan2(v.y, v.x);
		var deg = rad * Mathf.Rad2Deg - 90 + 360;
		
		return deg % 360;
	}
}

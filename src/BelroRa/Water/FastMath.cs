/*
 * Vector helpers for the water physics that take Vector3 and Matrix4x4 by reference and work out
 * the arithmetic component by component.
 */
using UnityEngine;

namespace BelroRa.Water
{
	/// <summary>Small vector helpers taking their arguments by reference, for the per-frame water physics loops.</summary>
	public static class FastMath
	{
		/// <summary>
		/// Half the length of the cross product of edges ab and ac; legs of 1 along x and y give
		/// the cross product (0,0,1) and an area of 0.5.
		/// </summary>
		public static float TriangleArea(ref Vector3 a, ref Vector3 b, ref Vector3 c)
		{
			float x1 = b.x - a.x, y1 = b.y - a.y, z1 = b.z - a.z;
			float x2 = c.x - a.x, y2 = c.y - a.y, z2 = c.z - a.z;
			float cx = y1 * z2 - z1 * y2;
			float cy = z1 * x2 - x1 * z2;
			float cz = x1 * y2 - y1 * x2;
			return 0.5f * Mathf.Sqrt(cx * cx + cy * cy + cz * cz);
		}

		/// <summary>result = m * point (as MultiplyPoint3x4).</summary>
		public static void MultiplyPoint(ref Matrix4x4 m, ref Vector3 point, ref Vector3 result)
		{
			// The coordinates are copied first, so result may be the same variable as point
			// without corrupting the y and z rows.
			float x = point.x, y = point.y, z = point.z;
			result.x = m.m00 * x + m.m01 * y + m.m02 * z + m.m03;
			result.y = m.m10 * x + m.m11 * y + m.m12 * z + m.m13;
			result.z = m.m20 * x + m.m21 * y + m.m22 * z + m.m23;
		}

		public static float Magnitude(ref Vector3 v)
		{
			return Mathf.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
		}
	}
}

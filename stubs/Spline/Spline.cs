// Stand-in for the spline mover that the track 1 riders use: two lane paths through the points of
// their transforms, and a step along one of them at a speed in world units a second.
using System;
using UnityEngine;

public enum EasingType { Linear }

public static class Spline
{
	public static Vector3[] path1;
	public static Vector3[] path2;

	public static void SetPath( int n, Transform[] points )
	{
		Vector3[] path = Array.ConvertAll( points, p => p.position );
		if( n == 1 )
			path1 = path;
		else
			path2 = path;
	}

	// Moves t (0 at the path's start, 1 at its end) on by speed, and turns rotation toward the
	// motion.
	public static Vector3 MoveOnPath( int n, Vector3 position, ref float t, ref Quaternion rotation, float speed, float smoothness, EasingType ease, bool easeIn, bool easeOut )
	{
		Vector3[] path = n == 1 ? path1 : path2;
		float length = 0;
		for( int i = 1; i < path.Length; i++ )
			length += Vector3.Distance( path[i - 1], path[i] );

		t = Math.Min( 1f, t + speed * Time.deltaTime / length );
		float left = t * length;
		Vector3 next = path[path.Length - 1];
		for( int i = 1; i < path.Length; i++ )
		{
			float step = Vector3.Distance( path[i - 1], path[i] );
			if( left <= step )
			{
				next = Vector3.Lerp( path[i - 1], path[i], left / step );
				break;
			}
			left -= step;
		}

		Vector3 dir = next - position;
		if( dir.magnitude > 1e-5f )
			rotation = Quaternion.Euler( 0, 0, (float)( Math.Atan2( dir.y, dir.x ) * 180 / Math.PI ) );
		return next;
	}
}

// Stand-in for the WhiteCat tween and path library: a Bezier path, a driver that puts an object on
// it, and a tween that moves the driver along it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WhiteCat
{
	// Cubic Bezier segments through the control points (3n+1 of them), measured as a polyline.
	public class BezierPath : MonoBehaviour
	{
		const int Steps = 20;
		readonly List<Vector3> samples = new List<Vector3>();
		readonly List<float> distances = new List<float>();

		public void SetControlPoints( params Vector3[] points )
		{
			samples.Clear();
			distances.Clear();
			samples.Add( points[0] );
			distances.Add( 0 );
			for( int i = 0; i + 3 < points.Length; i += 3 )
			{
				for( int s = 1; s <= Steps; s++ )
				{
					float t = (float)s / Steps, u = 1 - t;
					Vector3 p = points[i] * ( u * u * u ) + points[i + 1] * ( 3 * u * u * t ) + points[i + 2] * ( 3 * u * t * t ) + points[i + 3] * ( t * t * t );
					distances.Add( distances[distances.Count - 1] + Vector3.Distance( samples[samples.Count - 1], p ) );
					samples.Add( p );
				}
			}
		}

		public float pathTotalLength
		{
			get { return distances[distances.Count - 1]; }
		}

		int Segment( float distance )
		{
			int i = distances.BinarySearch( Math.Clamp( distance, 0, pathTotalLength ) );
			return Math.Clamp( i < 0 ? ~i - 1 : i, 0, samples.Count - 2 );
		}

		public Vector3 GetPoint( float distance )
		{
			int i = Segment( distance );
			return Vector3.Lerp( samples[i], samples[i + 1], ( distance - distances[i] ) / ( distances[i + 1] - distances[i] ) );
		}

		public Vector3 GetDirection( float distance )
		{
			int i = Segment( distance );
			Vector3 d = samples[i + 1] - samples[i];
			d.Normalize();
			return d;
		}
	}

	// Puts its transform on the path at location, turned so that local y points along the path and
	// local x across it.
	public class PathDriver : MonoBehaviour
	{
		public BezierPath path;
		public bool reverseForward;
		float _location;

		public float location
		{
			get { return _location; }
			set
			{
				_location = value;
				if( path == null )
					return;
				float d = reverseForward ? path.pathTotalLength - value : value;
				Vector3 dir = path.GetDirection( d ) * ( reverseForward ? -1 : 1 );
				transform.position = path.GetPoint( d );
				transform.rotation = Quaternion.Euler( 0, 0, (float)( Math.Atan2( dir.y, dir.x ) * 180 / Math.PI ) - 90 );
			}
		}
	}

	// Drives the PathDriver on its object from `from` to `to` as the tween runs.
	public class TweenPathDriver : MonoBehaviour
	{
		public float from;
		public float to;
	}

	// normalizedTime runs from 0 to 1 in duration seconds at speed 1, then loops, raising
	// onArriveAtEnding each time it reaches the end.
	public class TweenInterpolator : MonoBehaviour
	{
		public float duration = 1f;
		public float normalizedTime;
		public float speed = 1f;
		public bool isPlaying;
		public Action onArriveAtEnding;

		public void Replay()
		{
			normalizedTime = 0;
			isPlaying = true;
		}

		void Update()
		{
			if( !isPlaying )
				return;
			normalizedTime += Time.deltaTime * speed / duration;
			if( normalizedTime >= 1 )
			{
				normalizedTime -= 1;
				onArriveAtEnding?.Invoke();
			}
			TweenPathDriver tween = GetComponent<TweenPathDriver>();
			if( tween != null )
				GetComponent<PathDriver>().location = tween.from + ( tween.to - tween.from ) * normalizedTime;
		}
	}

	public static class Interpolation
	{
		// 0 at both ends, 1 in the middle.
		public static float Bell( float t ) { return (float)( 1 - Math.Cos( 2 * Math.PI * t ) ) / 2; }

		public static float EaseInEaseOut( float t ) { return t * t * ( 3 - 2 * t ); }
	}

	public static class Utility
	{
		public static float Interpolate( float from, float to, float t, Func<float, float> interpolation )
		{
			return from + ( to - from ) * interpolation( t );
		}
	}
}

// Stand-in for the Unity engine's value types and math helpers.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2( float x, float y )
		{
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector3( Vector2 v ) { return new Vector3( v.x, v.y, 0 ); }
		public static implicit operator Vector2( Vector3 v ) { return new Vector2( v.x, v.y ); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3( float x, float y, float z )
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3( 0, 0, 0 ); } }
		public static Vector3 one { get { return new Vector3( 1, 1, 1 ); } }

		public float magnitude { get { return (float)Math.Sqrt( x * x + y * y + z * z ); } }

		public void Normalize()
		{
			float m = magnitude;
			this = m > 1e-5f ? this / m : zero;
		}

		public static float Distance( Vector3 a, Vector3 b ) { return ( a - b ).magnitude; }

		public static Vector3 Lerp( Vector3 a, Vector3 b, float t )
		{
			t = Mathf.Clamp01( t );
			return a + ( b - a ) * t;
		}

		public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
		public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
		public static Vector3 operator *( Vector3 a, float d ) { return new Vector3( a.x * d, a.y * d, a.z * d ); }
		public static Vector3 operator /( Vector3 a, float d ) { return new Vector3( a.x / d, a.y / d, a.z / d ); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion( float x, float y, float z, float w )
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion( 0, 0, 0, 1 ); } }

		static Quaternion Axis( float degrees, float ax, float ay, float az )
		{
			double h = degrees * Math.PI / 360.0;
			float s = (float)Math.Sin( h );
			return new Quaternion( ax * s, ay * s, az * s, (float)Math.Cos( h ) );
		}

		// Unity's order: about z, then x, then y.
		public static Quaternion Euler( float x, float y, float z )
		{
			return Axis( y, 0, 1, 0 ) * Axis( x, 1, 0, 0 ) * Axis( z, 0, 0, 1 );
		}

		public static Quaternion Inverse( Quaternion q ) { return new Quaternion( -q.x, -q.y, -q.z, q.w ); }

		public static Quaternion operator *( Quaternion a, Quaternion b )
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z );
		}

		public static Vector3 operator *( Quaternion q, Vector3 v )
		{
			Quaternion r = q * new Quaternion( v.x, v.y, v.z, 0 ) * Inverse( q );
			return new Vector3( r.x, r.y, r.z );
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color( float r, float g, float b, float a )
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect( float x, float y, float width, float height )
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class Mathf
	{
		public static int Min( int a, int b ) { return Math.Min( a, b ); }
		public static int Max( int a, int b ) { return Math.Max( a, b ); }
		public static float Max( float a, float b ) { return Math.Max( a, b ); }
		public static float Abs( float f ) { return Math.Abs( f ); }
		public static int FloorToInt( float f ) { return (int)Math.Floor( f ); }
		public static float Clamp01( float f ) { return Math.Clamp( f, 0f, 1f ); }
		public static float Lerp( float a, float b, float t ) { return a + ( b - a ) * Clamp01( t ); }
	}

	// Seeded the same on every run, so that a run can be repeated.
	public static class Random
	{
		/// <summary>
		/// Unity seeds its Random differently on each run. This fixed seed gives the same numbers
		/// every time.
		/// </summary>
		static readonly System.Random rng = new System.Random( 1 );

		public static int Range( int min, int max ) { return rng.Next( min, max ); }

		public static float Range( float min, float max ) { return min + ( max - min ) * (float)rng.NextDouble(); }
	}
}

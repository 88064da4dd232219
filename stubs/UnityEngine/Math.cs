// Stand-in for Unity (UnityEngine): vectors, rotations, colours and Mathf.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Vector, quaternion, colour and layer-mask structs plus Mathf, all computed in single
	/// precision; Euler builds a rotation as a product of three AngleAxis turns, and eulerAngles
	/// reads one back.
	/// </summary>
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
		public static Vector3 forward { get { return new Vector3( 0, 0, 1 ); } }
		public static Vector3 up { get { return new Vector3( 0, 1, 0 ); } }

		public float magnitude { get { return (float)Math.Sqrt( x * x + y * y + z * z ); } }

		public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
		public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
		public static Vector3 operator -( Vector3 a ) { return new Vector3( -a.x, -a.y, -a.z ); }
		public static Vector3 operator *( Vector3 a, float d ) { return new Vector3( a.x * d, a.y * d, a.z * d ); }
		public static Vector3 operator *( float d, Vector3 a ) { return a * d; }

		public static float Dot( Vector3 a, Vector3 b ) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static float Distance( Vector3 a, Vector3 b ) { return ( a - b ).magnitude; }

		public static Vector3 Lerp( Vector3 a, Vector3 b, float t )
		{
			t = Mathf.Clamp01( t );
			return a + ( b - a ) * t;
		}
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4( float x, float y, float z, float w )
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Vector4 zero { get { return new Vector4( 0, 0, 0, 0 ); } }

		public static Vector4 Lerp( Vector4 a, Vector4 b, float t )
		{
			t = Mathf.Clamp01( t );
			return new Vector4( a.x + ( b.x - a.x ) * t, a.y + ( b.y - a.y ) * t, a.z + ( b.z - a.z ) * t, a.w + ( b.w - a.w ) * t );
		}

		public static implicit operator Vector3( Vector4 v ) { return new Vector3( v.x, v.y, v.z ); }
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

		public static Quaternion AngleAxis( float angle, Vector3 axis )
		{
			float length = axis.magnitude;
			if( length < 1e-6f ) {
				return identity;
			}
			double half = angle * Math.PI / 360;
			float s = (float)Math.Sin( half ) / length;
			return new Quaternion( axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos( half ) );
		}

		/// <summary>
		/// Unity's order: z first, then x, then y.
		/// </summary>
		public static Quaternion Euler( Vector3 euler )
		{
			return AngleAxis( euler.y, Vector3.up ) * AngleAxis( euler.x, new Vector3( 1, 0, 0 ) ) * AngleAxis( euler.z, Vector3.forward );
		}

		public static Quaternion Inverse( Quaternion q )
		{
			return new Quaternion( -q.x, -q.y, -q.z, q.w );
		}

		public Vector3 eulerAngles
		{
			get {
				float sx = -2f * ( y * z - w * x );
				float ex = MathF.Asin( Math.Max( -1f, Math.Min( 1f, sx ) ) );
				float ey = MathF.Atan2( 2f * ( x * z + w * y ), 1 - 2f * ( x * x + y * y ) );
				float ez = MathF.Atan2( 2f * ( x * y + w * z ), 1 - 2f * ( x * x + z * z ) );
				return new Vector3( Degrees( ex ), Degrees( ey ), Degrees( ez ) );
			}
		}

		/// <summary>
		/// 0 to 360 in single precision, as the engine gives them: a whole angle may come back just under.
		/// </summary>
		static float Degrees( float radians )
		{
			float d = radians * 180 / MathF.PI;
			return d < 0 ? d + 360 : d >= 360 ? d - 360 : d;
		}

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
			Quaternion p = q * new Quaternion( v.x, v.y, v.z, 0 ) * Inverse( q );
			return new Vector3( p.x, p.y, p.z );
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color( float r, float g, float b, float a = 1 )
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color( 1, 1, 1, 1 ); } }
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int( LayerMask mask ) { return mask.value; }
		public static implicit operator LayerMask( int value ) { return new LayerMask { value = value }; }
	}

	public static class Mathf
	{
		public static float Clamp01( float value )
		{
			return value < 0 ? 0 : value > 1 ? 1 : value;
		}

		public static float Lerp( float a, float b, float t )
		{
			return a + ( b - a ) * Clamp01( t );
		}

		public static int RoundToInt( float value )
		{
			return (int)Math.Round( value, MidpointRounding.ToEven );
		}
	}
}

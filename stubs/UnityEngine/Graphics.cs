// Stand-in for Unity (UnityEngine, UnityEngine.UI): camera, renderers, materials, textures,
// particles, animators, audio and UI. Rendering and audio are not rebuilt: these are holders that
// keep what they are given; a sound played is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 360;
		public static int height = 640;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main
		{
			get {
				GameObject g = GameObject.FindGameObjectWithTag( "MainCamera" );
				return g is null ? null : g.GetComponent<Camera>();
			}
		}

		/// <summary>
		/// A plain perspective projection onto a Screen-sized picture; z is the depth.
		/// </summary>
		public Vector3 WorldToScreenPoint( Vector3 position )
		{
			Vector3 p = Quaternion.Inverse( transform.rotation ) * ( position - transform.position );
			float f = 1 / (float)Math.Tan( fieldOfView * Math.PI / 360 ) * Screen.height / 2 / p.z;
			return new Vector3( Screen.width / 2f + p.x * f, Screen.height / 2f + p.y * f, p.z );
		}
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public class Material : Object
	{
		public int renderQueue;
		public Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

		public Material( string name )
		{
			this.name = name;
		}

		public void SetVector( string name, Vector4 value )
		{
			vectors[name] = value;
		}
	}

	public class Sprite : Object
	{
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;

		/// <summary>
		/// Returns the shared material itself, so changes reach every renderer using it; Unity's
		/// material getter first gives this renderer its own copy.
		/// </summary>
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class ParticleSystemRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class TrailRenderer : Renderer
	{
		public void Clear()
		{
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public Color startColor = Color.white;

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Animator : Behaviour
	{
		public int playing;
		public string trigger;

		/// <summary>
		/// Uses string.GetHashCode, which .NET varies from run to run, so hashes differ from
		/// Unity's fixed ones and between runs.
		/// </summary>
		public static int StringToHash( string name ) { return name.GetHashCode(); }
		public void Play( int stateNameHash ) { playing = stateNameHash; }
		public void SetTrigger( string name ) { trigger = name; }
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public void PlayOneShot( AudioClip clip )
		{
			Console.WriteLine( "sound: " + clip.name );
		}
	}

	public class Texture2D : Object
	{
		public int width, height;
		private byte[] png;

		public Texture2D( int width, int height )
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Takes PNG bytes: the size is read from the header and the picture kept as it is.
		/// </summary>
		public bool LoadImage( byte[] data )
		{
			// Only PNG is accepted and no pixels are decoded; Unity's LoadImage also reads JPG.
			if( data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G' ) {
				return false;
			}
			width = ( data[16] << 24 ) | ( data[17] << 16 ) | ( data[18] << 8 ) | data[19];
			height = ( data[20] << 24 ) | ( data[21] << 16 ) | ( data[22] << 8 ) | data[23];
			png = data;
			return true;
		}

		/// <summary>
		/// The loaded picture, or a blank white one of this size.
		/// </summary>
		public byte[] EncodeToPNG()
		{
			if( png != null ) {
				return png;
			}
			MemoryStream pixels = new MemoryStream();
			using( ZLibStream z = new ZLibStream( pixels, CompressionLevel.Optimal, true ) ) {
				byte[] row = new byte[1 + width * 3];
				Array.Fill( row, (byte)255, 1, width * 3 );
				for( int y = 0; y < height; y++ ) {
					z.Write( row );
				}
			}
			MemoryStream file = new MemoryStream();
			file.Write( new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 } );
			Chunk( file, "IHDR", new byte[] { (byte)( width >> 24 ), (byte)( width >> 16 ), (byte)( width >> 8 ), (byte)width,
				(byte)( height >> 24 ), (byte)( height >> 16 ), (byte)( height >> 8 ), (byte)height, 8, 2, 0, 0, 0 } );
			Chunk( file, "IDAT", pixels.ToArray() );
			Chunk( file, "IEND", new byte[0] );
			return file.ToArray();
		}

		static void Chunk( Stream s, string type, byte[] data )
		{
			byte[] body = new byte[4 + data.Length];
			for( int i = 0; i < 4; i++ ) {
				body[i] = (byte)type[i];
			}
			data.CopyTo( body, 4 );
			uint crc = 0xFFFFFFFF;
			foreach( byte b in body ) {
				crc ^= b;
				for( int k = 0; k < 8; k++ ) {
					crc = ( crc & 1 ) != 0 ? 0xEDB88320 ^ ( crc >> 1 ) : crc >> 1;
				}
			}
			crc ^= 0xFFFFFFFF;
			s.Write( new byte[] { (byte)( data.Length >> 24 ), (byte)( data.Length >> 16 ), (byte)( data.Length >> 8 ), (byte)data.Length } );
			s.Write( body );
			s.Write( new byte[] { (byte)( crc >> 24 ), (byte)( crc >> 16 ), (byte)( crc >> 8 ), (byte)crc } );
		}
	}

	public static class ScreenCapture
	{
		/// <summary>
		/// Nothing is rendered, so the capture is a blank picture of the screen's size.
		/// </summary>
		public static Texture2D CaptureScreenshotAsTexture()
		{
			return new Texture2D( Screen.width, Screen.height );
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1;
	}

	public class Text : Graphic
	{
		public string text = "";
	}
}

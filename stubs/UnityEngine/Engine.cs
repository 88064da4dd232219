// Stand-in for Unity (UnityEngine): the player loop that the host drives, scenes, time, input,
// saved preferences, resources and the log. Unity is a host that is not rebuilt here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// The host's side of the engine: the example (or a test) registers the scene builder, loads
	/// the first scene and calls Frame 60 times a second.
	/// </summary>
	public static class Engine
	{
		public static Action<int> sceneBuilder;
		public static string[] sceneNames = new string[0];
		public static bool quit;
		/// <summary>
		/// As in Unity, an exception in a script is logged and the frame goes on; off, it is thrown.
		/// </summary>
		public static bool logErrors;
		internal static int frameCount;

		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Collider> colliders = new List<Collider>();
		internal static int loadedLevel;
		internal static int pendingScene = -1;
		internal static bool building;
		internal static bool pressed, released;
		internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		private static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>
		/// Builds a scene as Unity loads one: fields first, then Awake and OnEnable.
		/// </summary>
		public static void Load( int index, bool isFirst = false )
		{
			foreach( GameObject g in roots.ToArray() ) {
				if( !g.keep ) {
					DestroyNow( g );
				}
			}
			loadedLevel = index;
			int kept = roots.Count;
			building = true;
			sceneBuilder( index );
			building = false;
			foreach( GameObject g in roots.GetRange( kept, roots.Count - kept ) ) {
				Activate( g, true );
			}
			DestroyQueued();
			if( !isFirst ) {
				SendAll( "OnLevelWasLoaded", index );
			}
		}

		/// <summary>
		/// One frame: input, FixedUpdate, triggers, Update, coroutines, LateUpdate, destroys and a
		/// pending scene load.
		/// </summary>
		public static void Frame()
		{
			frameCount++;
			// A fixed step times timeScale, unlike Unity, where deltaTime is the measured time
			// since the last frame.
			Time.deltaTime = Time.frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> live = Behaviours();
			foreach( MonoBehaviour b in live ) {
				if( !b.started && IsLive( b ) ) {
					b.started = true;
					Send( b, "Start" );
				}
			}
			// FixedUpdate runs exactly once a frame here; Unity runs it zero or more times a
			// frame, at its own fixed timestep.
			Call( live, "FixedUpdate" );
			Physics.CheckTriggers();
			Call( live, "Update" );
			foreach( Coroutine c in coroutines.ToArray() ) {
				if( c.done || c.steppedFrame == frameCount || Time.time < c.resumeAt ) {
					continue;
				}
				if( c.download != null ) {
					c.download.Wait();
				}
				Step( c );
			}
			Call( live, "LateUpdate" );
			pressed = released = false;
			keysUp.Clear();
			DestroyQueued();
			if( pendingScene >= 0 ) {
				int index = pendingScene;
				pendingScene = -1;
				Load( index );
			}
		}

		public static void Press() { pressed = true; }
		public static void Release() { released = true; }
		public static void KeyUp( KeyCode key ) { keysUp.Add( key ); }

		public static void ApplicationPause()
		{
			// Only pausing is sent; Unity also sends OnApplicationPause(false) when the
			// application resumes.
			SendAll( "OnApplicationPause", true );
		}

		/// <summary>
		/// Destroys every object, kept ones too, so that a test starts from nothing.
		/// </summary>
		public static void Reset()
		{
			foreach( GameObject g in roots.ToArray() ) {
				DestroyNow( g );
			}
			destroyQueue.Clear();
			coroutines.Clear();
			pendingScene = -1;
			quit = false;
			Time.timeScale = 1;
		}

		/// <summary>
		/// Every active object in the hierarchy, parents before children.
		/// </summary>
		public static IEnumerable<GameObject> Objects()
		{
			Stack<GameObject> stack = new Stack<GameObject>();
			for( int i = roots.Count - 1; i >= 0; i-- ) {
				stack.Push( roots[i] );
			}
			while( stack.Count > 0 ) {
				GameObject g = stack.Pop();
				if( g.destroyed || !g.isActive ) {
					continue;
				}
				yield return g;
				for( int i = g.transform.children.Count - 1; i >= 0; i-- ) {
					stack.Push( g.transform.children[i].gameObject );
				}
			}
		}

		internal static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach( GameObject g in Objects() ) {
				foreach( Component c in g.components ) {
					if( c is MonoBehaviour b && b.enabled ) {
						list.Add( b );
					}
				}
			}
			return list;
		}

		static bool IsLive( MonoBehaviour b )
		{
			return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		internal static void SendAll( string message, object argument )
		{
			Call( Behaviours(), message, argument );
		}

		static void Call( List<MonoBehaviour> live, string message, object argument = null )
		{
			foreach( MonoBehaviour b in live ) {
				if( IsLive( b ) ) {
					Send( b, message, argument );
				}
			}
		}

		/// <summary>
		/// Calls a message by name, public or private, with or without its one parameter.
		/// </summary>
		internal static void Send( MonoBehaviour target, string message, object argument = null )
		{
			Type type = target.GetType();
			if( !messages.TryGetValue( ( type, message ), out MethodInfo method ) ) {
				for( Type t = type; method == null && t != typeof( MonoBehaviour ); t = t.BaseType ) {
					method = t.GetMethod( message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
				}
				messages[( type, message )] = method;
			}
			if( method == null ) {
				return;
			}
			try {
				method.Invoke( target, method.GetParameters().Length == 0 ? null : new[] { argument } );
			}
			catch( TargetInvocationException e ) {
				if( !logErrors ) {
					ExceptionDispatchInfo.Capture( e.InnerException ).Throw();
				}
				Console.Error.WriteLine( e.InnerException );
			}
		}

		internal static void Step( Coroutine c )
		{
			c.steppedFrame = frameCount;
			c.resumeAt = 0;
			c.download = null;
			if( c.done || !c.routine.MoveNext() ) {
				c.done = true;
				coroutines.Remove( c );
				return;
			}
			if( c.routine.Current is WaitForSeconds wait ) {
				c.resumeAt = Time.time + wait.seconds;
			}
			c.download = c.routine.Current as WWW;
		}

		internal static void Attach( GameObject g, Component c )
		{
			c.gameObject = g;
			g.components.Add( c );
			if( c is Collider collider ) {
				colliders.Add( collider );
			}
			if( !building && g.activeInHierarchy ) {
				Awaken( c );
			}
		}

		static void Awaken( Component c )
		{
			if( !c.awoken ) {
				c.awoken = true;
				if( c is MonoBehaviour awake ) {
					Send( awake, "Awake" );
				}
			}
			if( c is MonoBehaviour b && IsLive( b ) ) {
				Send( b, "OnEnable" );
			}
		}

		internal static void SetActive( GameObject g, bool value )
		{
			if( g.isActive == value ) {
				return;
			}
			bool wasActive = g.activeInHierarchy;
			g.isActive = value;
			if( !building && wasActive != g.activeInHierarchy ) {
				Activate( g, value );
			}
		}

		/// <summary>
		/// Sends Awake/OnEnable or OnDisable to the objects whose activity changed; a deactivated
		/// behaviour's coroutines stop.
		/// </summary>
		static void Activate( GameObject g, bool active )
		{
			if( g.destroyed ) {
				return;
			}
			foreach( Component c in g.components.ToArray() ) {
				if( active ) {
					if( g.activeInHierarchy ) {
						Awaken( c );
					}
				}
				else if( c is MonoBehaviour b && c.awoken ) {
					if( b.enabled ) {
						Send( b, "OnDisable" );
					}
					coroutines.ForEach( co => co.done |= co.owner == b );
				}
			}
			foreach( Transform child in g.transform.children.ToArray() ) {
				if( child.gameObject.isActive ) {
					Activate( child.gameObject, active );
				}
			}
		}

		internal static GameObject Clone( GameObject original )
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool wasBuilding = building;
			building = true;
			GameObject copy = CopyTree( original, null, map );
			foreach( Object o in map.Values ) {
				if( o is Component c && !( c is Transform ) ) {
					Remap( c, map );
				}
			}
			copy.name = original.name + "(Clone)";
			building = wasBuilding;
			if( !building ) {
				Activate( copy, true );
			}
			return copy;
		}

		static GameObject CopyTree( GameObject original, Transform parent, Dictionary<Object, Object> map )
		{
			GameObject copy = new GameObject( original.name ) { layer = original.layer, tag = original.tag, isActive = original.isActive };
			map[original] = copy;
			map[original.transform] = copy.transform;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			if( parent != null ) {
				copy.transform.parent = parent;
			}
			foreach( Component c in original.components ) {
				if( !( c is Transform ) ) {
					// MemberwiseClone copies every field, private ones too, while Unity's
					// Instantiate copies only serialized fields.
					Component k = (Component)c.Copy();
					k.awoken = k.started = false;
					Attach( copy, k );
					map[c] = k;
				}
			}
			foreach( Transform child in original.transform.children ) {
				CopyTree( child.gameObject, copy.transform, map );
			}
			return copy;
		}

		/// <summary>
		/// Fields that point inside the original point inside the copy.
		/// </summary>
		static void Remap( Component c, Dictionary<Object, Object> map )
		{
			// Only arrays are copied and remapped here. A List field in the copy is still the same
			// list the original holds, whereas Unity's Instantiate gives the copy its own list
			// with its references remapped.
			for( Type t = c.GetType(); t != typeof( Component ); t = t.BaseType ) {
				foreach( FieldInfo f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) ) {
					object value = f.GetValue( c );
					if( value is Object o && map.TryGetValue( o, out Object mapped ) ) {
						f.SetValue( c, mapped );
					}
					else if( value is Array array && typeof( Object ).IsAssignableFrom( f.FieldType.GetElementType() ) ) {
						Array copy = (Array)array.Clone();
						for( int i = 0; i < copy.Length; i++ ) {
							if( copy.GetValue( i ) is Object item && map.TryGetValue( item, out Object mappedItem ) ) {
								copy.SetValue( mappedItem, i );
							}
						}
						f.SetValue( c, copy );
					}
				}
			}
		}

		/// <summary>
		/// Destroyed behaviours get no OnDestroy, and a component destroyed on its own gets no
		/// OnDisable either; Unity sends both.
		/// </summary>
		static void DestroyQueued()
		{
			while( destroyQueue.Count > 0 ) {
				Object target = destroyQueue[0];
				destroyQueue.RemoveAt( 0 );
				if( target is GameObject g ) {
					DestroyNow( g );
				}
				else if( target is Component c && !c.destroyed ) {
					c.gameObject.components.Remove( c );
					Forget( c );
				}
			}
		}

		static void DestroyNow( GameObject g )
		{
			if( g.destroyed ) {
				return;
			}
			if( g.activeInHierarchy ) {
				Activate( g, false );
			}
			if( g.transform.parent is null ) {
				roots.Remove( g );
			}
			else {
				g.transform.parent.children.Remove( g.transform );
			}
			MarkDestroyed( g );
		}

		static void MarkDestroyed( GameObject g )
		{
			g.destroyed = true;
			foreach( Component c in g.components ) {
				Forget( c );
			}
			foreach( Transform child in g.transform.children ) {
				MarkDestroyed( child.gameObject );
			}
		}

		static void Forget( Component c )
		{
			c.destroyed = true;
			if( c is Collider collider ) {
				colliders.Remove( collider );
			}
			coroutines.ForEach( co => co.done |= co.owner == c );
		}
	}

	public static class Time
	{
		public static float frameTime = 1f / 60f;
		public static float deltaTime;
		public static float timeScale = 1;
		public static float time;
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		/// <summary>
		/// Only button 0 is ever down or up here; Unity reports buttons 1 and 2 as well.
		/// </summary>
		public static bool GetMouseButtonDown( int button ) { return button == 0 && Engine.pressed; }
		public static bool GetMouseButtonUp( int button ) { return button == 0 && Engine.released; }
		public static bool GetKeyUp( KeyCode key ) { return Engine.keysUp.Contains( key ); }
	}

	public static class Random
	{
		private static System.Random random = new System.Random();

		public static void InitState( int seed )
		{
			random = new System.Random( seed );
		}

		/// <summary>
		/// The int form excludes max.
		/// </summary>
		public static int Range( int min, int max )
		{
			return max <= min ? min : random.Next( min, max );
		}
	}

	public static class Debug
	{
		public static void Log( object message )
		{
			Console.WriteLine( message );
		}
	}

	public static class Application
	{
		/// <summary>
		/// The setting PERSISTENT_DATA_PATH, else a folder under the user's local data.
		/// </summary>
		public static string persistentDataPath { get; set; } = Environment.GetEnvironmentVariable( "PERSISTENT_DATA_PATH" )
			?? Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), "unity-standin" );

		public static int loadedLevel { get { return Engine.loadedLevel; } }

		public static string loadedLevelName { get { return Engine.sceneNames[Engine.loadedLevel]; } }

		public static void OpenURL( string url )
		{
			// Only prints; Unity opens the URL with the system's default handler.
			Console.WriteLine( "OpenURL: " + url );
		}

		public static void Quit()
		{
			// Only sets the flag for the host to stop on; Unity closes the running player.
			Console.WriteLine( "Application.Quit" );
			Engine.quit = true;
		}
	}

	/// <summary>
	/// Kept in a file under persistentDataPath, so state lasts from run to run.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;
		private static string loadedFrom;

		static string File { get { return Path.Combine( Application.persistentDataPath, "PlayerPrefs.json" ); } }

		static Dictionary<string, string> Values
		{
			get {
				if( loadedFrom != File ) {
					loadedFrom = File;
					values = System.IO.File.Exists( File ) ? JsonSerializer.Deserialize<Dictionary<string, string>>( System.IO.File.ReadAllText( File ) ) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		/// <summary>
		/// Every set rewrites the whole file at once, whereas Unity writes to disk on Save or when
		/// the application quits.
		/// </summary>
		static void Set( string key, string value )
		{
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory( Application.persistentDataPath );
			System.IO.File.WriteAllText( File, JsonSerializer.Serialize( Values ) );
		}

		public static bool HasKey( string key ) { return Values.ContainsKey( key ); }
		public static int GetInt( string key, int defaultValue = 0 ) { return HasKey( key ) ? int.Parse( values[key] ) : defaultValue; }
		public static float GetFloat( string key, float defaultValue = 0 ) { return HasKey( key ) ? float.Parse( values[key], System.Globalization.CultureInfo.InvariantCulture ) : defaultValue; }
		public static string GetString( string key, string defaultValue = "" ) { return HasKey( key ) ? values[key] : defaultValue; }
		public static void SetInt( string key, int value ) { Set( key, value.ToString() ); }
		public static void SetFloat( string key, float value ) { Set( key, value.ToString( System.Globalization.CultureInfo.InvariantCulture ) ); }
		public static void SetString( string key, string value ) { Set( key, value ); }
	}

	public class TextAsset : Object
	{
		public string text;

		public override string ToString()
		{
			return text;
		}
	}

	/// <summary>
	/// Loads from the Resources folder beside the program: .json or .txt as a TextAsset, .png as a
	/// Texture2D.
	/// </summary>
	public static class Resources
	{
		public static string folder = Path.Combine( AppContext.BaseDirectory, "Resources" );

		public static Object Load( string path )
		{
			string file = Path.Combine( folder, path );
			foreach( string ending in new[] { ".json", ".txt" } ) {
				if( System.IO.File.Exists( file + ending ) ) {
					return new TextAsset { name = path, text = System.IO.File.ReadAllText( file + ending ) };
				}
			}
			if( System.IO.File.Exists( file + ".png" ) ) {
				Texture2D texture = new Texture2D( 1, 1 ) { name = path };
				texture.LoadImage( System.IO.File.ReadAllBytes( file + ".png" ) );
				return texture;
			}
			return null;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>
		/// Loads at the end of the frame.
		/// </summary>
		public static void LoadScene( int sceneBuildIndex )
		{
			Engine.pendingScene = sceneBuildIndex;
		}
	}
}

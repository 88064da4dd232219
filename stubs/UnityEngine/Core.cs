// Stand-in for Unity (UnityEngine): objects, components, the hierarchy and coroutines.
// Unity is a host that is not rebuilt here; this keeps only what the game and the example call.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>
		/// Unity's null rule: a destroyed object equals null.
		/// </summary>
		public static bool operator ==( Object a, Object b )
		{
			bool aNull = a is null || a.destroyed;
			bool bNull = b is null || b.destroyed;
			if( aNull || bNull ) {
				return aNull && bNull;
			}
			return ReferenceEquals( a, b );
		}

		public static bool operator !=( Object a, Object b )
		{
			return !( a == b );
		}

		internal Object Copy()
		{
			return (Object)MemberwiseClone();
		}

		public static void Destroy( Object target )
		{
			Engine.destroyQueue.Add( target );
		}

		public static void DontDestroyOnLoad( Object target )
		{
			GameObject g = target as GameObject ?? ( (Component)target ).gameObject;
			g.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate( Object original )
		{
			if( original is Component c ) {
				GameObject copy = Engine.Clone( c.gameObject );
				return copy.components[c.gameObject.components.IndexOf( c )];
			}
			return Engine.Clone( (GameObject)original );
		}

		public static T Instantiate<T>( T original ) where T : Object
		{
			return (T)Instantiate( (Object)original );
		}
	}

	public sealed class GameObject : Object
	{
		public int layer;
		public string tag = "Untagged";
		internal bool isActive = true;
		internal bool keep;
		internal List<Component> components = new List<Component>();

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject( string name = "GameObject" )
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			transform.awoken = true;
			components.Add( transform );
			Engine.roots.Add( this );
		}

		public bool activeSelf { get { return isActive; } }

		public bool activeInHierarchy
		{
			get { return isActive && !destroyed && ( transform.parent is null || transform.parent.gameObject.activeInHierarchy ); }
		}

		public void SetActive( bool value )
		{
			Engine.SetActive( this, value );
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			Engine.Attach( this, component );
			return component;
		}

		public T GetComponent<T>()
		{
			foreach( Component c in components ) {
				if( c is T found ) {
					return found;
				}
			}
			return default( T );
		}

		public Component GetComponent( System.Type type )
		{
			return components.Find( c => type.IsInstanceOfType( c ) );
		}

		/// <summary>
		/// A name is matched whole here; Unity also reads a name containing '/' as a path through
		/// the hierarchy.
		/// </summary>
		public static GameObject Find( string name )
		{
			foreach( GameObject g in Engine.Objects() ) {
				if( g.name == name ) {
					return g;
				}
			}
			return null;
		}

		/// <summary>
		/// An unknown tag gives null in this stub, unlike Unity, which throws for a tag that is not
		/// defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag( string tag )
		{
			foreach( GameObject g in Engine.Objects() ) {
				if( g.tag == tag ) {
					return g;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal bool awoken;
		internal bool started;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field: switching it sends no OnEnable or OnDisable, unlike Unity's enabled
		/// property, which sends them.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine( IEnumerator routine )
		{
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add( c );
			Engine.Step( c );
			return c;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float resumeAt;
		internal WWW download;
		internal int steppedFrame;
		internal bool done;
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds( float seconds )
		{
			this.seconds = seconds;
		}
	}

	public enum Space { Self }

	public class Transform : Component
	{
		private Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			// Local position, rotation and scale are kept, so the world position moves with the
			// new parent; Unity's parent setter keeps the world position instead.
			set {
				if( parentTransform is null ) {
					Engine.roots.Remove( gameObject );
				}
				else {
					parentTransform.children.Remove( this );
				}
				parentTransform = value;
				if( value is null ) {
					Engine.roots.Add( gameObject );
				}
				else {
					value.children.Add( this );
				}
			}
		}

		public Transform root { get { return parentTransform is null ? this : parentTransform.root; } }

		public Vector3 position
		{
			// Parents' scale is left out here, unlike Unity, whose world position includes each
			// parent's scale.
			get { return parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform is null ? value : Quaternion.Inverse( parentTransform.rotation ) * ( value - parentTransform.position ); }
		}

		public Quaternion rotation
		{
			get { return parentTransform is null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform is null ? value : Quaternion.Inverse( parentTransform.rotation ) * value; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public void Rotate( Vector3 eulers, Space relativeTo )
		{
			localRotation = localRotation * Quaternion.Euler( eulers );
		}

		public void Translate( Vector3 translation, Space relativeTo )
		{
			position = position + rotation * translation;
		}

		public Transform Find( string name )
		{
			return children.Find( child => child.gameObject.name == name );
		}

		public int GetSiblingIndex()
		{
			return parentTransform is null ? 0 : parentTransform.children.IndexOf( this );
		}
	}
}

// Stand-in for Unity (UnityEngine): rigidbodies, sphere colliders, rays and trigger overlaps.
// No physics beyond that.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only enabled sphere colliders on objects active in the hierarchy take part: rays and trigger
	/// overlaps are tested against them, and a rigidbody's moves set its transform.
	/// </summary>
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;

		internal Vector3 worldCenter { get { return transform.position + transform.rotation * center; } }
	}

	public class Rigidbody : Component
	{
		public void MovePosition( Vector3 position )
		{
			transform.position = position;
		}

		public void MoveRotation( Quaternion rotation )
		{
			transform.rotation = rotation;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static IEnumerable<SphereCollider> Live()
		{
			foreach( Collider c in Engine.colliders.ToArray() ) {
				if( c is SphereCollider s && s.enabled && s.gameObject.activeInHierarchy ) {
					yield return s;
				}
			}
		}

		public static bool Raycast( Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask )
		{
			hitInfo = new RaycastHit { distance = float.MaxValue };
			Vector3 d = direction * ( 1 / direction.magnitude );
			foreach( SphereCollider s in Live() ) {
				if( ( ( 1 << s.gameObject.layer ) & layerMask ) == 0 ) {
					continue;
				}
				Vector3 oc = origin - s.worldCenter;
				float b = Vector3.Dot( oc, d );
				float c = Vector3.Dot( oc, oc ) - s.radius * s.radius;
				// An origin inside or on the sphere (c not above zero) counts as a hit at distance
				// 0 here, whereas Unity's raycast does not detect colliders that contain its
				// origin.
				float t = 0;
				if( c > 0 ) {
					float disc = b * b - c;
					if( disc < 0 || b > 0 ) {
						continue;
					}
					t = -b - (float)Math.Sqrt( disc );
				}
				if( t <= maxDistance && t < hitInfo.distance ) {
					hitInfo = new RaycastHit { collider = s, distance = t };
				}
			}
			return hitInfo.collider != null;
		}

		/// <summary>
		/// OnTriggerEnter reaches a rigidbody's object when one of its colliders starts to overlap
		/// another collider.
		/// </summary>
		internal static void CheckTriggers()
		{
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<SphereCollider> live = new List<SphereCollider>( Live() );
			foreach( SphereCollider own in live ) {
				Rigidbody body = Body( own.transform );
				if( body == null ) {
					continue;
				}
				foreach( SphereCollider other in live ) {
					if( Body( other.transform ) != body && Vector3.Distance( own.worldCenter, other.worldCenter ) < own.radius + other.radius ) {
						now.Add( ( own, other ) );
						if( !touching.Contains( ( own, other ) ) ) {
							foreach( Component c in body.gameObject.components.ToArray() ) {
								if( c is MonoBehaviour b && b.enabled && body.gameObject.activeInHierarchy ) {
									Engine.Send( b, "OnTriggerEnter", other );
								}
							}
						}
					}
				}
			}
			touching = now;
		}

		static Rigidbody Body( Transform t )
		{
			for( ; t != null; t = t.parent ) {
				Rigidbody body = t.GetComponent<Rigidbody>();
				if( body != null ) {
					return body;
				}
			}
			return null;
		}
	}
}

// Stand-in for the Unity engine: objects, components and the message calls Unity makes on them.
// The scene and its frames are driven by SceneManager (UnityEngine.SceneManagement).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static GameObject Instantiate( GameObject original )
		{
			// Built inactive, so that it wakes (if the original is active) only once it is whole.
			GameObject copy = new GameObject( original.name + "(Clone)" );
			copy.SetActive( false );
			copy.tag = original.tag;
			copy.layer = original.layer;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			foreach( Component c in original.components )
			{
				if( !( c is Transform ) )
				{
					// A shallow copy whose fields still point at the original's objects. Unity
					// points references inside the copied hierarchy at their copies.
					Component clone = (Component)c.MemberwiseClone();
					if( clone is MonoBehaviour mb )
						mb.awoken = mb.enabledCalled = mb.started = false;
					copy.Attach( clone );
				}
			}
			foreach( Transform child in original.transform.children.ToArray() )
				Instantiate( child.gameObject ).transform.parent = copy.transform;
			copy.SetActive( original.activeSelf );
			return copy;
		}

		/// <summary>
		/// Takes effect at once here. Unity destroys at the end of the frame and calls OnDestroy.
		/// </summary>
		public static void Destroy( Object obj )
		{
			GameObject go = obj as GameObject ?? ( (Component)obj ).gameObject;
			go.SetActive( false );
			SceneManager.Remove( go );
		}

		public static void DontDestroyOnLoad( Object target )
		{
			( target as GameObject ?? ( (Component)target ).gameObject ).kept = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Component
		{
			return SceneManager.objects.Where( g => g.activeInHierarchy ).SelectMany( g => g.components.OfType<T>() ).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		bool active = true;

		public string tag = "Untagged";
		public int layer;

		public GameObject( string name )
		{
			this.name = name;
			transform = AddComponent<Transform>();
			SceneManager.objects.Add( this );
		}

		public Transform transform { get; }

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return active && ( transform.parent == null || transform.parent.gameObject.activeInHierarchy ); }
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)Attach( new T() );
		}

		internal Component Attach( Component c )
		{
			c.gameObject = this;
			components.Add( c );
			if( c is MonoBehaviour mb && SceneManager.started && activeInHierarchy )
				mb.Enable();
			return c;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public static GameObject Find( string name )
		{
			return SceneManager.objects.FirstOrDefault( g => g.name == name && g.activeInHierarchy );
		}

		public void SetActive( bool value )
		{
			if( active == value )
				return;
			List<GameObject> tree = new List<GameObject>();
			transform.Collect( tree );
			bool[] before = tree.Select( g => g.activeInHierarchy ).ToArray();
			active = value;
			if( !SceneManager.started )
				return;
			for( int i = 0; i < tree.Count; i++ )
			{
				if( before[i] == tree[i].activeInHierarchy )
					continue;
				foreach( MonoBehaviour mb in tree[i].components.OfType<MonoBehaviour>().ToArray() )
				{
					if( value )
						mb.Enable();
					else if( mb.enabledCalled )
					{
						mb.enabledCalled = false;
						mb.Message( "OnDisable" );
					}
				}
			}
		}

		public void SendMessage( string methodName, object value, SendMessageOptions options )
		{
			foreach( MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray() )
				mb.Message( methodName, value );
		}
	}

	public enum SendMessageOptions { DontRequireReceiver }

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public string tag
		{
			get { return gameObject.tag; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal bool awoken, enabledCalled, started;

		// Calls a message method by name, private and inherited ones included, as Unity does.
		internal object Message( string methodName, object arg = null )
		{
			MethodInfo m;
			if( !methods.TryGetValue( ( GetType(), methodName ), out m ) )
			{
				for( Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType )
					m = t.GetMethods( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ).FirstOrDefault( x => x.Name == methodName );
				methods[( GetType(), methodName )] = m;
			}
			if( m == null )
				return null;
			// Exceptions reach the caller here. Unity logs an exception thrown from a message
			// method and carries on.
			try
			{
				return m.Invoke( this, m.GetParameters().Length == 0 ? null : new[] { arg } );
			}
			catch( TargetInvocationException e )
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture( e.InnerException ).Throw();
				throw;
			}
		}

		internal void Enable()
		{
			if( !awoken )
			{
				awoken = true;
				SceneManager.behaviours.Add( this );
				Message( "Awake" );
			}
			if( !enabledCalled && gameObject.activeInHierarchy )
			{
				enabledCalled = true;
				Message( "OnEnable" );
			}
		}

		public void Invoke( string methodName, float time )
		{
			SceneManager.invokes.Add( ( this, methodName, Time.time + time ) );
		}

		public void CancelInvoke()
		{
			SceneManager.invokes.RemoveAll( i => i.target == this );
		}

		public void StartCoroutine( string methodName )
		{
			SceneManager.Resume( (IEnumerator)Message( methodName ) );
		}
	}

	public sealed class WaitForEndOfFrame
	{
	}

	[AttributeUsage( AttributeTargets.Class, AllowMultiple = true )]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// Ignored here. Unity adds the required component when this one is added.
		/// </summary>
		public RequireComponent( Type type )
		{
		}
	}

	public class Transform : Component
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				_parent?.children.Remove( this );
				_parent = value;
				_parent?.children.Add( this );
			}
		}

		internal void Collect( List<GameObject> tree )
		{
			tree.Add( gameObject );
			foreach( Transform child in children )
				child.Collect( tree );
		}

		Vector3 lossyScale
		{
			get
			{
				Vector3 s = _parent == null ? Vector3.one : _parent.lossyScale;
				return new Vector3( s.x * localScale.x, s.y * localScale.y, s.z * localScale.z );
			}
		}

		public Vector3 position
		{
			get
			{
				if( _parent == null )
					return localPosition;
				Vector3 s = _parent.lossyScale;
				return _parent.position + _parent.rotation * new Vector3( localPosition.x * s.x, localPosition.y * s.y, localPosition.z * s.z );
			}
			set
			{
				if( _parent == null )
				{
					localPosition = value;
					return;
				}
				Vector3 s = _parent.lossyScale;
				Vector3 p = Quaternion.Inverse( _parent.rotation ) * ( value - _parent.position );
				localPosition = new Vector3( p.x / s.x, p.y / s.y, p.z / s.z );
			}
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse( _parent.rotation ) * value; }
		}
	}
}

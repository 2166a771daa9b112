// Stand-in for the Unity engine's services: time, input, screen, camera, 2D physics, sound,
// animation, text and sprites, immediate GUI, the application and Android's Java bridge.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Debug
	{
		public static void Log( object message )
		{
			Console.Error.WriteLine( message );
		}
	}

	public enum TouchPhase { Began, Moved, Ended }

	public enum KeyCode { Escape }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	// Input for one frame: the host sets a touch or a key, and it is gone after that frame.
	public static class Input
	{
		static List<Touch> touches = new List<Touch>();
		static KeyCode? keyUp;

		public static int touchCount { get { return touches.Count; } }

		public static Touch GetTouch( int index ) { return touches[index]; }

		public static bool GetKeyUp( KeyCode key ) { return keyUp == key; }

		public static void SetTouch( Vector2 position, TouchPhase phase )
		{
			touches.Add( new Touch { position = position, phase = phase } );
		}

		public static void SetKeyUp( KeyCode key ) { keyUp = key; }

		internal static void Clear()
		{
			touches.Clear();
			keyUp = null;
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;

		public static void SetResolution( int width, int height, bool fullscreen )
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public enum RuntimePlatform { Android }

	public static class Application
	{
		public static int targetFrameRate;

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static event Action quitting;

		public static void OpenURL( string url )
		{
			Console.WriteLine( "[url] " + url );
		}

		public static void Quit()
		{
			SceneManager.Quit();
			quitting?.Invoke();
		}
	}

	// An orthographic camera looking down the z axis.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				Camera[] cameras = FindObjectsOfType<Camera>();
				return cameras.FirstOrDefault( c => c.tag == "MainCamera" ) ?? cameras.FirstOrDefault();
			}
		}

		float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 ScreenToWorldPoint( Vector3 p )
		{
			Vector3 c = transform.position;
			return new Vector3( c.x + ( p.x / Screen.width * 2 - 1 ) * orthographicSize * aspect,
				c.y + ( p.y / Screen.height * 2 - 1 ) * orthographicSize, c.z + p.z );
		}

		public Vector3 WorldToScreenPoint( Vector3 p )
		{
			Vector3 c = transform.position;
			return new Vector3( ( ( p.x - c.x ) / ( orthographicSize * aspect ) + 1 ) / 2 * Screen.width,
				( ( p.y - c.y ) / orthographicSize + 1 ) / 2 * Screen.height, p.z - c.z );
		}
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int( LayerMask mask ) { return mask.value; }
		public static implicit operator LayerMask( int value ) { return new LayerMask { value = value }; }
	}

	// A box of the given size around its transform's world position.
	public class Collider2D : Behaviour
	{
		public Vector2 size = new Vector2( 1, 1 );

		internal bool Contains( Vector2 p )
		{
			Vector3 c = transform.position;
			return Math.Abs( p.x - c.x ) <= size.x / 2 && Math.Abs( p.y - c.y ) <= size.y / 2;
		}

		internal bool Overlaps( Collider2D other )
		{
			Vector3 a = transform.position, b = other.transform.position;
			return Math.Abs( a.x - b.x ) * 2 < size.x + other.size.x && Math.Abs( a.y - b.y ) * 2 < size.y + other.size.y;
		}

		// OnCollisionEnter2D to this collider's object and up its parent chain.
		internal void Contact( Collider2D other )
		{
			for( Transform t = transform; t != null; t = t.parent )
				t.gameObject.SendMessage( "OnCollisionEnter2D", new Collision2D { collider = other }, SendMessageOptions.DontRequireReceiver );
		}
	}

	public class Collision2D
	{
		public Collider2D collider;

		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics2D
	{
		// The nearest collider to the camera (smallest z) on the masked layers that holds the point.
		public static Collider2D OverlapPoint( Vector2 point, int layerMask )
		{
			return Object.FindObjectsOfType<Collider2D>()
				.Where( c => ( ( 1 << c.gameObject.layer ) & layerMask ) != 0 && c.Contains( point ) )
				.OrderBy( c => c.transform.position.z ).FirstOrDefault();
		}
	}

	// A blank sound of a given length.
	public class AudioClip : Object
	{
		public float length;

		public AudioClip( string name, float length )
		{
			this.name = name;
			this.length = length;
		}
	}

	// Plays its clip for the clip's length; a looping source keeps playing until stopped.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		float playedAt = float.NaN;

		public bool isPlaying
		{
			get { return !float.IsNaN( playedAt ) && clip != null && ( loop || Time.time - playedAt < clip.length ); }
		}

		public void Play() { playedAt = Time.time; }

		public void Stop() { playedAt = float.NaN; }
	}

	// Keeps the values set on it; a trigger may carry an animation event, a message sent to the
	// object when the trigger is set.
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		readonly Dictionary<string, string> events = new Dictionary<string, string>();

		public void SetBool( string name, bool value ) { values[name] = value; }

		public void SetTrigger( string name )
		{
			values[name] = true;
			string message;
			if( events.TryGetValue( name, out message ) )
				gameObject.SendMessage( message, null, SendMessageOptions.DontRequireReceiver );
		}

		public void AddEvent( string trigger, string message ) { events[trigger] = message; }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = new Color( 1, 1, 1, 1 );
	}

	public class Sprite : Object
	{
		public Sprite( string name ) { this.name = name; }
	}

	public class SpriteRenderer : Component
	{
		public Color color = new Color( 1, 1, 1, 1 );
	}

	// Labels drawn in OnGUI; a label that was not on screen the frame before is printed.
	public static class GUI
	{
		static HashSet<string> before = new HashSet<string>(), drawn = new HashSet<string>();

		// The labels of the last OnGUI pass.
		public static string[] labels { get { return drawn.ToArray(); } }

		public static void Label( Rect position, string text )
		{
			if( drawn.Add( text ) && !before.Contains( text ) )
				Console.WriteLine( "[gui] " + text );
		}

		internal static void NewFrame()
		{
			before = drawn;
			drawn = new HashSet<string>();
		}
	}

	// Android's Java bridge, for the two classes the game asks for.
	public class AndroidJavaObject : IDisposable
	{
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		readonly string className;

		public AndroidJavaClass( string className ) { this.className = className; }

		public T GetStatic<T>( string fieldName ) where T : new()
		{
			if( className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" )
				return new T();
			throw new InvalidOperationException( className + "." + fieldName );
		}

		// The storage plugin's folder is GAME_DATA_DIR, else the current folder.
		public T CallStatic<T>( string methodName, params object[] args )
		{
			if( className == "com.ixdano.storage.Storage" && methodName == "GetInternalStoragePath" )
				return (T)(object)( Environment.GetEnvironmentVariable( "GAME_DATA_DIR" ) ?? Environment.CurrentDirectory );
			throw new InvalidOperationException( className + "." + methodName );
		}
	}

	public static class Social
	{
		public static SocialPlatforms.ISocialPlatform Active;

		public static SocialPlatforms.ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportScore( long score, string board, Action<bool> callback ) { Active.ReportScore( score, board, callback ); }

		public static void ReportProgress( string achievement, double progress, Action<bool> callback ) { Active.ReportProgress( achievement, progress, callback ); }

		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }

		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate( Action<bool> callback );
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore( long score, string board, Action<bool> callback );
		void ReportProgress( string achievement, double progress, Action<bool> callback );
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}

	public class Image : Component
	{
		public Sprite sprite;
	}

	public class Button : Component
	{
		public bool interactable = true;
	}
}

namespace UnityEngine.Animations
{
	// Only here so that `using UnityEngine.Animations;` has a namespace to name.
	internal static class Namespace
	{
	}
}

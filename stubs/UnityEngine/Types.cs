// Stand-in for UnityEngine's value types and static services (Vector3, Color, Mathf, Random,
// Time, Application, QualitySettings, Debug, Input, Resources and the attributes): only the
// members the scripts in src/ call. The log is standard error, as Unity's log file.
using System;
using System.IO;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3( float x, float y, float z )
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color( float r, float g, float b ) : this( r, g, b, 1f )
        {
        }

        public Color( float r, float g, float b, float a )
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public static float Lerp( float a, float b, float t )
        {
            t = t < 0f ? 0f : t > 1f ? 1f : t;
            return a + ( b - a ) * t;
        }

        public static int FloorToInt( float f )
        {
            return ( int ) Math.Floor( f );
        }

        public static int CeilToInt( float f )
        {
            return ( int ) Math.Ceiling( f );
        }

        public static int Abs( int value )
        {
            return Math.Abs( value );
        }
    }

    public static class Random
    {
        private static System.Random _random = new System.Random();

        // Tests seed it to make the rolls repeatable.
        public static void InitState( int seed )
        {
            _random = new System.Random( seed );
        }

        public static float Range( float min, float max )
        {
            // NextDouble stays below 1, so max is never returned, unlike Unity, whose float Range
            // can return max.
            return min + ( float ) _random.NextDouble() * ( max - min );
        }

        public static int Range( int min, int max )
        {
            return min >= max ? min : _random.Next( min, max );
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            // A fixed step from targetFrameRate, or 1/60 when it is unset, unlike Unity, where
            // deltaTime measures the last frame.
            get { return 1f / ( Application.targetFrameRate > 0 ? Application.targetFrameRate : 60 ); }
        }

        public static float time
        {
            get { return ( float ) Engine.time; }
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        // Set by the start and by tests; by default StreamingAssets beside the program and the
        // working folder.
        public static string streamingAssetsPath = Path.Combine( AppContext.BaseDirectory, "StreamingAssets" );
        public static string persistentDataPath = Directory.GetCurrentDirectory();
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate = -1;
        public static bool isPlaying;

        public static void OpenURL( string url )
        {
            // Only logs the URL, where Unity opens it.
            Debug.Log( "Application.OpenURL: " + url );
        }

        public static void LoadLevel( string levelName )
        {
            // Only logs the name, where Unity loads the level.
            Debug.Log( "Application.LoadLevel: " + levelName );
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public static class Debug
    {
        public static void Log( object message )
        {
            Console.Error.WriteLine( message == null ? "Null" : message.ToString() );
        }

        public static void LogError( object message )
        {
            Console.Error.WriteLine( "Error: " + ( message == null ? "Null" : message.ToString() ) );
        }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        public static bool GetKeyDown( KeyCode key )
        {
            return Engine.keyDown == key;
        }
    }

    // No Resources folder ships.
    public static class Resources
    {
        public static Object Load( string path )
        {
            return null;
        }
    }

    [AttributeUsage( AttributeTargets.Class )]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage( AttributeTargets.Field )]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage( AttributeTargets.Field, AllowMultiple = true )]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute( string header )
        {
        }
    }
}

// Stand-in for the Unity player loop: the lifecycle messages (Awake, OnEnable, OnDisable, Start,
// Update, OnApplicationPause), the frames, coroutines, Instantiate and Destroy, and Unity's
// serialized defaults. Its public calls are the drive the start and the tests use: make and clear
// a scene, play it, run frames or game seconds, press a key, pause.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List< GameObject > objects = new List< GameObject >();
        private static readonly List< MonoBehaviour > _behaviours = new List< MonoBehaviour >();
        private static readonly List< Coroutine > _coroutines = new List< Coroutine >();
        private static readonly Dictionary< (Type, string), MethodInfo > _messages = new Dictionary< (Type, string), MethodInfo >();

        internal static double time;
        internal static KeyCode? pressedKey, keyDown;

        // Destroys whatever is there and starts an empty scene in edit mode, at time 0.
        public static void NewScene()
        {
            foreach ( GameObject go in objects.ToArray() )
            {
                if ( go.transform.parent == null )
                    Destroy( go );
            }
            objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            time = 0;
            pressedKey = keyDown = null;
            Application.isPlaying = false;
            Application.targetFrameRate = -1;
        }

        // Leaves edit mode: every active script gets Awake and OnEnable; Start comes with the
        // first frame.
        public static void Play()
        {
            Application.isPlaying = true;
            foreach ( GameObject go in objects.ToArray() )
            {
                if ( go.transform.parent == null )
                    Refresh( go );
            }
        }

        // One frame: time moves by Time.deltaTime, then the Starts due, the Updates and the
        // coroutines due.
        public static void Step()
        {
            time += Time.deltaTime;
            keyDown = pressedKey;
            pressedKey = null;

            foreach ( MonoBehaviour b in _behaviours.ToArray() )
            {
                if ( b.onEnabled && !b.started )
                {
                    b.started = true;
                    Send( b, "Start" );
                }
            }
            foreach ( MonoBehaviour b in _behaviours.ToArray() )
            {
                if ( b.onEnabled && b.started )
                    Send( b, "Update" );
            }
            foreach ( Coroutine c in _coroutines.ToArray() )
            {
                if ( !c.done && c.Due() )
                    c.Advance();
            }
            _coroutines.RemoveAll( c => c.done );
            keyDown = null;
        }

        public static void RunSeconds( float seconds )
        {
            double end = time + seconds;
            while ( time < end - 1e-9 )
                Step();
        }

        public static void PressKey( KeyCode key )
        {
            pressedKey = key;
        }

        // The application goes to the background: every active script gets OnApplicationPause.
        public static void Pause()
        {
            foreach ( MonoBehaviour b in _behaviours.ToArray() )
            {
                if ( b.onEnabled )
                    Send( b, "OnApplicationPause" );
            }
        }

        // True while an animation of an active object is playing.
        public static bool AnimationsPlaying()
        {
            foreach ( GameObject go in objects )
            {
                Animation a = go.GetComponent< Animation >();
                if ( a != null && a.isPlaying )
                    return true;
            }
            return false;
        }

        internal static Component AddComponent( GameObject go, Type type )
        {
            Component c = ( Component ) Activator.CreateInstance( type );
            c.gameObject = go;
            ApplySerializedDefaults( c );
            go.components.Add( c );
            if ( c is MonoBehaviour b )
                _behaviours.Add( b );
            Refresh( go );
            return c;
        }

        // Sends the lifecycle messages a change of active state or of enabled calls for, to go
        // and everything under it. In edit mode only [ExecuteInEditMode] scripts get them.
        internal static void Refresh( GameObject go )
        {
            if ( go.destroyed )
                return;
            bool active = go.activeInHierarchy;
            foreach ( Component c in go.components.ToArray() )
            {
                MonoBehaviour b = c as MonoBehaviour;
                if ( b == null )
                    continue;
                // Here a script gets Awake only once it is enabled; Unity calls Awake as soon as
                // the object is active, even for a disabled script.
                bool wanted = active && b.enabled && ( Application.isPlaying || Attribute.IsDefined( b.GetType(), typeof( ExecuteInEditMode ) ) );
                if ( wanted && !b.onEnabled )
                {
                    b.onEnabled = true;
                    if ( !b.awoken )
                    {
                        b.awoken = true;
                        Send( b, "Awake" );
                    }
                    Send( b, "OnEnable" );
                }
                else if ( !wanted && b.onEnabled )
                {
                    b.onEnabled = false;
                    Send( b, "OnDisable" );
                }
                if ( !active )
                    StopCoroutines( b );
            }
            foreach ( Transform child in go.transform.children.ToArray() )
                Refresh( child.gameObject );
        }

        internal static void Destroy( GameObject go )
        {
            if ( ReferenceEquals( go, null ) || go.destroyed )
                return;
            go.transform.Detach();
            DestroyTree( go );
        }

        private static void DestroyTree( GameObject go )
        {
            foreach ( Transform child in go.transform.children.ToArray() )
                DestroyTree( child.gameObject );
            foreach ( Component c in go.components )
                Forget( c );
            go.destroyed = true;
            objects.Remove( go );
        }

        private static void Forget( Component c )
        {
            MonoBehaviour b = c as MonoBehaviour;
            if ( b != null )
            {
                if ( b.onEnabled )
                {
                    b.onEnabled = false;
                    // Only OnDisable is sent; Unity also sends OnDestroy to each destroyed script
                    // that had its Awake.
                    Send( b, "OnDisable" );
                }
                _behaviours.Remove( b );
                StopCoroutines( b );
            }
            c.destroyed = true;
        }

        private static void Send( MonoBehaviour b, string message )
        {
            Type type = b.GetType();
            MethodInfo method;
            if ( !_messages.TryGetValue( ( type, message ), out method ) )
            {
                // Only a parameterless method is found, so an OnApplicationPause(bool) is never
                // called here; Unity calls it with true when the application pauses.
                method = type.GetMethod( message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null );
                _messages[ ( type, message ) ] = method;
            }
            if ( method != null )
            {
                try
                {
                    // A Start written as IEnumerator only returns an iterator here, which is
                    // dropped before any of its body runs; Unity runs such a Start as a coroutine.
                    method.Invoke( b, null );
                }
                catch ( TargetInvocationException e )
                {
                    Debug.LogError( e.InnerException );
                }
            }
        }

        #region Coroutines

        internal static Coroutine StartCoroutine( MonoBehaviour owner, IEnumerator routine )
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            if ( !owner.gameObject.activeInHierarchy )
            {
                Debug.LogError( "Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!" );
                c.done = true;
                return c;
            }
            _coroutines.Add( c );
            c.Advance();
            return c;
        }

        private static void StopCoroutines( MonoBehaviour owner )
        {
            _coroutines.ForEach( co => { if ( co.owner == owner ) co.done = true; } );
        }

        internal static void StopCoroutine( MonoBehaviour owner, IEnumerator routine )
        {
            _coroutines.ForEach( co => { if ( co.owner == owner && co.routine == routine ) co.done = true; } );
        }

        #endregion

        #region Serialization

        private static IEnumerable< FieldInfo > SerializedFields( Type type )
        {
            for ( Type t = type; t != null && t != typeof( MonoBehaviour ) && t != typeof( object ); t = t.BaseType )
            {
                foreach ( FieldInfo f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
                {
                    if ( f.IsInitOnly || Attribute.IsDefined( f, typeof( NonSerializedAttribute ) ) )
                        continue;
                    if ( f.IsPublic || Attribute.IsDefined( f, typeof( SerializeField ) ) )
                        yield return f;
                }
            }
        }

        private static bool IsPlainSerializable( Type t )
        {
            return t.IsClass && Attribute.IsDefined( t, typeof( SerializableAttribute ), false )
                && !typeof( Object ).IsAssignableFrom( t ) && !typeof( Delegate ).IsAssignableFrom( t )
                && !t.Assembly.GetName().Name.StartsWith( "System" );
        }

        private static bool IsList( Type t )
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof( List<> );
        }

        // What Unity's scene loading gives a new script: null strings, lists, arrays and plain
        // [Serializable] classes become "", empty or a new instance.
        private static void ApplySerializedDefaults( object target )
        {
            foreach ( FieldInfo f in SerializedFields( target.GetType() ) )
            {
                if ( f.GetValue( target ) != null )
                    continue;
                Type t = f.FieldType;
                if ( t == typeof( string ) )
                    f.SetValue( target, "" );
                else if ( t.IsArray )
                    f.SetValue( target, Array.CreateInstance( t.GetElementType(), 0 ) );
                else if ( IsList( t ) || IsPlainSerializable( t ) )
                    f.SetValue( target, Activator.CreateInstance( t ) );
            }
        }

        // Copies a GameObject with its children and the serialized fields of each component;
        // references into the copied hierarchy point at the copy, as in Unity.
        internal static GameObject Instantiate( GameObject source )
        {
            Dictionary< Object, Object > map = new Dictionary< Object, Object >();
            GameObject copy = CloneTree( source, null, map );
            foreach ( KeyValuePair< Object, Object > pair in map )
            {
                Component from = pair.Key as Component;
                if ( from == null || from is Transform )
                    continue;
                foreach ( FieldInfo f in SerializedFields( from.GetType() ) )
                    f.SetValue( pair.Value, CopyValue( f.GetValue( from ), map ) );
            }
            copy.name = source.name + "(Clone)";
            copy.SetActive( source.activeSelf );
            return copy;
        }

        private static GameObject CloneTree( GameObject source, Transform parent, Dictionary< Object, Object > map )
        {
            GameObject go = new GameObject( source.name );
            go.SetActive( false );
            map[ source ] = go;
            map[ source.transform ] = go.transform;
            // Of the Transform only the local position is copied; Unity's Instantiate copies
            // rotation and scale as well.
            go.transform.localPosition = source.transform.localPosition;
            if ( parent != null )
                go.transform.SetParent( parent, false );
            foreach ( Component c in source.components )
            {
                if ( c is Transform )
                    continue;
                Component nc = ( Component ) Activator.CreateInstance( c.GetType() );
                nc.gameObject = go;
                go.components.Add( nc );
                if ( nc is MonoBehaviour b )
                    _behaviours.Add( b );
                map[ c ] = nc;
            }
            foreach ( Transform child in source.transform.children )
            {
                GameObject childCopy = CloneTree( child.gameObject, go.transform, map );
                childCopy.SetActive( child.gameObject.activeSelf );
            }
            return go;
        }

        private static object CopyValue( object value, Dictionary< Object, Object > map )
        {
            if ( value == null )
                return null;
            if ( value is Object o )
                return map.TryGetValue( o, out Object mapped ) ? mapped : o;
            Type t = value.GetType();
            if ( t.IsArray )
            {
                Array from = ( Array ) value;
                Array to = Array.CreateInstance( t.GetElementType(), from.Length );
                for ( int i = 0; i < from.Length; i++ )
                    to.SetValue( CopyValue( from.GetValue( i ), map ), i );
                return to;
            }
            if ( IsList( t ) )
            {
                IList from = ( IList ) value;
                IList to = ( IList ) Activator.CreateInstance( t );
                foreach ( object item in from )
                    to.Add( CopyValue( item, map ) );
                return to;
            }
            if ( IsPlainSerializable( t ) )
            {
                object to = Activator.CreateInstance( t );
                // Only the public fields of a nested class are copied; Unity also copies its
                // private fields marked [SerializeField].
                foreach ( FieldInfo f in t.GetFields( BindingFlags.Instance | BindingFlags.Public ) )
                    f.SetValue( to, CopyValue( f.GetValue( value ), map ) );
                return to;
            }
            return value;
        }

        #endregion
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds( float seconds )
        {
            this.seconds = seconds;
        }
    }

    // A running coroutine: null waits a frame, WaitForSeconds game time, a Coroutine until it
    // ends; a WWW is already read, so it does not wait.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        private double _resumeAt;
        private Coroutine _waitFor;

        internal bool Due()
        {
            if ( _waitFor != null )
                return _waitFor.done;
            return Engine.time >= _resumeAt - 1e-9;
        }

        internal void Advance()
        {
            _waitFor = null;
            _resumeAt = Engine.time + 1e-6;
            while ( !done )
            {
                bool more;
                try
                {
                    more = routine.MoveNext();
                }
                catch ( Exception e )
                {
                    Debug.LogError( e );
                    more = false;
                }
                if ( !more )
                {
                    done = true;
                    return;
                }
                object current = routine.Current;
                if ( current is WWW )
                    continue;
                if ( current is WaitForSeconds wait )
                    _resumeAt = Engine.time + wait.seconds;
                else if ( current is Coroutine child && !child.done )
                    _waitFor = child;
                else if ( current is Coroutine )
                    continue;
                return;
            }
        }
    }
}

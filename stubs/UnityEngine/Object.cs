// Stand-in for UnityEngine's object model (Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour): only the members the scripts in src/ call, with Unity's behaviour for them.
// Unity itself is not on these machines; Engine.cs runs the lifecycle and the frames.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==( Object a, Object b )
        {
            bool aNull = ReferenceEquals( a, null ) || a.destroyed;
            bool bNull = ReferenceEquals( b, null ) || b.destroyed;
            if ( aNull || bNull )
                return aNull && bNull;
            return ReferenceEquals( a, b );
        }

        public static bool operator !=( Object a, Object b )
        {
            return !( a == b );
        }

        public override bool Equals( object other )
        {
            return ReferenceEquals( this, other );
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static Object Instantiate( Object original )
        {
            // The cast means a component or any other non-GameObject throws InvalidCastException
            // here, unlike Unity, whose Instantiate clones any Object and, for a component,
            // returns the copy's component.
            return Engine.Instantiate( ( GameObject ) original );
        }

        public static void DestroyImmediate( Object obj )
        {
            // The same cast applies: Unity's DestroyImmediate also takes components, while this
            // stub throws for anything but a GameObject.
            Engine.Destroy( ( GameObject ) obj );
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List< Component > components = new List< Component >();
        private bool _activeSelf = true;

        public GameObject( string name )
        {
            this.name = name;
            components.Add( new Transform { gameObject = this } );
            Engine.objects.Add( this );
        }

        public Transform transform
        {
            get { return ( Transform ) components[ 0 ]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return _activeSelf && ( transform.parent == null || transform.parent.gameObject.activeInHierarchy ); }
        }

        public void SetActive( bool value )
        {
            _activeSelf = value;
            Engine.Refresh( this );
        }

        public T GetComponent< T >()
        {
            foreach ( Component c in components )
            {
                if ( c is T t )
                    return t;
            }
            return default( T );
        }

        public T AddComponent< T >() where T : Component, new()
        {
            return ( T ) Engine.AddComponent( this, typeof( T ) );
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        // A component carries its GameObject's name, as in Unity.
        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent< T >()
        {
            return gameObject.GetComponent< T >();
        }
    }

    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List< Transform > children = new List< Transform >();

        public Vector3 localPosition;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent( value, true ); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        // No world space is kept, so the local position stays whichever way worldPositionStays is.
        public void SetParent( Transform newParent, bool worldPositionStays )
        {
            Detach();
            _parent = newParent;
            if ( newParent != null )
                newParent.children.Add( this );
            Engine.Refresh( gameObject );
        }

        internal void Detach()
        {
            if ( _parent != null )
                _parent.children.Remove( this );
            _parent = null;
        }

        public Transform GetChild( int index )
        {
            return children[ index ];
        }

        public Transform FindChild( string childName )
        {
            // Only direct children with exactly this name match; Unity's FindChild also accepts a
            // slash-separated path to deeper children.
            foreach ( Transform child in children )
            {
                if ( child.name == childName )
                    return child;
            }
            return null;
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                Engine.Refresh( gameObject );
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;

        public Coroutine StartCoroutine( IEnumerator routine )
        {
            return Engine.StartCoroutine( this, routine );
        }

        public void StopCoroutine( IEnumerator routine )
        {
            Engine.StopCoroutine( this, routine );
        }

        public static void print( object message )
        {
            Debug.Log( message );
        }
    }
}

// Stand-in for NGUI's taps and tools (UIButton with its EventDelegate list, UIEventListener,
// NGUITools). A tap runs a button's delegates and a listener's onClick, as NGUI's OnClick does.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// What a button's On Click list holds: a method of a script, and what each of its parameters
// passes (an object, or a field or property of it).
[Serializable]
public class EventDelegate
{
    [Serializable]
    public class Parameter
    {
        public UnityEngine.Object obj;
        public string field = "";
    }

    public MonoBehaviour target;
    public string methodName = "";
    public Parameter[] parameters = new Parameter[ 0 ];

    public EventDelegate()
    {
    }

    public EventDelegate( MonoBehaviour target, string methodName, params Parameter[] parameters )
    {
        this.target = target;
        this.methodName = methodName;
        this.parameters = parameters;
    }

    public void Execute()
    {
        // A null target, or a method name the script's type does not have, throws here; NGUI's
        // EventDelegate.Execute passes over a delegate that is not valid and returns false.
        MethodInfo method = target.GetType().GetMethod( methodName, BindingFlags.Instance | BindingFlags.Public );
        ParameterInfo[] infos = method.GetParameters();
        object[] args = new object[ infos.Length ];
        for ( int i = 0; i < infos.Length; i++ )
            args[ i ] = i < parameters.Length ? Value( parameters[ i ], infos[ i ].ParameterType ) : null;
        method.Invoke( target, args );
    }

    private static object Value( Parameter parameter, Type type )
    {
        UnityEngine.Object obj = parameter.obj;
        if ( obj == null )
            return null;
        if ( !string.IsNullOrEmpty( parameter.field ) )
        {
            FieldInfo f = obj.GetType().GetField( parameter.field );
            return f != null ? f.GetValue( obj ) : obj.GetType().GetProperty( parameter.field ).GetValue( obj );
        }
        if ( type == typeof( GameObject ) && obj is Component )
            return ( ( Component ) obj ).gameObject;
        if ( typeof( Component ).IsAssignableFrom( type ) && obj is GameObject )
            return typeof( GameObject ).GetMethod( "GetComponent", Type.EmptyTypes ).MakeGenericMethod( type ).Invoke( obj, null );
        return obj;
    }

    public static void Execute( List< EventDelegate > list )
    {
        if ( list == null )
            return;
        foreach ( EventDelegate d in list.ToArray() )
            d.Execute();
    }
}

public class UIButton : MonoBehaviour
{
    public List< EventDelegate > onClick = new List< EventDelegate >();
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate( GameObject go );

    public VoidDelegate onClick;

    public static UIEventListener Get( GameObject go )
    {
        UIEventListener listener = go.GetComponent< UIEventListener >();
        return listener != null ? listener : go.AddComponent< UIEventListener >();
    }
}

public static class NGUITools
{
    public static void SetActive( GameObject go, bool state )
    {
        go.SetActive( state );
    }

    public static GameObject AddChild( GameObject parent, GameObject prefab )
    {
        GameObject go = ( GameObject ) UnityEngine.Object.Instantiate( prefab );
        go.transform.SetParent( parent.transform, false );
        // Only the position is reset here; NGUI's AddChild also resets the local rotation and
        // scale and gives the child its parent's layer.
        go.transform.localPosition = new Vector3( 0f, 0f, 0f );
        return go;
    }

    public static void DestroyChildren( Transform t )
    {
        while ( t.childCount != 0 )
            UnityEngine.Object.DestroyImmediate( t.GetChild( 0 ).gameObject );
    }
}

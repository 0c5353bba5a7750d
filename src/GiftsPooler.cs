/*
 * Keeps a reusable set of gift objects under a parent object and hands out free ones by index. A
 * parallel flag list marks which ones are in use, and more objects are created when none are free
 * and willGrow is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftsPooler : MonoBehaviour
{
    public static GiftsPooler instance;

    public TreasureOpener treasureOpener;

    /// <summary>
    /// Number of objects FullFillPooledObjects creates; growth can go past it when willGrow is
    /// true.
    /// </summary>
    public int pooledAmount = 20;
    public bool willGrow = true;

    public GameObject pooledObjectsType;
    public GameObject parent;

    public List< GameObject > pooledObjects;
    /// <summary>
    /// active[i] marks whether pooledObjects[i] is handed out; both lists grow together, so their
    /// indices stay aligned.
    /// </summary>
    public List< bool > active;

    /// <summary>
    /// Replaces both lists and names each new object by its index ("0", "1", …), leaving every
    /// object inactive and free.
    /// </summary>
    public void FullFillPooledObjects()
    {
        pooledObjects = new List< GameObject >();
        active = new List< bool >();

        for ( int i = 0; i < pooledAmount; i++ )
        {
            GameObject obj = NGUITools.AddChild( parent, pooledObjectsType );
            obj.name = i.ToString();

            active.Add( false );
            NGUITools.SetActive( obj, false );
            pooledObjects.Add( obj );
        }
    }

    /// <summary>
    /// Returns the first free object and marks it used; the object is still inactive, so the caller
    /// must show it. Returns null when all objects are in use and willGrow is false.
    /// </summary>
    public GameObject GetPooledObject()
    {
        for ( int i = 0; i < pooledObjects.Count; i++ )
        {
            if ( active[ i ] == false )
            {
                active[ i ] = true;

                return pooledObjects[ i ];
            }
        }

        if ( willGrow )
        {
            GameObject obj = NGUITools.AddChild( parent, pooledObjectsType );
            NGUITools.SetActive( obj, false );
            // Grown objects get their click handler here, because OnEnable has already run for the
            // existing ones.
            UIEventListener.Get( obj.transform.GetChild( 0 ).gameObject ).onClick += treasureOpener.ShowItemInfo;

            print( "Grow" );

            active.Add( true );
            pooledObjects.Add( obj );

            return obj;
        }

        return null;
    }

    /// <summary>
    /// Hides every object and marks all of them free; GameController calls this when leaving the
    /// TreasureInfo state.
    /// </summary>
    public void TurnOffAllPulledObjects()
    {
        for ( int i = 0; i < pooledObjects.Count; i++ )
        {
            NGUITools.SetActive( pooledObjects[ i ], false );
            active[i] = false;
        }
    }

    /// <summary>
    /// Click handlers are added when the component is enabled and removed when it is disabled.
    /// Objects added later by growth get theirs when they are made.
    /// </summary>
    private void OnEnable()
    {
        instance = this;

        for ( int i = 0; i < pooledObjects.Count; i++ )
        {
            UIEventListener.Get( pooledObjects[ i ].transform.GetChild( 0 ).gameObject ).onClick += treasureOpener.ShowItemInfo;
        }
    }

    private void OnDisable()
    {
        instance = null;

        for ( int i = 0; i < pooledObjects.Count; i++ )
        {
            UIEventListener.Get( pooledObjects[ i ].transform.GetChild( 0 ).gameObject ).onClick -= treasureOpener.ShowItemInfo;
        }
    }
}

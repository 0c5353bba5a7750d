// Stand-in for NGUI's layout and scrolling (UIGrid, UIScrollView, UICenterOnChild). UIGrid lays
// its active children out in the order of its sorting; UICenterOnChild keeps the centred child
// and calls onCenter with it.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Sorting
    {
        None,
        ReverseAlphabetic
    }

    public const float cellWidth = 200f;

    public Sorting sorting = Sorting.None;

    private List< Transform > SortedChildren()
    {
        List< Transform > list = new List< Transform >();
        for ( int i = 0; i < transform.childCount; i++ )
            list.Add( transform.GetChild( i ) );
        if ( sorting == Sorting.ReverseAlphabetic )
            list.Sort( ( a, b ) => string.CompareOrdinal( b.name, a.name ) );
        return list;
    }

    public Transform GetChild( int index )
    {
        return SortedChildren()[ index ];
    }

    public void Reposition()
    {
        int cell = 0;
        foreach ( Transform child in SortedChildren() )
        {
            if ( child.gameObject.activeSelf )
                child.localPosition = new Vector3( cell++ * cellWidth, 0f, 0f );
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public UIScrollBar verticalScrollBar;

    public void ResetPosition()
    {
        // NGUI's ResetPosition also moves the content back; here only the bar changes.
        if ( verticalScrollBar != null )
            verticalScrollBar.value = 0f;
    }

    /// <summary>
    /// Empty here; NGUI's version sets the scroll bars from the content bounds.
    /// </summary>
    public void UpdateScrollbars( bool recalculateBounds )
    {
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback( GameObject centeredObject );

    public OnCenterCallback onCenter;

    private GameObject _centered;
    private bool _started;

    public GameObject centeredObject
    {
        get { return _centered; }
    }

    private void Start()
    {
        _started = true;
        Recenter();
    }

    private void OnEnable()
    {
        if ( _started )
            Recenter();
    }

    // Centres the current child again, or the first active one when it is gone or hidden.
    public void Recenter()
    {
        // NGUI picks the active child nearest the panel's centre and springs the panel there; here
        // nothing moves.
        Transform target = null;
        if ( _centered != null && _centered.transform.parent == transform && _centered.activeInHierarchy )
            target = _centered.transform;
        for ( int i = 0; target == null && i < transform.childCount; i++ )
        {
            if ( transform.GetChild( i ).gameObject.activeInHierarchy )
                target = transform.GetChild( i );
        }
        if ( target == null )
            _centered = null;
        else
            CenterOn( target );
    }

    public void CenterOn( Transform target )
    {
        _centered = target.gameObject;
        if ( onCenter != null )
            onCenter( _centered );
    }
}

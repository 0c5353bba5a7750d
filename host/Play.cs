// The start's player: stands in for the Unity player on a phone. It reads typed commands, turns
// them into taps, swipes, typing and key presses, runs the frames and prints the screen.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using DG.Tweening;
using UnityEngine;

public static class Play
{
    /// <summary>
    /// The text printed for an unknown verb. For tap, everything after the verb is the name, so it
    /// may hold spaces; swipe needs exactly two space-free words, and type takes the first word as
    /// the name.
    /// </summary>
    public const string usage = "commands: tap NAME | swipe NAME next|prev | type NAME TEXT | key escape | wait SECONDS | quit";

    // Runs one command; false for quit.
    public static bool Run( Scene scene, string line, Action< string > say )
    {
        // Splits at the first space only, so "tap ChangeAvatarGlow Red" gives the verb "tap" and
        // the rest "ChangeAvatarGlow Red"; a blank line gives the verb "" and an empty rest.
        string[] words = line.Trim().Split( new[] { ' ' }, 2 );
        string verb = words[ 0 ];
        string rest = words.Length > 1 ? words[ 1 ].Trim() : "";
        switch ( verb )
        {
            // A blank line does nothing itself but still falls through to Settle, so it advances
            // the frames like any other command.
            case "":
                break;
            // Returns before Settle; on false the caller stops reading input.
            case "quit":
                Engine.Pause();
                return false;
            case "tap":
                // Only a match that passes Tappable counts, so a panel sharing a button's name is
                // passed over; "tap Shop" skips the Shop panel and reaches the menu's Shop button.
                GameObject target = Find( scene, rest, Tappable );
                if ( target == null )
                    say( "Nothing to tap named " + rest );
                else
                    Tap( target );
                break;
            case "swipe":
                string[] parts = rest.Split( ' ' );
                // next maps to 1, prev to -1 and anything else to 0, which Swipe rejects, so a bad
                // direction, a name with a space or a missing word all print the same message.
                if ( parts.Length != 2 || !Swipe( scene, parts[ 0 ], parts[ 1 ] == "next" ? 1 : parts[ 1 ] == "prev" ? -1 : 0 ) )
                    say( "No paged view to swipe: " + rest );
                break;
            case "type":
                string[] typed = rest.Split( new[] { ' ' }, 2 );
                // A UIInput wins over a UILabel on the same object; with no TEXT the field is set
                // to the empty string rather than left unchanged.
                GameObject field = Find( scene, typed[ 0 ], go => go.GetComponent< UIInput >() != null || go.GetComponent< UILabel >() != null );
                if ( field == null )
                    say( "No input named " + typed[ 0 ] );
                else if ( field.GetComponent< UIInput >() != null )
                    field.GetComponent< UIInput >().value = typed.Length > 1 ? typed[ 1 ] : "";
                else
                    field.GetComponent< UILabel >().text = typed.Length > 1 ? typed[ 1 ] : "";
                break;
            case "key":
                if ( rest == "escape" )
                    Engine.PressKey( KeyCode.Escape );
                else
                    say( "Only the escape key is known" );
                break;
            case "wait":
                float seconds;
                // The invariant culture makes "1.5" mean one and a half seconds whatever the
                // machine's locale.
                if ( float.TryParse( rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds ) )
                    Wait( seconds );
                else
                    say( "wait takes a number of seconds" );
                break;
            default:
                say( usage );
                break;
        }
        // Every command but quit, failed ones included, ends by running frames until animations
        // and tweens stop, so the screen printed next shows settled state.
        Settle();
        return true;
    }

    // Runs frames until no animation or tween is playing (one at least, a minute of game time at
    // most).
    public static void Settle()
    {
        // Time.time is game time, so the cap is sixty game seconds from the call, not wall-clock
        // time.
        double end = Time.time + 60f;
        // The do-while gives at least one Step even when nothing plays, so whatever the command
        // changed gets a frame.
        do
        {
            Engine.Step();
        }
        while ( ( Engine.AnimationsPlaying() || DOTween.TotalPlayingTweens() > 0 ) && Time.time < end );
    }

    // Lets the time pass in real time, since the ad countdown reads the clock.
    private static void Wait( float seconds )
    {
        // Steps frames until the real clock passes the given seconds; zero or negative seconds
        // return at once without a frame.
        Stopwatch clock = Stopwatch.StartNew();
        double start = Time.time;
        while ( clock.Elapsed.TotalSeconds < seconds )
        {
            Engine.Step();
            // How far game time has run ahead of real time: game time 0.5 s after 0.3 s real gives
            // 0.2, and the loop sleeps 0.2 s so the two clocks stay together.
            double ahead = ( Time.time - start ) - clock.Elapsed.TotalSeconds;
            if ( ahead > 0 )
                Thread.Sleep( TimeSpan.FromSeconds( ahead ) );
        }
    }

    public static bool Tappable( GameObject go )
    {
        UIButton button = go.GetComponent< UIButton >();
        UIEventListener listener = go.GetComponent< UIEventListener >();
        return ( button != null && button.enabled && button.onClick != null && button.onClick.Count > 0 )
            || ( listener != null && listener.onClick != null );
    }

    // Runs what a tap runs: the button's delegates, then the listener's onClick.
    public static void Tap( GameObject go )
    {
        // A disabled button's delegates are skipped, but a listener on the same object still runs.
        try
        {
            UIButton button = go.GetComponent< UIButton >();
            if ( button != null && button.enabled )
                EventDelegate.Execute( button.onClick );
            UIEventListener listener = go.GetComponent< UIEventListener >();
            if ( listener != null && listener.onClick != null )
                listener.onClick( go );
        }
        catch ( Exception e )
        {
            // Handler errors are logged instead of thrown, so one failing handler does not end the
            // session; when the exception wraps another, the inner one is logged.
            UnityEngine.Debug.LogError( e.InnerException ?? e );
        }
    }

    // The active object NAME (or a path ending in it, such as "Wooden Chest/OpenTreasure") that
    // passes the test, in the open sub panels first.
    public static GameObject Find( Scene scene, string name, Func< GameObject, bool > test )
    {
        // Sub panels are also children of the root, so the root search alone would reach them, but
        // listing the open ones first makes a name on an open sub panel win over the same name on
        // a main panel.
        List< GameObject > places = scene.subPanels.Where( p => p.gameObject.activeInHierarchy ).Select( p => p.gameObject ).ToList();
        places.Add( scene.root );
        foreach ( GameObject place in places )
        {
            GameObject found = Search( place, name, test );
            if ( found != null )
                return found;
        }
        return null;
    }

    /// <summary>
    /// Depth-first, each object before its children in child order, returning the first match; an
    /// inactive object hides its whole subtree.
    /// </summary>
    private static GameObject Search( GameObject go, string name, Func< GameObject, bool > test )
    {
        if ( !go.activeInHierarchy )
            return null;
        // Matches the object's own name or the tail of its full path from the root, such as
        // "Labels/Name". A same-named object that fails the test does not end the search.
        if ( ( go.name == name || PathOf( go ).EndsWith( "/" + name ) ) && test( go ) )
            return go;
        for ( int i = 0; i < go.transform.childCount; i++ )
        {
            GameObject found = Search( go.transform.GetChild( i ).gameObject, name, test );
            if ( found != null )
                return found;
        }
        return null;
    }

    private static string PathOf( GameObject go )
    {
        // Joins names with "/" from the top-most ancestor down, such as "UI Root/Shop/Chests".
        return go.transform.parent == null ? go.name : PathOf( go.transform.parent.gameObject ) + "/" + go.name;
    }

    // Drags a paged view one page: centres the next or previous active page.
    public static bool Swipe( Scene scene, string name, int step )
    {
        // Returns false only when no view is found or the step is zero; stepping past the first or
        // last page moves nothing but still returns true.
        GameObject view = Find( scene, name, go => go.GetComponent< UICenterOnChild >() != null );
        if ( view == null || step == 0 )
            return false;
        UICenterOnChild center = view.GetComponent< UICenterOnChild >();
        List< Transform > pages = Pages( view );
        // A centred page missing from the list (IndexOf gives -1) counts as index 0. With pages at
        // x 0, 500 and 1000 and the middle one centred, next gives 2 and centres the right-most
        // page.
        int index = Math.Max( 0, pages.IndexOf( CentredPage( view ) ) ) + step;
        if ( index >= 0 && index < pages.Count )
            center.CenterOn( pages[ index ] );
        return true;
    }

    /// <summary>
    /// Active direct children only, sorted left to right by local x, so page order follows layout
    /// rather than child order.
    /// </summary>
    private static List< Transform > Pages( GameObject view )
    {
        List< Transform > pages = new List< Transform >();
        for ( int i = 0; i < view.transform.childCount; i++ )
        {
            if ( view.transform.GetChild( i ).gameObject.activeInHierarchy )
                pages.Add( view.transform.GetChild( i ) );
        }
        return pages.OrderBy( p => p.localPosition.x ).ToList();
    }

    /// <summary>
    /// The centred object counts only if it is active and a direct child of the view; otherwise the
    /// left-most active page is used, or null when there is none.
    /// </summary>
    private static Transform CentredPage( GameObject view )
    {
        GameObject centred = view.GetComponent< UICenterOnChild >().centeredObject;
        if ( centred != null && centred.activeInHierarchy && centred.transform.parent == view.transform )
            return centred.transform;
        return Pages( view ).FirstOrDefault();
    }

    // The screen: each open panel and sub panel with the text of its active labels and the names
    // of what takes a tap, in [brackets]; a paged view shows its centred page only.
    public static string Screen( Scene scene )
    {
        // Only active direct children of the root that carry a UIPanel are printed, in child
        // order; the background sprite and the controller objects have no UIPanel and are skipped.
        StringBuilder text = new StringBuilder();
        for ( int i = 0; i < scene.root.transform.childCount; i++ )
        {
            GameObject panel = scene.root.transform.GetChild( i ).gameObject;
            if ( panel.GetComponent< UIPanel >() == null || !panel.activeInHierarchy )
                continue;
            text.Append( "== " ).Append( panel.name ).Append( " ==\n" );
            for ( int c = 0; c < panel.transform.childCount; c++ )
                Lines( panel.transform.GetChild( c ).gameObject, text );
        }
        return text.ToString();
    }

    /// <summary>
    /// A paged view, a widget and a plain object each end differently; only the plain case goes on
    /// to visit its children here.
    /// </summary>
    private static void Lines( GameObject go, StringBuilder text )
    {
        if ( !go.activeInHierarchy )
            return;
        // Prints a header naming the centred page, then walks only that page; a view with no
        // active page prints nothing.
        if ( go.GetComponent< UICenterOnChild >() != null )
        {
            Transform page = CentredPage( go );
            if ( page != null )
            {
                text.Append( "  (" ).Append( go.name ).Append( ", page " ).Append( page.name ).Append( ")\n" );
                Lines( page.gameObject, text );
            }
            return;
        }
        // A widget with its parts on one line: a roulette gift with its place on the strip, what
        // takes a tap first in brackets, a sprite after its name.
        bool gift = go.GetComponent< UIRouletteGift >() != null;
        // A gift, a tappable object or a sprite folds its whole active subtree into one line
        // through Fragments, and its children are not visited again.
        if ( gift || Tappable( go ) || go.GetComponent< UISprite >() != null )
        {
            List< string > parts = new List< string >();
            Fragments( go, parts );
            // A gift shows its name and rounded x, such as "RouletteGift @ 240". A tappable object
            // uses parts[0], its own "[name]", since Fragments adds the object before its
            // children. Anything else shows "name:".
            string head = gift ? go.name + " @ " + go.transform.localPosition.x.ToString( "0" ) : Tappable( go ) ? parts[ 0 ] : go.name + ":";
            // Skip(1) drops the bracketed name already used as the head.
            IEnumerable< string > rest = !gift && Tappable( go ) ? parts.Skip( 1 ) : parts;
            // A widget with nothing to show prints no line, but a gift always does.
            if ( gift || parts.Count > 0 )
                text.Append( "  " ).Append( ( head + " " + string.Join( " | ", rest ) ).TrimEnd() ).Append( "\n" );
            return;
        }
        UILabel label = go.GetComponent< UILabel >();
        // An empty label prints nothing; an object with both a label and an input prints two
        // lines.
        if ( label != null && label.text.Length > 0 )
            text.Append( "  " ).Append( go.name ).Append( ": " ).Append( LabelText( label ) ).Append( "\n" );
        UIInput input = go.GetComponent< UIInput >();
        if ( input != null )
            text.Append( "  " ).Append( go.name ).Append( ": " ).Append( input.value ).Append( "\n" );
        for ( int i = 0; i < go.transform.childCount; i++ )
            Lines( go.transform.GetChild( i ).gameObject, text );
    }

    /// <summary>
    /// Collects, depth-first, the bracketed names of tappable objects, the text of non-empty
    /// labels, and sprites that have a name or a non-white colour.
    /// </summary>
    private static void Fragments( GameObject go, List< string > parts )
    {
        if ( !go.activeInHierarchy )
            return;
        if ( Tappable( go ) )
            parts.Add( "[" + go.name + "]" );
        UILabel label = go.GetComponent< UILabel >();
        if ( label != null && label.text.Length > 0 )
            parts.Add( LabelText( label ) );
        UISprite sprite = go.GetComponent< UISprite >();
        // A white sprite with no name adds nothing; a swatch named "colour" tinted Rgb(230, 57,
        // 70) adds "colour" followed by its bracketed hex colour.
        if ( sprite != null && ( sprite.spriteName.Length > 0 || !White( sprite.color ) ) )
            parts.Add( ( sprite.spriteName + Colour( sprite.color ) ).Trim() );
        for ( int i = 0; i < go.transform.childCount; i++ )
            Fragments( go.transform.GetChild( i ).gameObject, parts );
    }

    private static string LabelText( UILabel label )
    {
        // Newlines become spaces so each widget stays on one printed line.
        return label.text.Replace( "\n", " " ) + Colour( label.color );
    }

    private static bool White( Color c )
    {
        // Alpha is ignored; the 0.999 threshold lets Rgb(255, 255, 255) and small float rounding
        // count as white.
        return c.r >= 0.999f && c.g >= 0.999f && c.b >= 0.999f;
    }

    private static string Colour( Color c )
    {
        // White adds nothing; any other colour adds " (#", the first six characters of ToHex, and
        // ")".
        return White( c ) ? "" : " (#" + c.ToHex().Substring( 0, 6 ) + ")";
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

// Each test plays the start's scene on an empty PlayerPrefs folder, reading the log it writes.
public abstract class SceneTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    protected readonly string data = Path.Combine( Path.GetTempPath(), "scene-test-" + Guid.NewGuid().ToString( "N" ) );
    protected Scene scene;
    private readonly TextWriter _error = Console.Error;

    protected SceneTest()
    {
        Console.SetError( log );
        Application.persistentDataPath = data;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        OnePF.OpenIAB.SetPaidForTests( false );
        UnityEngine.Random.InitState( 7 );
    }

    protected Scene Start()
    {
        scene = Scene.Build();
        Play.Settle();
        return scene;
    }

    // Runs a command of the start and returns the screen it prints.
    protected string Do( string command )
    {
        Play.Run( scene, command, line => log.WriteLine( line ) );
        return Play.Screen( scene );
    }

    // Taps without running the frames after it, to see what starts playing.
    protected void TapOnly( string name )
    {
        Play.Tap( Play.Find( scene, name, Play.Tappable ) );
    }

    // Taps a paying button without the money for it: only the warning plays, nothing else changes.
    protected void AssertOnlyTheWarning( string button, Animation warning )
    {
        float money = scene.player.GetMoney();
        TapOnly( button );
        Assert.True( warning.IsPlaying( "NotEnoughGold" ) );
        Do( "" );
        Assert.Equal( money, scene.player.GetMoney() );
        Assert.Empty( scene.player.inventory );
        Assert.Equal( GameController.SubState.None, scene.gameController.GetSubState() );
    }

    // A prize as the rolls hand it to the inventory.
    protected void Win( string type, int id )
    {
        MyDictionary prize = new MyDictionary();
        prize.Add( type, id );
        scene.player.AddItemInInventory( new List< MyDictionary > { prize } );
    }

    // The lines of one panel on the screen.
    protected static List< string > Panel( string screen, string name )
    {
        return screen.Split( '\n' ).SkipWhile( l => l != "== " + name + " ==" ).Skip( 1 ).TakeWhile( l => !l.StartsWith( "==" ) ).Select( l => l.Trim() ).Where( l => l.Length > 0 ).ToList();
    }

    public void Dispose()
    {
        Console.SetError( _error );
        if ( Directory.Exists( data ) )
            Directory.Delete( data, true );
    }
}

using System;
using System.IO;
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
        Localization.language = "English";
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

    public void Dispose()
    {
        Console.SetError( _error );
        if ( Directory.Exists( data ) )
            Directory.Delete( data, true );
    }
}

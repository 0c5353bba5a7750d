// The start: builds the scene, plays it and takes typed commands from standard input, one a
// line, printing the screen after each. End of input counts as quit.
using System;
using UnityEngine;

public static class Program
{
    public static int Main( string[] args )
    {
        for ( int i = 0; i + 1 < args.Length; i += 2 )
        {
            if ( args[ i ] == "--data" )
                Application.persistentDataPath = args[ i + 1 ];
            else if ( args[ i ] == "--assets" )
                Application.streamingAssetsPath = args[ i + 1 ];
        }
        Scene scene = Scene.Build();
        Play.Settle();
        Console.Write( Play.Screen( scene ) );
        string line;
        while ( ( line = Console.ReadLine() ) != null )
        {
            Console.WriteLine();
            Console.WriteLine( "> " + line );
            if ( !Play.Run( scene, line, Console.WriteLine ) )
                return 0;
            Console.Write( Play.Screen( scene ) );
        }
        Engine.Pause();
        return 0;
    }
}

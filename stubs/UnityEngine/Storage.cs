// Stand-in for UnityEngine's WWW and PlayerPrefs. A WWW of a file:// URL or a plain path is read
// when it is made; PlayerPrefs keeps its keys in one file in Application.persistentDataPath,
// written by Save.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class WWW
    {
        public readonly string text;
        public readonly string error;

        public WWW( string url )
        {
            string path = url.StartsWith( "file://" ) ? url.Substring( "file://".Length ) : url;
            if ( File.Exists( path ) )
                text = File.ReadAllText( path );
            else
                error = "Couldn't open file " + path;
        }
    }

    public static class PlayerPrefs
    {
        public const string fileName = "playerprefs.json";
        private static Dictionary< string, string > _keys;
        private static string _loadedFrom;

        private static Dictionary< string, string > Keys
        {
            get
            {
                string path = Path.Combine( Application.persistentDataPath, fileName );
                // A changed persistentDataPath drops unsaved keys and reads the new file; in Unity
                // that path is read-only.
                if ( _keys == null || _loadedFrom != path )
                {
                    _loadedFrom = path;
                    _keys = File.Exists( path )
                        ? JsonSerializer.Deserialize< Dictionary< string, string > >( File.ReadAllText( path ) )
                        : new Dictionary< string, string >();
                }
                return _keys;
            }
        }

        public static bool HasKey( string key )
        {
            return Keys.ContainsKey( key );
        }

        public static string GetString( string key )
        {
            string value;
            return Keys.TryGetValue( key, out value ) ? value : "";
        }

        public static void SetString( string key, string value )
        {
            Keys[ key ] = value;
        }

        public static void Save()
        {
            Directory.CreateDirectory( Application.persistentDataPath );
            File.WriteAllText( Path.Combine( Application.persistentDataPath, fileName ), JsonSerializer.Serialize( Keys ) );
        }
    }
}

// Stand-in for MiniJSON: JsonDecode gives Hashtable, ArrayList, string, double, bool or null (null
// for text that is not JSON), JsonEncode writes them back. System.Text.Json does the parsing and
// the writing.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Json;

public static class MiniJSON
{
    public static object JsonDecode( string json )
    {
        try
        {
            using ( JsonDocument document = JsonDocument.Parse( json ) )
                return Convert( document.RootElement );
        }
        catch ( Exception )
        {
            return null;
        }
    }

    public static string JsonEncode( object json )
    {
        using ( MemoryStream stream = new MemoryStream() )
        {
            using ( Utf8JsonWriter writer = new Utf8JsonWriter( stream ) )
                Write( writer, json );
            return Encoding.UTF8.GetString( stream.ToArray() );
        }
    }

    private static object Convert( JsonElement element )
    {
        switch ( element.ValueKind )
        {
            case JsonValueKind.Object:
                Hashtable table = new Hashtable();
                foreach ( JsonProperty property in element.EnumerateObject() )
                    table[ property.Name ] = Convert( property.Value );
                return table;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach ( JsonElement item in element.EnumerateArray() )
                    list.Add( Convert( item ) );
                return list;
            case JsonValueKind.String:
                return element.GetString();
            case JsonValueKind.Number:
                return element.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }

    private static void Write( Utf8JsonWriter writer, object value )
    {
        if ( value == null )
            writer.WriteNullValue();
        else if ( value is string s )
            writer.WriteStringValue( s );
        else if ( value is bool b )
            writer.WriteBooleanValue( b );
        else if ( value is IDictionary dictionary )
        {
            writer.WriteStartObject();
            foreach ( DictionaryEntry entry in dictionary )
            {
                writer.WritePropertyName( entry.Key.ToString() );
                Write( writer, entry.Value );
            }
            writer.WriteEndObject();
        }
        else if ( value is IList list )
        {
            writer.WriteStartArray();
            foreach ( object item in list )
                Write( writer, item );
            writer.WriteEndArray();
        }
        else if ( value is float f )
            writer.WriteNumberValue( f );
        else if ( value is IConvertible && !( value is char ) && !( value is Enum ) )
            writer.WriteNumberValue( System.Convert.ToDouble( value ) );
        else
            writer.WriteStringValue( value.ToString() );
    }
}

// Stand-in for Unity Ads (UnityEngine.Advertisements): always ready; Show writes the zone to the
// log and answers Finished, as if the player watched the ad to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action< ShowResult > resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady()
        {
            return true;
        }

        public static bool IsReady( string zoneId )
        {
            return true;
        }

        public static void Show( string zoneId )
        {
            Show( zoneId, null );
        }

        public static void Show( string zoneId, ShowOptions options )
        {
            Debug.Log( "Advertisement.Show: " + zoneId );
            if ( options != null && options.resultCallback != null )
                options.resultCallback( ShowResult.Finished );
        }
    }
}

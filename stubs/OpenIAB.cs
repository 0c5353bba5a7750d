// Stand-in for OpenIAB (OnePF), the in-app billing plug-in. There is no store here: init answers
// billing supported, and every purchase answers failed, unpaid. Only a test's own call to
// SetPaidForTests switches it to paid; the start never does.
using System;
using System.Collections.Generic;

namespace OnePF
{
    public enum SearchStrategy
    {
        INSTALLER,
        BEST_FIT,
        INSTALLER_THEN_BEST_FIT
    }

    public class Options
    {
        public Dictionary< string, string > storeKeys = new Dictionary< string, string >();
        public SearchStrategy storeSearchStrategy;
    }

    public class Purchase
    {
        public string Sku { get; internal set; }
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public static class OpenIABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action< string > billingNotSupportedEvent;
        public static event Action< Purchase > purchaseSucceededEvent;
        public static event Action< int, string > purchaseFailedEvent;
        public static event Action< Purchase > consumePurchaseSucceededEvent;
        public static event Action< string > consumePurchaseFailedEvent;

        internal static void BillingSupported()
        {
            Raise( billingSupportedEvent );
        }

        internal static void PurchaseSucceeded( Purchase purchase )
        {
            Raise( purchaseSucceededEvent, purchase );
        }

        internal static void PurchaseFailed( int errorCode, string error )
        {
            Raise( purchaseFailedEvent, errorCode, error );
        }

        // Handlers of scripts destroyed with an earlier scene are passed over.
        private static void Raise( Delegate handlers, params object[] args )
        {
            if ( handlers == null )
                return;
            foreach ( Delegate handler in handlers.GetInvocationList() )
            {
                UnityEngine.Object target = handler.Target as UnityEngine.Object;
                if ( !ReferenceEquals( target, null ) && target == null )
                    continue;
                // DynamicInvoke hands a handler's exception on wrapped in
                // TargetInvocationException, and the handlers after it do not run.
                handler.DynamicInvoke( args );
            }
        }
    }

    public static class OpenIAB
    {
        public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;
        private static bool _paid;

        public static void SetPaidForTests( bool paid )
        {
            _paid = paid;
        }

        // There is no store whose SKUs to map.
        public static void mapSku( string sku, string storeName, string storeSku )
        {
        }

        public static void init( Options options )
        {
            // The options are ignored, and the event is raised inside this call, so a handler
            // added after init never gets it; in OpenIAB the answer comes later, from the store.
            OpenIABEventManager.BillingSupported();
        }

        public static void purchaseProduct( string sku, string developerPayload )
        {
            UnityEngine.Debug.Log( "OpenIAB.purchaseProduct: " + sku );
            if ( _paid )
                OpenIABEventManager.PurchaseSucceeded( new Purchase { Sku = sku } );
            else
                OpenIABEventManager.PurchaseFailed( BILLING_RESPONSE_RESULT_USER_CANCELED, "no store: not paid" );
        }
    }
}

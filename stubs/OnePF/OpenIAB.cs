// Stand-in for the OpenIAB billing library and its store: billing is supported, but no SKU is
// owned, so a purchase fails and a restore finds nothing. Only a test's own call (SetOwned) can
// mark a SKU owned, and only a test can take the store off the line (answering = false), after
// which it never answers.
using System;
using System.Collections.Generic;

namespace OnePF
{
	public enum OptionsVerifyMode { VERIFY_ONLY_KNOWN }

	public class Options
	{
		public bool checkInventory;
		public OptionsVerifyMode verifyMode;
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
	}

	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
		public const string STORE_AMAZON = "com.amazon.apps";
	}

	public static class OpenIAB_iOS
	{
		public const string STORE = "appstore";
	}

	public class SkuDetails
	{
		public string Price;
	}

	public class Purchase
	{
		public string Sku;
	}

	public class Inventory
	{
		readonly Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();

		internal Inventory( IEnumerable<string> owned )
		{
			foreach( string sku in owned )
				purchases[sku] = new Purchase { Sku = sku };
		}

		// The stand-in store has no price list.
		public SkuDetails GetSkuDetails( string sku ) { return null; }

		public Purchase GetPurchase( string sku )
		{
			Purchase p;
			return purchases.TryGetValue( sku, out p ) ? p : null;
		}
	}

	public static class OpenIABEventManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action<Purchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;
		public static event Action<string> transactionRestoredEvent;
		public static event Action<string> restoreFailedEvent;

		internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
		internal static void InventorySucceeded( Inventory inventory ) { queryInventorySucceededEvent?.Invoke( inventory ); }
		internal static void PurchaseSucceeded( Purchase purchase ) { purchaseSucceededEvent?.Invoke( purchase ); }
		internal static void PurchaseFailed( int code, string message ) { purchaseFailedEvent?.Invoke( code, message ); }
		internal static void TransactionRestored( string sku ) { transactionRestoredEvent?.Invoke( sku ); }
		internal static void RestoreFailed( string message ) { restoreFailedEvent?.Invoke( message ); }
	}

	public static class OpenIAB
	{
		static readonly HashSet<string> owned = new HashSet<string>();

		public static bool answering = true;

		public static void SetOwned( string sku ) { owned.Add( sku ); }

		// The stand-in store knows each SKU by the game's own name.
		public static void mapSku( string sku, string storeName, string storeSku )
		{
		}

		/// <summary>
		/// The options are ignored here, while OpenIAB uses their store keys and verify mode to
		/// pick stores and check purchases.
		/// </summary>
		public static void init( Options options )
		{
			Console.WriteLine( "[store] connect" );
			if( answering )
				OpenIABEventManager.BillingSupported();
		}

		public static void queryInventory( string[] skuList )
		{
			if( answering )
				OpenIABEventManager.InventorySucceeded( new Inventory( owned ) );
		}

		/// <summary>
		/// The result events are raised before this call returns, whereas the library raises them
		/// later from the store's reply; the developer payload is ignored.
		/// </summary>
		public static void purchaseProduct( string sku, string developerPayload )
		{
			Console.WriteLine( "[store] buy " + sku );
			if( !answering )
				return;
			if( owned.Contains( sku ) )
				OpenIABEventManager.PurchaseSucceeded( new Purchase { Sku = sku } );
			else
				OpenIABEventManager.PurchaseFailed( 1, "not paid" );
		}

		public static void restoreTransactions()
		{
			Console.WriteLine( "[store] restore" );
			if( !answering )
				return;
			if( owned.Count == 0 )
				OpenIABEventManager.RestoreFailed( "nothing to restore" );
			foreach( string sku in owned )
				OpenIABEventManager.TransactionRestored( sku );
		}

		/// <summary>
		/// An empty body here; in OpenIAB this releases the billing service.
		/// </summary>
		public static void unbindService()
		{
		}
	}
}

using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// Unity IAP listener for five consumable gem packs. Each pack has a local ID, a Google Play
/// product ID and a gem amount.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
		
		// ***** Kupovina, prikazi, pm, sd, ld
		private static string kProductIDConsumable_1     = "art_1";
		/// <summary>
		/// Gems credited for each purchase of this pack. The purchase popup shows the same number.
		/// </summary>
		private static int kProduct_1_boughtAmount = 40; 
		private static string kProductNameGooglePlayConsumable_1 = "storyd_003_id_1";

		private static string kProductIDConsumable_2     = "art_2";
		private static int kProduct_2_boughtAmount = 300; 
		private static string kProductNameGooglePlayConsumable_2 = "storyd_003_id_2";

		private static string kProductIDConsumable_3     = "art_3";
		private static int kProduct_3_boughtAmount = 700; 
		private static string kProductNameGooglePlayConsumable_3 = "storyd_003_id_3";

		private static string kProductIDConsumable_4     = "art_4";
		private static int kProduct_4_boughtAmount = 2300;
		private static string kProductNameGooglePlayConsumable_4 = "storyd_003_id_4";

		private static string kProductIDConsumable_5     = "art_5";
		private static int kProduct_5_boughtAmount = 4700;	
		private static string kProductNameGooglePlayConsumable_5 = "storyd_003_id_5";


		/// <summary>
		/// Written only by OsveziCene, so these stay empty until the store has initialized and
		/// OsveziCene has run.
		/// </summary>
		public static string kProductIDConsumable_localPrice_1 = string.Empty;
		public static string kProductIDConsumable_localPrice_2 = string.Empty;
		public static string kProductIDConsumable_localPrice_3 = string.Empty;
		public static string kProductIDConsumable_localPrice_4 = string.Empty;
		public static string kProductIDConsumable_localPrice_5 = string.Empty;
	
		/// <summary>
		/// Only the first instance is kept here. Later instances still start initialization in
		/// Awake if the controller is still null.
		/// </summary>
		public static  Purchaser Instance;


		// Unity IAP objects 
		private static IStoreController m_StoreController;          // The Unity Purchasing system.
		private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
		private static System.Action<bool> ch; 



	public void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}

		// If we haven't set up the Unity Purchasing reference
		if (m_StoreController == null)
		{
			// Begin to configure our connection to Purchasing
			InitializePurchasing();
		}
	}

	/// <summary>
	/// Returns at once if already initialized. Otherwise every call starts a new initialization,
	/// which completes in OnInitialized or OnInitializeFailed.
	/// </summary>
	public void InitializePurchasing() 
	{
		// If we have already connected to Purchasing ...
		if (IsInitialized())
		{
			// ... we are done here.
			return;
		}

		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

             // The first argument is the ID used in code and matched in ProcessPurchase. The IDs
             // entry maps it to the Google Play product ID.
             builder.AddProduct(kProductIDConsumable_1, ProductType.Consumable, new IDs() {
			{kProductNameGooglePlayConsumable_1 , GooglePlay.Name },
		});
		builder.AddProduct(kProductIDConsumable_2, ProductType.Consumable, new IDs() {
			{kProductNameGooglePlayConsumable_2 , GooglePlay.Name },
		});
		builder.AddProduct(kProductIDConsumable_3, ProductType.Consumable, new IDs() {
			{kProductNameGooglePlayConsumable_3 , GooglePlay.Name },
		});
		builder.AddProduct(kProductIDConsumable_4, ProductType.Consumable, new IDs() {
			{kProductNameGooglePlayConsumable_4 , GooglePlay.Name },
		});
		builder.AddProduct(kProductIDConsumable_5, ProductType.Consumable, new IDs() {
			{kProductNameGooglePlayConsumable_5 , GooglePlay.Name },
		});

		// Asynchronous. IsInitialized stays false until OnInitialized stores both references.
		UnityPurchasing.Initialize (this, builder);

	}

		/// <summary>
		/// Copies each pack's localized price string for display. Called before initialization, it
		/// changes nothing.
		/// </summary>
		public static void OsveziCene()
		{
		if (!IsInitialized())
		{
			return;
		}
		kProductIDConsumable_localPrice_1 = m_StoreController.products.WithID (kProductIDConsumable_1).metadata.localizedPriceString;
		kProductIDConsumable_localPrice_2 = m_StoreController.products.WithID (kProductIDConsumable_2).metadata.localizedPriceString;
		kProductIDConsumable_localPrice_3 = m_StoreController.products.WithID (kProductIDConsumable_3).metadata.localizedPriceString;
		kProductIDConsumable_localPrice_4 = m_StoreController.products.WithID (kProductIDConsumable_4).metadata.localizedPriceString;
		kProductIDConsumable_localPrice_5 = m_StoreController.products.WithID (kProductIDConsumable_5).metadata.localizedPriceString;
		}

	static bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	// Consumable
	public static void BuyConsumable_1()
	{
		BuyProductID (kProductIDConsumable_1);
	}
	public static void BuyConsumable_2()
	{
		BuyProductID (kProductIDConsumable_2);
	}
	public static void BuyConsumable_3()
	{
		BuyProductID (kProductIDConsumable_3);
	}
	public static void BuyConsumable_4()
	{
		BuyProductID (kProductIDConsumable_4);
	}
	public static void BuyConsumable_5()
	{
		BuyProductID (kProductIDConsumable_5);
	}

	/// <summary>
	/// The outcome arrives later, in ProcessPurchase or OnPurchaseFailed. Failures here are only
	/// logged, and the caller gets no signal.
	/// </summary>
	private static void BuyProductID(string productId)
	{
		// If Purchasing has been initialized ...
		try
		{
			if (IsInitialized())
			{
				// ... look up the Product reference with the general product identifier and the Purchasing 
				// system's products collection.
				Product product = m_StoreController.products.WithID(productId);

				// If the look up found a product for this device's store and that product is ready to be sold ... 
				if (product != null && product.availableToPurchase)
				{
					Debug.Log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id));
					// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
					// asynchronously.
					m_StoreController.InitiatePurchase(product);
				}
				// Otherwise ...
				else
				{
					// ... report the product look-up failure situation  
					Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			}
			// Otherwise ...
			else
			{
				// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
				// retrying initiailization.
				Debug.Log ("BuyProductID FAIL. Not initialized.");
			}
		}
		catch(Exception ex)
		{
			Debug.Log ("BuyProductID: FAIL. Exception during purchase. " + ex);
		}
	}


	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	// Apple currently requires explicit purchase restoration for IAP.
	public void RestorePurchases()
	{
		// If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			Debug.Log ("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			// ... begin restoring purchases
			Debug.Log ("RestorePurchases started ...");

			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions ((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
				Debug.Log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		// Otherwise ...
		else
		{
			// We are not running on an Apple device. No work is necessary to restore purchases.
			Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}


	//  
	// --- IStoreListener
	//
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.

		Debug.Log ("OnInitialized: PASS");
			
		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;

	}


	/// <summary>
	/// Only logs. Both references stay null, so purchases and price lookups do nothing until an
	/// initialization succeeds.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log ("OnInitializeFailed InitializationFailureReason:" + error);
	}


	/// <summary>
	/// Compares IDs ordinally, so case matters. A known pack adds its gems, shows a popup and sends
	/// an event. An unknown ID adds nothing, but the save and Complete still happen.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{


		if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable_1, StringComparison.Ordinal))
		{		
			Debug.Log("PrimljenaProdaja1.............. adding : "+kProduct_1_boughtAmount+"diamonds");
			// For example, buying art_2 with 100 gems already owned leaves 400.
			CoinAndLevelManager.totalGems += kProduct_1_boughtAmount;
			// The localized price string is shown with "$" appended after it.
			PopUpManagerScript.Instance.ShowNotificationPopup ("Purchase complete: \n" + kProduct_1_boughtAmount + " gems \n for " + kProductIDConsumable_localPrice_1 + "$", false);
			AdManager.FlurryStackedEvent ("DiamondIAP", "Diamonds1");

		}
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable_2, StringComparison.Ordinal))
		{		
			Debug.Log("PrimljenaProdaja2.............. adding : "+kProduct_2_boughtAmount+"diamonds");
			CoinAndLevelManager.totalGems += kProduct_2_boughtAmount;
			PopUpManagerScript.Instance.ShowNotificationPopup ("Purchase complete: \n" + kProduct_2_boughtAmount + " gems \n for " + kProductIDConsumable_localPrice_2 + "$", false);
			AdManager.FlurryStackedEvent ("DiamondIAP", "Diamonds2");
		}

		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable_3, StringComparison.Ordinal))
		{		
			Debug.Log("PrimljenaProdaja3.............. adding : "+kProduct_3_boughtAmount+"diamonds");
			CoinAndLevelManager.totalGems += kProduct_3_boughtAmount;
			PopUpManagerScript.Instance.ShowNotificationPopup ("Purchase complete: \n" + kProduct_3_boughtAmount + " gems \n for " + kProductIDConsumable_localPrice_3 + "$", false);
			AdManager.FlurryStackedEvent ("DiamondIAP", "Diamonds3");
		}

		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable_4, StringComparison.Ordinal))
		{		
			Debug.Log("PrimljenaProdaja4.............. adding : "+kProduct_4_boughtAmount+"diamonds");
			CoinAndLevelManager.totalGems += kProduct_4_boughtAmount;
			PopUpManagerScript.Instance.ShowNotificationPopup ("Purchase complete: \n" + kProduct_4_boughtAmount + " gems \n for " + kProductIDConsumable_localPrice_4 + "$", false);
			AdManager.FlurryStackedEvent ("DiamondIAP", "Diamonds4");
		}

		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable_5, StringComparison.Ordinal))
		{		
			Debug.Log("PrimljenaProdaja5.............. adding : "+kProduct_5_boughtAmount+"diamonds");
			CoinAndLevelManager.totalGems += kProduct_5_boughtAmount;
			PopUpManagerScript.Instance.ShowNotificationPopup ("Purchase complete: \n" + kProduct_5_boughtAmount + " gems \n for " + kProductIDConsumable_localPrice_5 + "$", false);
			AdManager.FlurryStackedEvent ("DiamondIAP", "Diamonds5");
		}
		else
		{
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));


		}

		// Saving happens before Complete is returned. Complete tells Unity IAP the consumable has
		// been delivered, so it will not be sent again.
		CoinAndLevelManager.SaveCoinsAndGems ();

		// Return a flag indicating whether this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
		// saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
			
	}


	/// <summary>
	/// Only logs the store-specific ID. No state is changed.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}

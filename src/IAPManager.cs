/*
 * Wraps Google Play in-app billing behind static calls and a fixed catalog of thirteen products.
 * Initialize creates a persistent "iap" object, subscribes static handlers to GoogleIABManager
 * events and starts billing setup. Once billing is supported, the inventory is queried, the
 * returned product details fill the items array and canPurchase becomes true. IAPItem.Purchase
 * stores the caller's callbacks in shared static slots and starts a purchase. Consumable purchases
 * are consumed before success is reported, while unlock products report success at once, and
 * purchases already owned at query time are replayed through the same success path.
 */
using UnityEngine;
using System.Collections.Generic;


public class IAPManager : MonoBehaviour
{
	/// <summary>
	/// The first eight identifiers, ITEM_01 to ITEM_08, are the consumable products; ITEM_COUNT
	/// sizes the items array and has to match the thirteen identifiers below.
	/// </summary>
	public const int CONSUMABLE_COUNT = 8;
	public const int ITEM_COUNT = 13;

    /// <summary>
    /// Any identifier containing "unlock" is treated as non-consumable by Purchase and
    /// OnPurchaseSuccessful, so consumable identifiers must not contain that text.
    /// </summary>
    public const string ITEM_01 = "sz2google.5airstrikes";
    public const string ITEM_02 = "sz2google.10airstrikes";
    public const string ITEM_03 = "sz2google.50airstrikes2";
    public const string ITEM_04 = "sz2google.100airstrikes";
    public const string ITEM_05 = "sz2google.5refills";
    public const string ITEM_06 = "sz2google.50refills";
    public const string ITEM_07 = "sz2google.100refills";
    public const string ITEM_08 = "sz2google.1000refills";
    public const string ITEM_09 = "sz2google.unlockcity";
    public const string ITEM_10 = "sz2google.unlockforest";
    public const string ITEM_11 = "sz2google.unlocksnow";
    public const string ITEM_12 = "sz2google.unlockwildwest";
    public const string ITEM_13 = "sz2google.unlockcircus";

	/// <summary>
	/// Developer payload sent with each purchase, chosen by whether the product identifier contains
	/// "unlock".
	/// </summary>
	private const string CONSUMABLE_PAYLOAD = "consume";
	private const string NON_CONSUMABLE_PAYLOAD = "nonconsume";
	
	/// <summary>
	/// Amounts handed to IAPItem by CreateItem, in the same order as ITEM_01 to ITEM_08.
	/// </summary>
	public const int ITEM_AMOUNT_01 = 5; // airstrikes
	public const int ITEM_AMOUNT_02 = 10; // airstrikes
	public const int ITEM_AMOUNT_03 = 50; // airstrikes
	public const int ITEM_AMOUNT_04 = 100; // airstrikes
	public const int ITEM_AMOUNT_05 = 5; // level refills
	public const int ITEM_AMOUNT_06 = 50; // level refills
	public const int ITEM_AMOUNT_07 = 100; // level refills
	public const int ITEM_AMOUNT_08 = 1000; // level refills
	
	/// <summary>
	/// Amount given to the five unlock products, which carry no count.
	/// </summary>
	public const int ITEM_AMOUNT_UNLOCK = -1;
	
	/// <summary>
	/// The six parts are joined in numeric order, not declaration order, and the joined text is
	/// hashed and checked against _keyHash before billing starts.
	/// </summary>
	private const string _keyPart3 = "BILLING_KEY_PART_3";	
	private const string _keyPart5 = "BILLING_KEY_PART_5";
	private const string _keyPart6 = "BILLING_KEY_PART_6";
	private const string _keyPart1 = "BILLING_KEY_PART_1";
	private const string _keyPart2 = "BILLING_KEY_PART_2";
	private const string _keyPart4 = "BILLING_KEY_PART_4";
	private const string _keyHash = "BILLING_KEY_HASH";
	
#region In-App Purchase Events
	public delegate void OnInitialize(bool success);
	public delegate void OnIAPSuccess(IAPItem item);
	public delegate void OnIAPFail(string error);
	public delegate void OnIAPCancel();
	public delegate void OnIAPRestore(bool success);
	/// <summary>
	/// Single shared callback slots: each Initialize or Purchase call overwrites them, so only the
	/// most recent caller hears about results.
	/// </summary>
	private static OnInitialize _onInitialize;
	private static OnIAPSuccess _onIAPSuccess;
	private static OnIAPFail _onIAPFail;
	private static OnIAPCancel _onIAPCancel;
	private static OnIAPRestore _onIAPRestore;
#endregion
	
	/// <summary>
	/// Null until the first successful inventory query; then it holds ITEM_COUNT slots indexed like
	/// the product constants, and slots for products the store did not return stay null.
	/// </summary>
	private static IAPItem[] _items = null;
	public static IAPItem[] items
	{
		get
		{
			if(_items == null)
				return null;
					
			return _items;
		}
	}

	/// <summary>
	/// One store product, with display text taken from the store and its catalog index and amount
	/// held in GRHiddenInt fields rather than plain ints.
	/// </summary>
	public class IAPItem
	{
		// constructor
		public IAPItem(string itemName, string itemDescription, string itemPrice, int index, int itemAmount)
		{
			_name = itemName;
			_description = itemDescription;
			_price = itemPrice;		
			
			_productIndex = new GRHiddenInt();	
			_productIndex.Value = index;
			
			_amount = new GRHiddenInt();
			_amount.Value = itemAmount;
		}
		
		// identifier
		public string productIdentifier
		{
			get
			{
				// Maps the catalog index back to its identifier, e.g. index 4 gives ITEM_05; any
				// index outside 0 to 12 yields an empty string.
				switch(_productIndex.Value)
				{
				case 0:
					return IAPManager.ITEM_01;
				case 1:
					return IAPManager.ITEM_02;
				case 2:
					return IAPManager.ITEM_03;
				case 3:
					return IAPManager.ITEM_04;
				case 4:
					return IAPManager.ITEM_05;
				case 5:
					return IAPManager.ITEM_06;
				case 6:
					return IAPManager.ITEM_07;
				case 7:
					return IAPManager.ITEM_08;
				case 8:
					return IAPManager.ITEM_09;
				case 9:
					return IAPManager.ITEM_10;
				case 10:
					return IAPManager.ITEM_11;
				case 11:
					return IAPManager.ITEM_12;
				case 12:
					return IAPManager.ITEM_13;
				}
				return string.Empty;
			}
		}
		
		// index
		public int index
		{
			get { return _productIndex.Value; }
		}
		
		// other properties
		public string name { get {	return _name;	} }
		public string description { get { return _description; } }
		public string price { get { return _price; } }
		public int amount { get {	return _amount.Value; } }

		// ivars
		public bool unavailable;
		private string _name;
		private string _description;
		private string _price;
		private GRHiddenInt _productIndex;
		private GRHiddenInt _amount;
		
		// commands
		public void Purchase(OnIAPSuccess successCallback, OnIAPFail failCallback, OnIAPCancel cancelCallback, int amount = 1)
		{
			// Purchase silently does nothing until an inventory query has succeeded and created
			// the items, and no callback fires in that case.
			if(!IAPManager.canPurchase)
				return;
			
			// These replace whatever callbacks were stored before, including the restore callback
			// given to Initialize.
			IAPManager._onIAPSuccess = successCallback;
			IAPManager._onIAPFail = failCallback;
			IAPManager._onIAPCancel = cancelCallback;

            // Unlock products get the non-consumable payload, all others the consumable one.
            GoogleIAB.purchaseProduct(productIdentifier, productIdentifier.Contains("unlock") ? NON_CONSUMABLE_PAYLOAD : CONSUMABLE_PAYLOAD);
		}
	}
	
	private static bool _canPurchase = false;
	/// <summary>
	/// True only after a successful inventory query has both set the flag and created the items
	/// array.
	/// </summary>
	public static bool canPurchase { get { return _canPurchase && _items != null; } }
	
	
	// actual interface
	private static bool _initialized = false;
	public static void Initialize(OnInitialize callback, OnIAPSuccess restoreCallback)
	{
		// A repeat call creates no second object and subscribes nothing again; it either reports
		// success at once or retries billing setup with the new callback.
		if(_initialized)
		{
			if(canPurchase)
			{
				if(callback != null)
					callback(canPurchase);
			} 
			else
			{
				_onInitialize = callback;
				
				RequestProductData();
			}
			return;
		}
		_initialized = true;
		
		_onInitialize = callback;
		
		// The component exists so its OnDestroy can unsubscribe the handlers; DontDestroyOnLoad
		// keeps it, and so the subscriptions, alive across scene loads.
		GameObject go = new GameObject("iap");
		go.AddComponent<IAPManager>();
		
		DontDestroyOnLoad(go);

        // listen for events
        GoogleIABManager.billingSupportedEvent += OnBillingSupported;
        GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupported;
        GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySuccessful;
        GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
        GoogleIABManager.purchaseSucceededEvent += OnPurchaseSuccessful;
        GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
        GoogleIABManager.consumePurchaseSucceededEvent += OnConsumeSuccessful;
        GoogleIABManager.consumePurchaseFailedEvent += OnConsumeFailed;
		
		// The success slot starts as the restore callback, so owned purchases replayed after the
		// inventory query go to it until a Purchase call replaces it.
		_onIAPSuccess = restoreCallback;
		
		RequestProductData();
        
	}
	
	private static void RequestProductData()
	{
	    // Billing is only initialized when the hash matches; on a mismatch nothing happens and no
	    // initialize callback ever fires.
	    if(GRHash.GetHash(_keyPart1 + _keyPart2 + _keyPart3 + _keyPart4 + _keyPart5 + _keyPart6) == _keyHash)
        {
            // begin
            GoogleIAB.init(_keyPart1 + _keyPart2 + _keyPart3 + _keyPart4 + _keyPart5 + _keyPart6);
        }
	}

	void OnDestroy()
	{
        // remove listeners
        GoogleIABManager.billingSupportedEvent -= OnBillingSupported;
        GoogleIABManager.billingNotSupportedEvent -= OnBillingNotSupported;
        GoogleIABManager.queryInventorySucceededEvent -= OnQueryInventorySuccessful;
        GoogleIABManager.queryInventoryFailedEvent -= OnQueryInventoryFailed;
        GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSuccessful;
        GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailed;
        GoogleIABManager.consumePurchaseSucceededEvent -= OnConsumeSuccessful;
        GoogleIABManager.consumePurchaseFailedEvent -= OnConsumeFailed;
	}
	
    public static void RestoreTransactions(IAPManager.OnIAPSuccess callback, IAPManager.OnIAPRestore restore)
	{
        // Reports a successful restore right away without contacting the store; owned purchases
        // are instead replayed during OnQueryInventorySuccessful.
        if(restore != null)
            restore(true);
	}
	
    // handlers
    private static void OnBillingSupported()
    {
        // Asks for details and ownership of all thirteen catalog identifiers; the answer arrives
        // in OnQueryInventorySuccessful or OnQueryInventoryFailed.
        GoogleIAB.queryInventory(new string[] {IAPManager.ITEM_01, IAPManager.ITEM_02, IAPManager.ITEM_03, IAPManager.ITEM_04, IAPManager.ITEM_05, IAPManager.ITEM_06, IAPManager.ITEM_07, IAPManager.ITEM_08, IAPManager.ITEM_09, IAPManager.ITEM_10, IAPManager.ITEM_11, IAPManager.ITEM_12, IAPManager.ITEM_13});
    }

    private static void OnBillingNotSupported(string error)
    {
        if (_onInitialize != null)
			_onInitialize(false);
    }

    private static void OnQueryInventorySuccessful(List<GooglePurchase> purchases, List<GoogleSkuInfo> productList)
    {		
		// Items are built and the flag set before the callback runs, so the callback can already
		// read items and call Purchase.
		SetupItems(productList);		
		_canPurchase = true;
		
		// items are ready
		if (_onInitialize != null)
			_onInitialize(true);
		
		// now let's check for restorations
		for(var i=0;i<purchases.Count;i++)
		{
			// Each owned purchase takes the normal success path: unlocks are reported to the
			// success callback, and consumables still owned are consumed now and reported once
			// that finishes.
			OnPurchaseSuccessful(purchases[i]);
		}
    }

    private static void OnQueryInventoryFailed(string error)
    {
        if (_onInitialize != null)
			_onInitialize(false);
    }

    /// <summary>
    /// Any state other than Purchased is reported through the fail callback with an empty error
    /// string.
    /// </summary>
    private static void OnPurchaseSuccessful(GooglePurchase purchase)
    {
        // purchase was either cancelled or failed w/ an unexpected developerPayload
        if (purchase.purchaseState != GooglePurchase.GooglePurchaseState.Purchased)
        {
        	// might be a cancel due to unexpected payload!
        	OnPurchaseFailed(string.Empty);
        	return;
        }
        
        // product needs to be consumed on Android so you can buy it again
        // we don't consume non-consumable products
        if (purchase.productId.Contains("unlock"))
		{
            // The item passed to the callback is looked up by identifier and is null if the store
            // did not return that product in the inventory query.
            if (_onIAPSuccess != null)
                _onIAPSuccess(GetItemByIdentifier(purchase.productId));
		}
		else
            GoogleIAB.consumeProduct(purchase.productId);
    }

    private static void OnPurchaseFailed(string error)
    {
        if (_onIAPFail != null)
			_onIAPFail(error);
    }

    /// <summary>
    /// This is the only success report for consumables, sent after the store confirms consumption.
    /// </summary>
    private static void OnConsumeSuccessful(GooglePurchase purchase)
    {
        // don't bother calling success() if we are non-consumable because we already called on purchase
        if (_onIAPSuccess != null)
			_onIAPSuccess(GetItemByIdentifier(purchase.productId));
    }


    // private
    private static void SetupItems(List<GoogleSkuInfo> productList)
    {		
		// A fresh array replaces any old one on each query, so items from an earlier query are
		// dropped.
		_items = new IAPItem[ITEM_COUNT];
		
    	for(var i=0;i<productList.Count;i++)
    	{
    		GoogleSkuInfo product = productList[i];
    		CreateItem(product.productId, product.title, product.description, product.price);
    	}
    }

    private static void OnConsumeFailed(string error)
    {
        if (_onIAPFail != null)
			_onIAPFail(error);
    }
    
    /// <summary>
    /// Reverse of IAPItem.productIdentifier, e.g. ITEM_03 returns slot 2; unknown identifiers give
    /// null, as does a slot SetupItems left empty.
    /// </summary>
    private static IAPItem GetItemByIdentifier(string identifier)
	{
		switch(identifier)
		{
		case ITEM_01:
			return _items[0];
		case ITEM_02:
			return _items[1];
		case ITEM_03:
			return _items[2];
		case ITEM_04:
			return _items[3];
		case ITEM_05:
			return _items[4];
		case ITEM_06:
			return _items[5];
		case ITEM_07:
			return _items[6];
		case ITEM_08:
			return _items[7];
		case ITEM_09:
			return _items[8];
		case ITEM_10:
			return _items[9];
		case ITEM_11:
			return _items[10];
		case ITEM_12:
			return _items[11];
		case ITEM_13:
			return _items[12];
		default:
			return null;
		}
	}

	/// <summary>
	/// Puts the product in the slot matching its identifier, with its amount; a product the catalog
	/// doesn't know is only logged and skipped.
	/// </summary>
	private static void CreateItem(string identifier, string name, string description, string price)
	{
		switch(identifier)
		{
		case ITEM_01:
			_items[0] = new IAPItem(name, description, price, 0, ITEM_AMOUNT_01);
			break;
		case ITEM_02:
			_items[1] = new IAPItem(name, description, price, 1, ITEM_AMOUNT_02);
			break;
		case ITEM_03:
			_items[2] = new IAPItem(name, description, price, 2, ITEM_AMOUNT_03);
			break;
		case ITEM_04:
			_items[3] = new IAPItem(name, description, price, 3, ITEM_AMOUNT_04);
			break;
		case ITEM_05:
			_items[4] = new IAPItem(name, description, price, 4, ITEM_AMOUNT_05);
			break;
		case ITEM_06:
			_items[5] = new IAPItem(name, description, price, 5, ITEM_AMOUNT_06);
			break;
		case ITEM_07:
			_items[6] = new IAPItem(name, description, price, 6, ITEM_AMOUNT_07);
			break;
		case ITEM_08:
			_items[7] = new IAPItem(name, description, price, 7, ITEM_AMOUNT_08);
			break;
		case ITEM_09:
			_items[8] = new IAPItem(name, description, price, 8, ITEM_AMOUNT_UNLOCK);
			break;
		case ITEM_10:
			_items[9] = new IAPItem(name, description, price, 9, ITEM_AMOUNT_UNLOCK);
			break;
		case ITEM_11:
			_items[10] = new IAPItem(name, description, price, 10, ITEM_AMOUNT_UNLOCK);
			break;
		case ITEM_12:
			_items[11] = new IAPItem(name, description, price, 11, ITEM_AMOUNT_UNLOCK);
			break;
		case ITEM_13:
			_items[12] = new IAPItem(name, description, price, 12, ITEM_AMOUNT_UNLOCK);
			break;
		default:
			Debug.Log("Could not create product: " + identifier);
			break;
		}
	}		
}

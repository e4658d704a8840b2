using UnityEngine;

/// <summary>
/// The store, over the main menu (under MainMenu.storeParent) or over the paused level (under
/// InGameMenu). Items are the ones billing answers with (IAPManager.items, behind its key
/// check), and a pack is granted only in the purchase success callback.
/// </summary>
public static class StoreMenu
{
	public static MainMenu mainMenu;
	public static InGameMenu inGameMenu;

	private static GameObject _view;
	private static UILabel _counts;
	private static UILabel _status;
	private static Button[] _rows;

	// A tappable line of the store view: an item, or Back (item -1).
	public class Button : MonoBehaviour
	{
		public int item;

		private void OnClick()
		{
			if ( item < 0 ) Close();
			else Buy( item );
		}
	}

	public static void Initialize( MainMenu menu )
	{
		mainMenu = menu;
		IAPManager.Initialize( OnBillingReady, OnPurchased );
	}

	public static void ShowStore()
	{
		Build();
		_view.SetActive( true );
		_status.text = "";
		Refresh();

		// Asks billing again while it cannot sell; owned items restored go through OnPurchased.
		IAPManager.Initialize( OnBillingReady, OnPurchased );

		if ( mainMenu != null ) mainMenu.ShowStore();
	}

	private static void Close()
	{
		_view.SetActive( false );
		if ( mainMenu != null )
		{
			mainMenu.BackFromStore();
		}
		else if ( inGameMenu != null )
		{
			inGameMenu.HideStore();
			inGameMenu.SetAirstrikeDisplay();
			inGameMenu.SetRefillDisplay();
		}
	}

	private static void Buy( int index )
	{
		IAPManager.IAPItem item = IAPManager.items[ index ];
		if ( Owned( item ) ) return;

		_status.text = "buying " + item.name;
		item.Purchase( OnPurchased, OnFailed, OnCancelled );
	}

	private static void OnBillingReady( bool success )
	{
		if ( _view != null ) Refresh();
	}

	private static void OnPurchased( IAPManager.IAPItem item )
	{
		if ( item == null ) return;

		// Items 0-3 are airstrike packs, 4-7 refill packs, the rest theme unlocks.
		if ( item.index < 4 ) ProgressKeeper.AddAirstrikes( item.amount );
		else if ( item.index < IAPManager.CONSUMABLE_COUNT ) ProgressKeeper.AddRefills( item.amount );
		else ProgressKeeper.UnlockTheme( ThemeOf( item ) );

		if ( _view == null ) return;
		_status.text = "bought " + item.name;
		Refresh();
	}

	private static void OnFailed( string error )
	{
		if ( _view != null ) _status.text = "purchase failed";
	}

	private static void OnCancelled()
	{
		if ( _view != null ) _status.text = "purchase cancelled";
	}

	// Unlock items 8-12 open themes 2 (city) to 6 (circus).
	private static int ThemeOf( IAPManager.IAPItem item )
	{
		return item.index - IAPManager.CONSUMABLE_COUNT + 2;
	}

	// A theme unlock already bought (or opened by stars).
	private static bool Owned( IAPManager.IAPItem item )
	{
		return item.index >= IAPManager.CONSUMABLE_COUNT && ProgressKeeper.themeStats[ ThemeOf( item ) ].unlocked;
	}

	// Counts and one row per item billing has listed.
	private static void Refresh()
	{
		string counts = "airstrikes: " + ProgressKeeper.airstrikes + "   refills: " + ProgressKeeper.refills;
		_counts.text = IAPManager.canPurchase ? counts : counts + "   (store unavailable)";

		IAPManager.IAPItem[] items = IAPManager.items;
		for ( int i = 0; items != null && i < items.Length; i++ )
		{
			if ( items[ i ] == null || items[ i ].unavailable ) continue;
			if ( _rows[ i ] == null ) _rows[ i ] = Row( items[ i ].productIdentifier, i, 200f - i * 34f );

			Label( _rows[ i ].gameObject ).text = items[ i ].name + "  " + ( Owned( items[ i ] ) ? "owned" : items[ i ].price );
		}

		if ( mainMenu != null ) mainMenu.SetAirstrikeDisplays();
	}

	// The view is made once per scene, in front of the menu it covers.
	private static void Build()
	{
		if ( _view != null ) return;

		Transform parent = mainMenu != null ? mainMenu.storeParent : ( inGameMenu != null ? inGameMenu.transform : null );
		_view = new GameObject( "Store" );
		Place( _view.transform, parent, new Vector3( 0f, 0f, -10f ) );
		_rows = new Button[ IAPManager.ITEM_COUNT ];

		_counts = Label( Child( "StoreCounts", 270f ) );
		_status = Label( Child( "StoreStatus", 240f ) );
		Label( Row( "StoreBack", -1, -250f ).gameObject ).text = "back";
	}

	private static Button Row( string name, int item, float y )
	{
		GameObject g = Child( name, y );
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.size = new Vector3( 560f, 30f, 1f );

		// The level's buttons take the pointer through ButtonMessages; the menu's through UICamera.
		if ( mainMenu == null ) g.AddComponent<ButtonMessages>();

		Button b = g.AddComponent<Button>();
		b.item = item;
		return b;
	}

	private static GameObject Child( string name, float y )
	{
		GameObject g = new GameObject( name );
		Place( g.transform, _view.transform, new Vector3( 0f, y, 0f ) );
		return g;
	}

	private static void Place( Transform t, Transform parent, Vector3 localPosition )
	{
		t.parent = parent;
		t.localPosition = localPosition;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		if ( parent != null ) t.gameObject.layer = parent.gameObject.layer;
	}

	private static UILabel Label( GameObject g )
	{
		UILabel l = g.GetComponent<UILabel>();
		return l != null ? l : g.AddComponent<UILabel>();
	}
}

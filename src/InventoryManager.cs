/*
 * Runs the room-decoration shop. At startup it restores each room's saved furniture sprites and
 * its "new item" badge counters from PlayerPrefs. It then lets the player open a per-room menu,
 * pick a category, browse that category's sprites on the live scene renderers, buy items with
 * coins or gems, and equip them. Each Manage method loads one category into shared browsing state:
 * the sprite arrays, level table, target renderers, the current index and the saved index.
 * PreviousItem, NextItem, ShowBuyDialog, BuyAndUnlockItem, UseItem and RestoreLastUsedAdaptPanel
 * all act on that state, so a Manage call has to come before any of them. The equipped index is
 * stored under each renderer's GameObject name, and a purchase is stored under the renderer name
 * joined to the sprite name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds the scene references wired in the Inspector together with the per-category browse state.
/// The static new-item counters belong to the class rather than to any one component, and
/// SaveNewItemsValues persists them.
/// </summary>
public class InventoryManager : MonoBehaviour {

	/// <summary>
	/// Assigned in Start, so it stays null until this component's Start has run. If the scene holds
	/// more than one InventoryManager, the last one to start is the one kept.
	/// </summary>
	public static InventoryManager Instance;

	/// <summary>
	/// Besides appearing next to prices, these two sprites serve as the currency marker.
	/// ShowBuyDialog tells gems from coins by comparing an item's currency image against gemSprite,
	/// so both must be assigned and must differ.
	/// </summary>
	public Sprite coinSprite;
	public Sprite gemSprite;

	/// <summary>
	/// Each sprite array must list its items in the same order as its JSON list in
	/// JsonParserScript, because a Manage method reads entry i of both for the same item. The saved
	/// PlayerPrefs index points straight into the array. walls and floors are also browsed by the
	/// bedroom wall and floor categories.
	/// </summary>
	[Header("Livingroom Assets")]
    public Sprite[] walls;
	public Sprite[] livingroom_chairs;
	public Sprite[] livingroom_windows;
	public Sprite[] floors;

	public Sprite[] livingroom_carpets;
	public Sprite[] livingroom_tvs;
	public Sprite[] livingroom_wallAssets;


	/// <summary>
	/// kitchen_Fronts is paired index-for-index with kitchen_Walls. One saved wall index selects
	/// both sprites, so the two arrays need the same order and at least the same length.
	/// </summary>
	[Header("Kitchen Assets")]
	public Sprite[] kitchen_Walls;
	public Sprite[] kitchen_Fronts;
    public Sprite[] kitchen_floors;

    public Sprite[] kitchen_fridges;
	public Sprite[] kitchen_wallAssets;
    public Sprite[] kitchen_tables;

    /// <summary>
    /// toalet_wallFronts pairs with toalet_walls, and toalet_bathBacks and toalet_drapes both pair
    /// with toalet_bathFronts. Each group shares one saved index, so their lengths and orders must
    /// match.
    /// </summary>
    [Header("Toalet Assets")]
    public Sprite[] toalet_walls;
    public Sprite[] toalet_wallFronts;
    public Sprite[] toalet_carpets;
    public Sprite[] toalet_doors;
	public Sprite[] toalet_drapes;
    public Sprite[] toalet_bathFronts;
    public Sprite[] toalet_bathBacks;
    public Sprite[] toalet_floorTiles;
	public Sprite[] toalet_bucketFronts;
	public Sprite[] toalet_bucketBacks;

    /// <summary>
    /// bedroom_bedBacks pairs with bedroom_bedFronts, and bedroom_pillows with bedroom_sheets, each
    /// group under one saved index. There are no bedroom wall or floor arrays; those categories
    /// reuse walls and floors.
    /// </summary>
    [Header("Bedroom Assets")]
    public Sprite[] bedroom_lamps;
    public Sprite[] bedroom_wallAssets;
    public Sprite[] bedroom_bedFronts;
    public Sprite[] bedroom_bedBacks;
    public Sprite[] bedroom_sheets;
    public Sprite[] bedroom_pillows;


	//items numbers
	// LIVINGROOM
	public static int livingroomTotalNewITEMS;
	/// <summary>
	/// Counts of unseen new items per category, shown as badges by UpdateNumberDisplays. Start
	/// loads each counter from a PlayerPrefs key spelled exactly like the field, and
	/// SaveNewItemsValues writes it back. Opening the matching Manage method resets it to 0. The
	/// wall and floor counters here also feed the bedroom badges.
	/// </summary>
	public static int newLivingRoomWallsNo = 0;
	public static int newLivingroomChairsNo = 0;
	public static int newLivingroomWindowsNo = 0;
	public static int newLivingroomFloorsNo = 0;
	public static int newLivingroomCarpetsNo = 0;
	public static int newLivingroomTvsNo = 0;
	public static int newLivingroomWallAssetsNo = 0;

    //the Following render farther away in the scene game object


	[Header ("LivingroomRenderers")]
	public SpriteRenderer livingRoom_wall;
    /// <summary>
    /// The GameObject name of every renderer in these groups acts as a PlayerPrefs key. It stores
    /// the equipped index and, joined with a sprite name, marks a purchase. Renaming a renderer in
    /// the scene drops its saved choice and owned items back to defaults, because a missing key
    /// reads as 0.
    /// </summary>
    public SpriteRenderer livingRoom_chair;
	public SpriteRenderer livingRoom_window;
	public SpriteRenderer livingRoom_floor;

    public SpriteRenderer livingRoom_carpet;
	public SpriteRenderer livingRoom_tv;
	public SpriteRenderer livingRoom_wallAsset;

    
	//	KITHCEN
	public static int kitchenTotalNewITEMS;
	/// <summary>
	/// Each counter is read and written under a key string identical to its field name, including
	/// newKicthenFridgesNo. Changing one of those strings separates the counter from values already
	/// saved under the old key.
	/// </summary>
	public static int newKicthenFridgesNo = 0;
	public static int newKitchenWallAssetNo = 0;
	public static int newKitchenTableNo = 0;
	public static int newKitchenWallsNo = 0;
	public static int newKitchenFloorsNo = 0;

	//the Following render farther away in the scene game object
	[Header ("KitchenRenderers")]
	public SpriteRenderer kitchen_wall;
	/// <summary>
	/// kitchen_wallFront has no key of its own. Start and ManageKitchen_Wall set it from the wall's
	/// index, and UseItem writes only under the primary renderer's name.
	/// </summary>
	public SpriteRenderer kitchen_wallFront;
	public SpriteRenderer kitchen_fridge;
	public SpriteRenderer kitchen_wallAsset;
	public SpriteRenderer kitchen_table;
	public SpriteRenderer kitchen_floor;

	//TOALET
	public static int toaletTotalNewITEMS;
	/// <summary>
	/// Unlike the other counters, newToaletWindowNo is not reset by any Manage method in this
	/// class. It is only loaded, saved, summed and displayed.
	/// </summary>
	public static int newToaletDoorNo = 0;
	public static int newToaletWindowNo = 0;
	public static int newToaletBathNo = 0;
	public static int newToaletTilesNo = 0;
	public static int newToaletWallsNo = 0;
	public static int newToaletCarpetsNo = 0;

	//the Following render farther away in the scene game object
	[Header ("ToaletRenderers")]
	public SpriteRenderer toalet_wall;
	/// <summary>
	/// toalet_wallFront follows toalet_wall, and toalet_bathBack and toalet_drape follow
	/// toalet_bathFront. Start loads each of them from its primary's key.
	/// </summary>
	public SpriteRenderer toalet_wallFront;
	public SpriteRenderer toalet_door;
	public SpriteRenderer toalet_drape;
	public SpriteRenderer toalet_bathFront;
	public SpriteRenderer toalet_bathBack;
	public SpriteRenderer toalet_floorTile;
	public SpriteRenderer toalet_carpet;

    //Bedroom
    public static int bedroomTotalNewITEMS;
    /// <summary>
    /// There are no bedroom wall or floor counters. Those badges and resets use
    /// newLivingRoomWallsNo and newLivingroomFloorsNo, so opening either category in one room
    /// clears the badge in both rooms.
    /// </summary>
    public static int newBedroomLampsNo = 0;
    public static int newBedroomWallAssetsNo = 0;
    public static int newBedroomBedsNo = 0;
    public static int newBedroomSheetsNo = 0;

    //the Following render farther away in the scene game object
    [Header ("BedroomRenderers")]
    public SpriteRenderer bedroom_wall;
    /// <summary>
    /// bedroom_bedBack follows bedroom_bedFront and bedroom_pillow follows bedroom_sheet through
    /// the primary's key. bedroom_wall and bedroom_floor draw their sprites from the living-room
    /// arrays.
    /// </summary>
    public SpriteRenderer bedroom_lamp;
    public SpriteRenderer bedroom_wallAsset;
    public SpriteRenderer bedroom_bedFront;
    public SpriteRenderer bedroom_bedBack;
    public SpriteRenderer bedroom_sheet;
    public SpriteRenderer bedroom_pillow;
    public SpriteRenderer bedroom_floor;



    /// <summary>
    /// adaptLookMenu is the shop root. The four room panels are toggled so that only the one
    /// matching the active room holder is on, and that panel is hidden while a category's price
    /// view is open.
    /// </summary>
    public GameObject adaptLookMenu;
	public GameObject adaptLivngroomLookMenu;
	public GameObject adaptKitchenLookMenu;
	public GameObject adaptToaletLookMenu;
	public GameObject adaptBedroomLookMenu;

    /// <summary>
    /// Slot i of itemDisplays, itemNames, itemPrices, reqLevelDisplays, currencyDisplays and locks
    /// belongs to item i of the open category, so every array needs as many slots as the largest
    /// category. The price text also serves as data: int.Parse reads it for ownership and purchase
    /// checks, and a value of 0 marks the item as free.
    /// </summary>
    public GameObject priceDisplayHolder;
	public RectTransform itemHolder;
	public GameObject[] itemDisplays;
	public Text[] itemNames;
	public Text[] itemPrices;
	public Text[] reqLevelDisplays;
	public Image[] currencyDisplays;
	public GameObject[] locks;
	/// <summary>
	/// These are single shared labels, not one per item. For the current item at most one of lock,
	/// click-to-use and currently-used is shown; the buyable state shows none of them, only the
	/// price.
	/// </summary>
	public GameObject clickToUse;
	public GameObject currentlyUsed;

	/// <summary>
	/// Each badge object needs a Text component on its first child. UpdateNumberDisplays writes the
	/// count there and hides the badge when the count is 0.
	/// </summary>
	[Header("New Items Number Displays")]
	[Header("Livingroom")]
	public GameObject livingroomNewWallsNoDisplay;
	public GameObject livingroomNewWindowsNoDisplay;
	public GameObject livingroomNewTVSNoDisplay;
	public GameObject livingroomNewChairsNoDisplay;
	public GameObject livingroomNewFloorsNoDisplay;
	public GameObject livingroomNewCarpetsNoDisplay;
	public GameObject livingroomNewWallAssetsNoDisplay;

	[Header("Kitchen")]
	public GameObject kitchenNewWallsNoDisplay;
	public GameObject kitchenNewWallAssetsNoDisplay;
	public GameObject kitchenNewFridgesNoDisplay;
	public GameObject kitchenNewTablesNoDisplay;
	public GameObject kitchenNewFloorsNoDisplay;

	[Header("Toalet")]
	public GameObject toaletNewWallsNoDisplay;
	public GameObject toaletNewWindowsNoDisplay;
	public GameObject toaletNewDoorsNoDisplay;
	public GameObject toaletNewTubNoDisplay;
	public GameObject toaletNewTilesNoDisplay;
	public GameObject toaletNewCarpetNoDisplay;

	[Header("Bedroom")]
	public GameObject bedroomNewWallsNoDisplay;
	public GameObject bedroomNewWallAssetNoDisplay;
	public GameObject bedroomNewSheetsNoDisplay;
	public GameObject bedroomNewLampsNoDisplay;
	public GameObject bedroomNewFloorsNoDisplay;
	public GameObject bedroomNewBedsNoDisplay;

	/// <summary>
	/// The only thing this class does with it is hide it when ShowAdaptLookMenu opens the shop.
	/// </summary>
	public GameObject assetPriceDisplayHolder;



	/// <summary>
	/// Every Manage method sets this to the room panel it hides. RestoreLastUsedAdaptPanel and
	/// UseItem show it again, so those two can only run after some Manage call has set it.
	/// </summary>
	GameObject lastUsedAdaptPanel = null;
	/// <summary>
	/// Sized to ten in Start. Each Manage method writes one entry per item of its category, so a
	/// category may hold at most ten items. ShowLevelNotHighEnoughMessage passes the current entry
	/// to the level-lock popup.
	/// </summary>
	int[] altPrices;
	/// <summary>
	/// The index that was equipped when the category was opened. PreviousItem and NextItem compare
	/// against it to show "currently used". RestoreLastUsedAdaptPanel puts it back on the renderers
	/// when the player leaves without equipping.
	/// </summary>
	int itemIdBeforeChange;
	int[] levelRequired; //this is set when managin a specific item: fex
	/// <summary>
	/// Points at the open category's primary sprite array itself. Its sprite names form half of
	/// each purchase key.
	/// </summary>
	Sprite[] loadedSprites; //fex we have to look into walls array sprites
	Sprite[] loadedSprites2; //if dualItems
	/// <summary>
	/// The length of the open category's primary sprite array, which is where PreviousItem and
	/// NextItem wrap around.
	/// </summary>
	int amount; //this represents walls.length etc when specific item is shoosen
	SpriteRenderer changesDisplayRenderer;
	/// <summary>
	/// The previewed index, 0-based. It is used at once into loadedSprites, loadedSprites2,
	/// levelRequired, altPrices and every per-slot UI array.
	/// </summary>
	int currentItem; // 0 for first item
	/// <summary>
	/// When true, browsing also swaps changesDisplayRenderer2 from loadedSprites2 at the same
	/// index. The kitchen wall, toalet wall, bathtub, bed and sheet categories set it. When it is
	/// false, loadedSprites2 and changesDisplayRenderer2 may still hold a previous category's
	/// values, but nothing reads them.
	/// </summary>
	bool dualItems; //for walls fronts and specific items changed at once
	SpriteRenderer changesDisplayRenderer2; //fex. bedroom sheet and pillow 
	/// <summary>
	/// A third linked layer used only by the bathtub: while it is set, toalet_drape is swapped from
	/// toalet_drapes together with the two bath layers. It is cleared on opening and closing the
	/// shop, on restore and on use.
	/// </summary>
	bool adaptDrapes;

	/// <summary>
	/// Runs once. It puts every room renderer back to its saved sprite, hides the shop, loads the
	/// badge counters, and computes the totals before LevelManagerScript refreshes its displays. A
	/// missing key reads as 0, so a first run shows item 0 in every slot.
	/// </summary>
	void Start()
	{
		Instance = this;

		altPrices = new int[10];
		//REFRESH ROOMS
		//LIVINGROOM
		livingRoom_wall.sprite = walls[PlayerPrefs.GetInt (livingRoom_wall.name)];
        livingRoom_chair.sprite = livingroom_chairs[PlayerPrefs.GetInt (livingRoom_chair.name)];
		livingRoom_window.sprite = livingroom_windows[PlayerPrefs.GetInt (livingRoom_window.name)];
		livingRoom_floor.sprite = floors[PlayerPrefs.GetInt (livingRoom_floor.name)];

		livingRoom_carpet.sprite = livingroom_carpets[PlayerPrefs.GetInt (livingRoom_carpet.name)];
		livingRoom_tv.sprite = livingroom_tvs[PlayerPrefs.GetInt (livingRoom_tv.name)];
		livingRoom_wallAsset.sprite = livingroom_wallAssets[PlayerPrefs.GetInt (livingRoom_wallAsset.name)];


		//KITCHEN
		kitchen_wall.sprite = kitchen_Walls[PlayerPrefs.GetInt (kitchen_wall.name)];
		// The wall front reads kitchen_wall's key because ManageKitchen_Wall changes both layers
		// together and UseItem saves only under kitchen_wall's name.
		kitchen_wallFront.sprite = kitchen_Fronts[PlayerPrefs.GetInt (kitchen_wall.name)];
		kitchen_fridge.sprite = kitchen_fridges[PlayerPrefs.GetInt (kitchen_fridge.name)];
		kitchen_wallAsset.sprite = kitchen_wallAssets[PlayerPrefs.GetInt (kitchen_wallAsset.name)];
		kitchen_table.sprite = kitchen_tables[PlayerPrefs.GetInt (kitchen_table.name)];
		kitchen_floor.sprite = kitchen_floors[PlayerPrefs.GetInt (kitchen_floor.name)];

		 
		//TOALET
		toalet_wall.sprite = toalet_walls[PlayerPrefs.GetInt (toalet_wall.name)];
		toalet_wallFront.sprite = toalet_wallFronts[PlayerPrefs.GetInt (toalet_wall.name)];
		toalet_door.sprite = toalet_doors [PlayerPrefs.GetInt (toalet_door.name)];
		toalet_bathFront.sprite = toalet_bathFronts [PlayerPrefs.GetInt (toalet_bathFront.name)];
		// The bath back and the drape both read the bath front's key. This matches the three
		// layers that ManageToalet_Bathtub browses together by one index.
		toalet_bathBack.sprite = toalet_bathBacks [PlayerPrefs.GetInt (toalet_bathFront.name)];
		toalet_drape.sprite = toalet_drapes [PlayerPrefs.GetInt (toalet_bathFront.name)];
		toalet_floorTile.sprite = toalet_floorTiles [PlayerPrefs.GetInt (toalet_floorTile.name)];
		toalet_carpet.sprite = toalet_carpets [PlayerPrefs.GetInt (toalet_carpet.name)];
        //BEDROOM
        bedroom_lamp.sprite = bedroom_lamps[PlayerPrefs.GetInt(bedroom_lamp.name)];
        bedroom_bedFront.sprite = bedroom_bedFronts[PlayerPrefs.GetInt(bedroom_bedFront.name)];
        // The bed back reads the bed front's key and the pillow reads the sheet's key, mirroring
        // the paired browsing in ManageBedroom_Bed and ManageBedroom_Sheets.
        bedroom_bedBack.sprite = bedroom_bedBacks[PlayerPrefs.GetInt(bedroom_bedFront.name)];
        bedroom_sheet.sprite = bedroom_sheets[PlayerPrefs.GetInt(bedroom_sheet.name)];
        bedroom_pillow.sprite = bedroom_pillows[PlayerPrefs.GetInt(bedroom_sheet.name)];
        // Wall, wall asset and floor are saved under their own renderer names by ManageBedroom_Wall,
        // _WallAsset and _Floor; wall and floor browse the living-room arrays.
        bedroom_wall.sprite = walls[PlayerPrefs.GetInt(bedroom_wall.name)];
        bedroom_wallAsset.sprite = bedroom_wallAssets[PlayerPrefs.GetInt(bedroom_wallAsset.name)];
        bedroom_floor.sprite = floors[PlayerPrefs.GetInt(bedroom_floor.name)];

        // The shop starts hidden; ShowAdaptLookMenu or one of the ShowXOnLevelUP methods opens it.
        priceDisplayHolder.SetActive(false);
		adaptLookMenu.SetActive (false);

		// These keys are the same strings SaveNewItemsValues writes. A key that was never saved
		// gives 0, which hides that badge.
		newLivingRoomWallsNo = PlayerPrefs.GetInt("newLivingRoomWallsNo");
		newLivingroomChairsNo = PlayerPrefs.GetInt("newLivingroomChairsNo");
		newLivingroomWindowsNo = PlayerPrefs.GetInt("newLivingroomWindowsNo");
		newLivingroomFloorsNo = PlayerPrefs.GetInt("newLivingroomFloorsNo");
		newLivingroomCarpetsNo = PlayerPrefs.GetInt("newLivingroomCarpetsNo");
		newLivingroomTvsNo = PlayerPrefs.GetInt("newLivingroomTvsNo");
		newLivingroomWallAssetsNo = PlayerPrefs.GetInt("newLivingroomWallAssetsNo");

		newKicthenFridgesNo = PlayerPrefs.GetInt("newKicthenFridgesNo");
		newKitchenWallAssetNo = PlayerPrefs.GetInt("newKitchenWallAssetNo");
		newKitchenTableNo = PlayerPrefs.GetInt("newKitchenTableNo");
		newKitchenWallsNo = PlayerPrefs.GetInt("newKitchenWallsNo");
		newKitchenFloorsNo = PlayerPrefs.GetInt("newKitchenFloorsNo");

		newToaletWallsNo = PlayerPrefs.GetInt("newToaletWallsNo");
		newToaletDoorNo = PlayerPrefs.GetInt("newToaletDoorNo");
		newToaletWindowNo = PlayerPrefs.GetInt("newToaletWindowNo");
		newToaletBathNo = PlayerPrefs.GetInt("newToaletBathNo");
		newToaletTilesNo = PlayerPrefs.GetInt("newToaletTilesNo");
		newToaletCarpetsNo = PlayerPrefs.GetInt("newToaletCarpetsNo");


		newBedroomLampsNo = PlayerPrefs.GetInt("newBedroomLampsNo");
		newBedroomWallAssetsNo = PlayerPrefs.GetInt("newBedroomWallAssetsNo");
		newBedroomBedsNo = PlayerPrefs.GetInt("newBedroomBedsNo");
		newBedroomSheetsNo = PlayerPrefs.GetInt("newBedroomSheetsNo");

		// CheckIfRoyals reads the sprites just assigned above, so it has to come after them. The
		// totals are computed before LevelManagerScript is asked to refresh its new-item displays.
		CalculateTotalNewItems();
		LevelManagerScript.Instance.RefreshNewItemDisplays();
		CheckIfRoyals();

	}

	/// <summary>
	/// Opens the shop on whichever room holder is active, checked in the order living room,
	/// kitchen, toalet, bedroom. If none is active, no room panel is switched on. It hides the
	/// banner, the native ad, the character, the currency bar, every room menu and the control
	/// panel, then refreshes the badges and shows the shop root. CloseAdaptLookMenu turns those
	/// back on.
	/// </summary>
	public void ShowAdaptLookMenu() //show render behind main label 
	{
		AdManager.HideBanner ();
        NativeADControl.HideNativeAd ();
		AudioManager.Instance.PlayShoppingSound ();

		LevelManagerScript.checkState = false; //Disable Camera On Main Label
		LevelManagerScript.Instance.character.SetActive (false);
		LevelManagerScript.Instance.currencyDisplaysHolder.SetActive (false);

		// Exactly one room panel ends up active, so category buttons from another room cannot be
		// pressed.
		if (LevelManagerScript.Instance.livingroomHolder.activeSelf) {
			adaptLivngroomLookMenu.SetActive (true);
			adaptKitchenLookMenu.SetActive (false);
			adaptToaletLookMenu.SetActive (false);
			adaptBedroomLookMenu.SetActive (false);
		} else if (LevelManagerScript.Instance.kitchenHolder.activeSelf) {
			adaptLivngroomLookMenu.SetActive (false);
			adaptKitchenLookMenu.SetActive (true);
			adaptToaletLookMenu.SetActive (false);
			adaptBedroomLookMenu.SetActive (false);
		} else if (LevelManagerScript.Instance.toaletHolder.activeSelf) {
			adaptLivngroomLookMenu.SetActive (false);
			adaptKitchenLookMenu.SetActive (false);
			adaptToaletLookMenu.SetActive (true);
			adaptBedroomLookMenu.SetActive (false);
		} else if (LevelManagerScript.Instance.bedroomHolder.activeSelf) {
			adaptLivngroomLookMenu.SetActive (false);
			adaptKitchenLookMenu.SetActive (false);
			adaptToaletLookMenu.SetActive (false);
			adaptBedroomLookMenu.SetActive (true);
		}

        LevelManagerScript.Instance.livingRoomMenu.SetActive (false);
		LevelManagerScript.Instance.kitchenMenu.SetActive (false);
		LevelManagerScript.Instance.toaletMenu.SetActive (false);
		LevelManagerScript.Instance.bedroomMenu.SetActive (false);
		LevelManagerScript.Instance.controlPanel.SetActive (false); //dont forget to set active(true) for CONTROL PANEL on close

		// Closing the price view here means reopening the shop always starts from the room's
		// category panel, not from a half-browsed item.
		priceDisplayHolder.SetActive(false);
		UpdateNumberDisplays();
		assetPriceDisplayHolder.SetActive(false);
		adaptLookMenu.SetActive (true);

		adaptDrapes = false;
	}

	/// <summary>
	/// Shows each category badge only when its counter is not zero, and writes the count into the
	/// badge's first child Text. For example, a newKitchenTableNo of 3 shows the table badge with
	/// "3", while 0 hides it. Because it reads the static counters, it reflects any resets the
	/// Manage methods made since the last call.
	/// </summary>
	public void UpdateNumberDisplays()
	{
		if (newLivingRoomWallsNo != 0) {
			livingroomNewWallsNoDisplay.SetActive (true);
			livingroomNewWallsNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newLivingRoomWallsNo.ToString ();
		} else {
			livingroomNewWallsNoDisplay.SetActive (false);
		}

		if (newLivingroomWindowsNo != 0) {
			livingroomNewWindowsNoDisplay.SetActive (true);
			livingroomNewWindowsNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newLivingroomWindowsNo.ToString ();
		} else {
			livingroomNewWindowsNoDisplay.SetActive (false);
		}

		if (newLivingroomTvsNo != 0) {
			livingroomNewTVSNoDisplay.SetActive (true);
			livingroomNewTVSNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newLivingroomTvsNo.ToString ();
		} else {
			livingroomNewTVSNoDisplay.SetActive (false);
		}

		if (newLivingroomChairsNo != 0) {
			livingroomNewChairsNoDisplay.SetActive (true);
			livingroomNewChairsNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newLivingroomChairsNo.ToString ();
		} else {
			livingroomNewChairsNoDisplay.SetActive (false);
		}

		if (newLivingroomFloorsNo != 0) {
			livingroomNewFloorsNoDisplay.SetActive (true);
			livingroomNewFloorsNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newLivingroomFloorsNo.ToString ();
		} else {
			livingroomNewFloorsNoDisplay.SetActive (false);
		}

		if (newLivingroomCarpetsNo != 0) {
			livingroomNewCarpetsNoDisplay.SetActive (true);
			livingroomNewCarpetsNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newLivingroomCarpetsNo.ToString ();
		} else {
			livingroomNewCarpetsNoDisplay.SetActive (false);
		}

		if (newLivingroomWallAssetsNo != 0) {
			livingroomNewWallAssetsNoDisplay.SetActive (true);
			livingroomNewWallAssetsNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newLivingroomWallAssetsNo.ToString ();
		} else {
			livingroomNewWallAssetsNoDisplay.SetActive (false);
		}
		 
		if (newKitchenWallsNo != 0) {
			kitchenNewWallsNoDisplay.SetActive (true);
			kitchenNewWallsNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newKitchenWallsNo.ToString ();
		} else {
			kitchenNewWallsNoDisplay.SetActive (false);
		}

		if (newKitchenWallAssetNo != 0) {
			kitchenNewWallAssetsNoDisplay.SetActive (true);
			kitchenNewWallAssetsNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newKitchenWallAssetNo.ToString ();
		} else {
			kitchenNewWallAssetsNoDisplay.SetActive (false);
		}

		if (newKicthenFridgesNo != 0) {
			kitchenNewFridgesNoDisplay.SetActive (true);
			kitchenNewFridgesNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newKicthenFridgesNo.ToString ();
		} else {
			kitchenNewFridgesNoDisplay.SetActive (false);
		}

		if (newKitchenTableNo != 0) {
			kitchenNewTablesNoDisplay.SetActive (true);
			kitchenNewTablesNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newKitchenTableNo.ToString ();
		} else {
			kitchenNewTablesNoDisplay.SetActive (false);
		}

		if (newKitchenFloorsNo != 0) {
			kitchenNewFloorsNoDisplay.SetActive (true);
			kitchenNewFloorsNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newKitchenFloorsNo.ToString ();
		} else {
			kitchenNewFloorsNoDisplay.SetActive (false);
		}

		if (newToaletWallsNo != 0) {
			toaletNewWallsNoDisplay.SetActive (true);
			toaletNewWallsNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newToaletWallsNo.ToString ();
		} else {
			toaletNewWallsNoDisplay.SetActive (false);
		}

		if (newToaletWindowNo != 0) {
			toaletNewWindowsNoDisplay.SetActive (true);
			toaletNewWindowsNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newToaletWindowNo.ToString ();
		} else {
			toaletNewWindowsNoDisplay.SetActive (false);
		}

		if (newToaletDoorNo != 0) {
			toaletNewDoorsNoDisplay.SetActive (true);
			toaletNewDoorsNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newToaletDoorNo.ToString ();
		} else {
			toaletNewDoorsNoDisplay.SetActive (false);
		}

		if (newToaletBathNo != 0) {
			toaletNewTubNoDisplay.SetActive (true);
			toaletNewTubNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newToaletBathNo.ToString ();
		} else {
			toaletNewTubNoDisplay.SetActive (false);
		}

		if (newToaletTilesNo != 0) {
			toaletNewTilesNoDisplay.SetActive (true);
			toaletNewTilesNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newToaletTilesNo.ToString ();
		} else {
			toaletNewTilesNoDisplay.SetActive (false);
		}

		if (newToaletCarpetsNo != 0) {
			toaletNewCarpetNoDisplay.SetActive (true);
			toaletNewCarpetNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newToaletCarpetsNo.ToString ();
		} else {
			toaletNewCarpetNoDisplay.SetActive (false);
		}



		// The bedroom wall badge shows the living-room wall counter, because both rooms' wall
		// categories browse the same walls array and livingWallList.
		if (newLivingRoomWallsNo != 0) {
			bedroomNewWallsNoDisplay.SetActive (true);
			bedroomNewWallsNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newLivingRoomWallsNo.ToString ();
		} else {
			bedroomNewWallsNoDisplay.SetActive (false);
		}


		if (newBedroomWallAssetsNo != 0) {
			bedroomNewWallAssetNoDisplay.SetActive (true);
			bedroomNewWallAssetNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newBedroomWallAssetsNo.ToString ();
		} else {
			bedroomNewWallAssetNoDisplay.SetActive (false);
		}

		if (newBedroomSheetsNo != 0) {
			bedroomNewSheetsNoDisplay.SetActive (true);
			bedroomNewSheetsNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newBedroomSheetsNo.ToString ();
		} else {
			bedroomNewSheetsNoDisplay.SetActive (false);
		}
 
		if (newBedroomLampsNo != 0) {
			bedroomNewLampsNoDisplay.SetActive (true);
			bedroomNewLampsNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newBedroomLampsNo.ToString ();
		} else {
			bedroomNewLampsNoDisplay.SetActive (false);
		}

		// For the same reason, the bedroom floor badge uses the living-room floor counter shared
		// with ManageBedroom_Floor.
		if (newLivingroomFloorsNo != 0) {
			bedroomNewFloorsNoDisplay.SetActive (true);
			bedroomNewFloorsNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newLivingroomFloorsNo.ToString ();
		} else {
			bedroomNewFloorsNoDisplay.SetActive (false);
		}

		if (newBedroomBedsNo != 0) {
			bedroomNewBedsNoDisplay.SetActive (true);
			bedroomNewBedsNoDisplay.transform.GetChild (0).GetComponent<Text> ().text = newBedroomBedsNo.ToString ();
		} else {
			bedroomNewBedsNoDisplay.SetActive (false);
		}
	} 



	/// <summary>
	/// Forces the living room holder active and opens its panel directly, whereas ShowAdaptLookMenu
	/// follows whichever holder is already active. It does not call AdManager.HideBanner, hide
	/// currencyDisplaysHolder or call UpdateNumberDisplays, so those stay as they were.
	/// </summary>
	public void ShowLivingroomOnLevelUP()
	{
		AudioManager.Instance.PlayShoppingSound ();
		NativeADControl.HideNativeAd ();

		LevelManagerScript.checkState = false; //Disable Camera On Main Label
		LevelManagerScript.Instance.character.SetActive (false);

		LevelManagerScript.Instance.livingroomHolder.SetActive (true);
		LevelManagerScript.Instance.kitchenHolder.SetActive (false);
		LevelManagerScript.Instance.toaletHolder.SetActive (false);
		LevelManagerScript.Instance.bedroomHolder.SetActive (false);

		adaptLivngroomLookMenu.SetActive (true);
		adaptKitchenLookMenu.SetActive (false);
		adaptToaletLookMenu.SetActive (false);
		adaptBedroomLookMenu.SetActive (false);

		LevelManagerScript.Instance.livingRoomMenu.SetActive (false);
		LevelManagerScript.Instance.kitchenMenu.SetActive (false);
		LevelManagerScript.Instance.toaletMenu.SetActive (false);
		LevelManagerScript.Instance.bedroomMenu.SetActive (false);
		LevelManagerScript.Instance.controlPanel.SetActive (false); //dont forget to set active(true) for CONTROL PANEL on close

		priceDisplayHolder.SetActive(false);
		adaptLookMenu.SetActive (true);

		adaptDrapes = false;
	}
	/// <summary>
	/// Same steps as ShowLivingroomOnLevelUP, with the kitchen holder and kitchen panel made active
	/// instead.
	/// </summary>
	public void ShowKitchenOnLevelUP()
	{
		AudioManager.Instance.PlayShoppingSound ();
		NativeADControl.HideNativeAd ();

		LevelManagerScript.checkState = false; //Disable Camera On Main Label
		LevelManagerScript.Instance.character.SetActive (false);

		LevelManagerScript.Instance.livingroomHolder.SetActive (false);
		LevelManagerScript.Instance.kitchenHolder.SetActive (true);
		LevelManagerScript.Instance.toaletHolder.SetActive (false);
		LevelManagerScript.Instance.bedroomHolder.SetActive (false);

		adaptLivngroomLookMenu.SetActive (false);
		adaptKitchenLookMenu.SetActive (true);
		adaptToaletLookMenu.SetActive (false);
		adaptBedroomLookMenu.SetActive (false);

		LevelManagerScript.Instance.livingRoomMenu.SetActive (false);
		LevelManagerScript.Instance.kitchenMenu.SetActive (false);
		LevelManagerScript.Instance.toaletMenu.SetActive (false);
		LevelManagerScript.Instance.bedroomMenu.SetActive (false);
		LevelManagerScript.Instance.controlPanel.SetActive (false); //dont forget to set active(true) for CONTROL PANEL on close

		priceDisplayHolder.SetActive(false);
		adaptLookMenu.SetActive (true);

		adaptDrapes = false;
	}
	/// <summary>
	/// Same steps as ShowLivingroomOnLevelUP, with the toalet holder and toalet panel made active
	/// instead.
	/// </summary>
	public void ShowToaletOnLevelUP()
	{
		AudioManager.Instance.PlayShoppingSound ();
		NativeADControl.HideNativeAd ();

		LevelManagerScript.checkState = false; //Disable Camera On Main Label
		LevelManagerScript.Instance.character.SetActive (false);

		LevelManagerScript.Instance.livingroomHolder.SetActive (false);
		LevelManagerScript.Instance.kitchenHolder.SetActive (false);
		LevelManagerScript.Instance.toaletHolder.SetActive (true);
		LevelManagerScript.Instance.bedroomHolder.SetActive (false);

		adaptLivngroomLookMenu.SetActive (false);
		adaptKitchenLookMenu.SetActive (false);
		adaptToaletLookMenu.SetActive (true);
		adaptBedroomLookMenu.SetActive (false);

		LevelManagerScript.Instance.livingRoomMenu.SetActive (false);
		LevelManagerScript.Instance.kitchenMenu.SetActive (false);
		LevelManagerScript.Instance.toaletMenu.SetActive (false);
		LevelManagerScript.Instance.bedroomMenu.SetActive (false);
		LevelManagerScript.Instance.controlPanel.SetActive (false); //dont forget to set active(true) for CONTROL PANEL on close

		priceDisplayHolder.SetActive(false);
		adaptLookMenu.SetActive (true);

		adaptDrapes = false;
	}
	/// <summary>
	/// Same steps as ShowLivingroomOnLevelUP, with the bedroom holder and bedroom panel made active
	/// instead.
	/// </summary>
	public void ShowBedroomOnLevelUP()
	{
		AudioManager.Instance.PlayShoppingSound ();
		NativeADControl.HideNativeAd ();

		LevelManagerScript.checkState = false; //Disable Camera On Main Label
		LevelManagerScript.Instance.character.SetActive (false);

		LevelManagerScript.Instance.livingroomHolder.SetActive (false);
		LevelManagerScript.Instance.kitchenHolder.SetActive (false);
		LevelManagerScript.Instance.toaletHolder.SetActive (false);
		LevelManagerScript.Instance.bedroomHolder.SetActive (true);

		adaptLivngroomLookMenu.SetActive (false);
		adaptKitchenLookMenu.SetActive (false);
		adaptToaletLookMenu.SetActive (false);
		adaptBedroomLookMenu.SetActive (true);

		LevelManagerScript.Instance.livingRoomMenu.SetActive (false);
		LevelManagerScript.Instance.kitchenMenu.SetActive (false);
		LevelManagerScript.Instance.toaletMenu.SetActive (false);
		LevelManagerScript.Instance.bedroomMenu.SetActive (false);
		LevelManagerScript.Instance.controlPanel.SetActive (false); //dont forget to set active(true) for CONTROL PANEL on close

		priceDisplayHolder.SetActive(false);
		adaptLookMenu.SetActive (true);

		adaptDrapes = false;
	}

	/// <summary>
	/// Leaves the shop. Totals are recomputed and the counters saved first, so badge resets made
	/// while browsing survive a restart. The room whose holder is still active is then re-entered
	/// through LevelManagerScript. The control panel and the camera check flag are restored last.
	/// </summary>
	public void CloseAdaptLookMenu() 
	{
		adaptDrapes = false;
		CalculateTotalNewItems ();
		SaveNewItemsValues ();
		LevelManagerScript.Instance.currencyDisplaysHolder.SetActive (true);
		LevelManagerScript.Instance.character.SetActive (true);
		AudioManager.Instance.StopShoppingSound ();


		// The same holder order as ShowAdaptLookMenu, so the player returns to the room the shop
		// was opened on.
		if (LevelManagerScript.Instance.livingroomHolder.activeSelf) {
			LevelManagerScript.Instance.GoToLivingRoom ();
		} else if (LevelManagerScript.Instance.kitchenHolder.activeSelf) {
			LevelManagerScript.Instance.GoToKitchen ();
		} else if (LevelManagerScript.Instance.toaletHolder.activeSelf) {
			LevelManagerScript.Instance.GoToToalet ();
		} else if (LevelManagerScript.Instance.bedroomHolder.activeSelf) {
			LevelManagerScript.Instance.GoToBedroom ();
		}

		// When LevelManagerScript.newLevelUpPopup is not null, that popup is shown over the room,
		// the banner is hidden and the character, just re-enabled above, is hidden again.
		if (LevelManagerScript.newLevelUpPopup != null) {
			AdManager.HideBanner ();
			LevelManagerScript.newLevelUpPopup.SetActive (true);
			LevelManagerScript.Instance.character.SetActive (false);
		}

		LevelManagerScript.Instance.controlPanel.SetActive (true);
		priceDisplayHolder.SetActive(false);
		adaptLookMenu.SetActive (false);
		LevelManagerScript.checkState = true; //Enable Camera On Main Label
	}

	/// <summary>
	/// Sets the lock and label state for the item a Manage method just loaded. PreviousItem and
	/// NextItem repeat the same decision inline, so a change here has to be made there too. An item
	/// counts as owned when its purchase key exists or its price text parses to 0. Owned and
	/// equipped shows "currently used" and hides the price. Owned but not equipped shows
	/// click-to-use. Not owned with too low a level shows the lock; otherwise only the price is
	/// shown.
	/// </summary>
	void IsCurrentlyUsingItem()
	{
		// The Manage method hid every slot, so only this one becomes visible.
		itemDisplays [currentItem].SetActive (true); //set active the current item
		// The currency bar is shown so the player's coins and gems appear next to the price.
		LevelManagerScript.Instance.currencyDisplaysHolder.SetActive (true);

		// The purchase key is the renderer's GameObject name followed directly by the sprite name,
		// with no separator. It is the same string BuyAndUnlockItem writes.
		if (PlayerPrefs.HasKey (changesDisplayRenderer.name + loadedSprites [currentItem].name) || int.Parse(itemPrices [currentItem].text) == 0) 
		{
			//if you already bought(HasKey) or its free then:
			//CHECK IT THE ITEM IS CURRENTLY USED
			if (itemIdBeforeChange == currentItem) 
			{
				locks [currentItem].SetActive (false);
				clickToUse.SetActive (false);
				currentlyUsed.SetActive (true);
				//Text useing label text ("currentlyUsed") already bought but not used yet: (=>not the current item)
				itemPrices [currentItem].transform.parent.gameObject.SetActive (false);
			}
			else 
			{
				locks [currentItem].SetActive (false);
				clickToUse.SetActive (true);
				currentlyUsed.SetActive (false);
				itemPrices [currentItem].transform.parent.gameObject.SetActive (true);
			}
		} 
		else 
		{
			// The level gate uses strict less-than. With level 4 and levelUnlock 4 the item is
			// buyable; with level 3 it is locked.
			if (CoinAndLevelManager.currentLevel.level < levelRequired [currentItem]) 
			{
				locks [currentItem].SetActive (true);
				clickToUse.SetActive (false);
				currentlyUsed.SetActive (false);
				itemPrices [currentItem].transform.parent.gameObject.SetActive (true);
			} 
			else 
			{
				locks [currentItem].SetActive (false);
				clickToUse.SetActive (false);
				currentlyUsed.SetActive (false);
				itemPrices [currentItem].transform.parent.gameObject.SetActive (true);
			}
		}
	}

///////LIVINGROOM //if id!=0 then we have an level up situation and we want display the items used before level up: used to adapt items
	public void ManageLivingroom_Wall(int id=0)
	{
		//1. check what is the livingRoom_wall item we have in prefs in or out asset list
		//2. check what is the level required for each item
		//3. check if th coins are enought
		newLivingRoomWallsNo = 0;
		// Every Manage method follows this pattern. It clears the category's badge counter, takes
		// the saved index as itemIdBeforeChange and previews either that index or the passed id.
		// It then loads the category's names, levels, prices and currency icons into the shared UI
		// slots, shows the preview on the scene renderer, swaps the room panel for the price view
		// and calls IsCurrentlyUsingItem. An id of 0 behaves like no id.
		dualItems = false;
		// With a non-zero id, such as 3, the preview jumps to item 3 while itemIdBeforeChange
		// keeps the equipped index, so leaving without equipping restores the equipped item.
		if (id == 0) {
			itemIdBeforeChange = currentItem = PlayerPrefs.GetInt (livingRoom_wall.name);
		} else {
			itemIdBeforeChange = PlayerPrefs.GetInt (livingRoom_wall.name);
			currentItem = id;
		}



		amount = walls.Length; //or livingRoom_wall.name or walls.name
		loadedSprites = new Sprite[amount];
		levelRequired = new int[amount];
		loadedSprites = walls;
		changesDisplayRenderer = livingRoom_wall;


		// All slots are hidden first, and IsCurrentlyUsingItem then shows only the current one.
		// Slots left over from a larger category stay hidden.
		for (int i = 0; i < itemDisplays.Length; i++) 
		{
			itemDisplays [i].SetActive (false);
		}
		// The loop runs over the sprite count but reads JsonParserScript.livingWallList. That list
		// must therefore hold at least walls.Length entries in the same order, and the UI arrays
		// and altPrices need that many slots as well.
		for (int i = 0; i < amount; i++)
		{
			itemNames [i].text = JsonParserScript.livingWallList[i].name;
			reqLevelDisplays [i].text = JsonParserScript.livingWallList[i].levelUnlock.ToString();
			levelRequired [i] = JsonParserScript.livingWallList[i].levelUnlock;

			// The alternative price is only used by the level-lock popup reached through
			// ShowLevelNotHighEnoughMessage.
			altPrices [i] = JsonParserScript.livingWallList[i].altPrice;

			// Gems win: any gem cost above 0 makes this a gem item, and its coin price is ignored.
			// Otherwise the coin price is shown, and a coin price of 0 makes the item free.
			if (JsonParserScript.livingWallList[i].gems > 0) 
			{
				currencyDisplays [i].sprite = gemSprite;
				itemPrices [i].text = JsonParserScript.livingWallList[i].gems.ToString();
			} else 
			{
				currencyDisplays [i].sprite = coinSprite;
				itemPrices [i].text = JsonParserScript.livingWallList[i].price.ToString();
			}
		
		}
		// The preview is written to the live scene renderer. Until UseItem saves the index or
		// RestoreLastUsedAdaptPanel resets it, the room shows the browsed sprite.
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item

		priceDisplayHolder.SetActive(true);
		// The room panel is remembered and hidden, and the price view replaces it until
		// RestoreLastUsedAdaptPanel or UseItem shows the panel again.
		lastUsedAdaptPanel = adaptLivngroomLookMenu;
		lastUsedAdaptPanel.SetActive(false);

		// This runs last because it reads the levelRequired and itemPrices values filled in by the
		// loop above.
		IsCurrentlyUsingItem ();
	}

	public void ManageLivingroom_Chair(int id = 0)
	{
		// Same flow as ManageLivingroom_Wall, using livingroom_chairs, livingChairList and the
		// livingRoom_chair key.
		newLivingroomChairsNo = 0;
		dualItems = false;
        if (id == 0) {
            itemIdBeforeChange = currentItem = PlayerPrefs.GetInt(livingRoom_chair.name);
        } else {
            itemIdBeforeChange = PlayerPrefs.GetInt(livingRoom_chair.name);
            currentItem = id;
        }


		amount = livingroom_chairs.Length;
		loadedSprites = new Sprite[amount];
		levelRequired = new int[amount];
		loadedSprites = livingroom_chairs;
		changesDisplayRenderer = livingRoom_chair;
 

		for (int i = 0; i < itemDisplays.Length; i++) 
		{
			itemDisplays [i].SetActive (false);
		}
		for (int i = 0; i < amount; i++)
		{
			itemNames [i].text = JsonParserScript.livingChairList[i].name;
			reqLevelDisplays [i].text = JsonParserScript.livingChairList[i].levelUnlock.ToString();
			levelRequired [i] = JsonParserScript.livingChairList[i].levelUnlock;

			altPrices [i] = JsonParserScript.livingChairList[i].altPrice;

			if (JsonParserScript.livingChairList[i].gems > 0) 
			{
				currencyDisplays [i].sprite = gemSprite;
				itemPrices [i].text = JsonParserScript.livingChairList[i].gems.ToString();
			} else 
			{
				currencyDisplays [i].sprite = coinSprite;
				itemPrices [i].text = JsonParserScript.livingChairList[i].price.ToString();
			}
		}
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item


		priceDisplayHolder.SetActive(true);
		lastUsedAdaptPanel = adaptLivngroomLookMenu;
		lastUsedAdaptPanel.SetActive(false);

		IsCurrentlyUsingItem ();
	}

	public void ManageLivingroom_Window(int id = 0)
	{
		// Same flow as ManageLivingroom_Wall, using livingroom_windows, livingWindowList and the
		// livingRoom_window key.
		newLivingroomWindowsNo = 0;
		dualItems = false;
		if (id == 0) {
			itemIdBeforeChange = currentItem = PlayerPrefs.GetInt (livingRoom_window.name);
		} else {
			itemIdBeforeChange = PlayerPrefs.GetInt (livingRoom_window.name);
			currentItem = id;
		}


		amount = livingroom_windows.Length;
		loadedSprites = new Sprite[amount];
		levelRequired = new int[amount];
		loadedSprites = livingroom_windows;
		changesDisplayRenderer = livingRoom_window;

		for (int i = 0; i < itemDisplays.Length; i++) 
		{
			itemDisplays [i].SetActive (false);
		}
		for (int i = 0; i < amount; i++)
		{
			itemNames [i].text = JsonParserScript.livingWindowList[i].name;
			reqLevelDisplays [i].text = JsonParserScript.livingWindowList[i].levelUnlock.ToString();
			levelRequired [i] = JsonParserScript.livingWindowList[i].levelUnlock;

			altPrices [i] = JsonParserScript.livingWindowList[i].altPrice;

			if (JsonParserScript.livingWindowList[i].gems > 0) 
			{
				currencyDisplays [i].sprite = gemSprite;
				itemPrices [i].text = JsonParserScript.livingWindowList[i].gems.ToString();
			} else 
			{
				currencyDisplays [i].sprite = coinSprite;
				itemPrices [i].text = JsonParserScript.livingWindowList[i].price.ToString();
			}
		}
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item


		priceDisplayHolder.SetActive(true);
		lastUsedAdaptPanel = adaptLivngroomLookMenu;
		lastUsedAdaptPanel.SetActive(false);

		IsCurrentlyUsingItem ();
	}

	public void ManageLivingroom_Floor(int id = 0)
	{
		// Same flow as ManageLivingroom_Wall over floors and livingFloorList. This counter is
		// shared with the bedroom floor badge, so opening this category clears that badge too.
		newLivingroomFloorsNo = 0;
		dualItems = false;
		if (id == 0) {
			itemIdBeforeChange = currentItem = PlayerPrefs.GetInt (livingRoom_floor.name);
		} else {
			itemIdBeforeChange = PlayerPrefs.GetInt (livingRoom_floor.name);
			currentItem = id;
		}


		amount = floors.Length;
		loadedSprites = new Sprite[amount];
		levelRequired = new int[amount];
		loadedSprites = floors;
		changesDisplayRenderer = livingRoom_floor;

		for (int i = 0; i < itemDisplays.Length; i++) 
		{
			itemDisplays [i].SetActive (false);
		}
		for (int i = 0; i < amount; i++)
		{
			itemNames [i].text = JsonParserScript.livingFloorList[i].name;
			reqLevelDisplays [i].text = JsonParserScript.livingFloorList[i].levelUnlock.ToString();
			levelRequired [i] = JsonParserScript.livingFloorList[i].levelUnlock;

			altPrices [i] = JsonParserScript.livingFloorList[i].altPrice;

			if (JsonParserScript.livingFloorList[i].gems > 0) 
			{
				currencyDisplays [i].sprite = gemSprite;
				itemPrices [i].text = JsonParserScript.livingFloorList[i].gems.ToString();
			} else 
			{
				currencyDisplays [i].sprite = coinSprite;
				itemPrices [i].text = JsonParserScript.livingFloorList[i].price.ToString();
			}
		}
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item


		priceDisplayHolder.SetActive(true);
		lastUsedAdaptPanel = adaptLivngroomLookMenu;
		lastUsedAdaptPanel.SetActive(false);

		IsCurrentlyUsingItem ();
	}

	public void ManageLivingroom_Carpet(int id = 0)
	{
		// Same flow as ManageLivingroom_Wall, using livingroom_carpets, livingCarpetList and the
		// livingRoom_carpet key.
		newLivingroomCarpetsNo = 0;
		dualItems = false;
		if (id == 0) {
			itemIdBeforeChange = currentItem = PlayerPrefs.GetInt (livingRoom_carpet.name);
		} else {
			itemIdBeforeChange = PlayerPrefs.GetInt (livingRoom_carpet.name);
			currentItem = id;
		}


		amount = livingroom_carpets.Length;
		loadedSprites = new Sprite[amount];
		levelRequired = new int[amount];
		loadedSprites = livingroom_carpets;
		changesDisplayRenderer = livingRoom_carpet;

		for (int i = 0; i < itemDisplays.Length; i++) 
		{
			itemDisplays [i].SetActive (false);
		}
		for (int i = 0; i < amount; i++)
		{
			itemNames [i].text = JsonParserScript.livingCarpetList[i].name;
			reqLevelDisplays [i].text = JsonParserScript.livingCarpetList[i].levelUnlock.ToString();
			levelRequired [i] = JsonParserScript.livingCarpetList[i].levelUnlock;

			altPrices [i] = JsonParserScript.livingCarpetList[i].altPrice;

			if (JsonParserScript.livingCarpetList[i].gems > 0) 
			{
				currencyDisplays [i].sprite = gemSprite;
				itemPrices [i].text = JsonParserScript.livingCarpetList[i].gems.ToString();
			} else 
			{
				currencyDisplays [i].sprite = coinSprite;
				itemPrices [i].text = JsonParserScript.livingCarpetList[i].price.ToString();
			}
		}
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item


		priceDisplayHolder.SetActive(true);
		lastUsedAdaptPanel = adaptLivngroomLookMenu;
		lastUsedAdaptPanel.SetActive(false);

		IsCurrentlyUsingItem ();
	}

	public void ManageLivingroom_TV(int id = 0)
	{
		// Same flow as ManageLivingroom_Wall, using livingroom_tvs, livingTvList and the
		// livingRoom_tv key.
		newLivingroomTvsNo = 0;
		dualItems = false;
		if (id == 0) {
			itemIdBeforeChange = currentItem = PlayerPrefs.GetInt (livingRoom_tv.name);
		} else {
			itemIdBeforeChange = PlayerPrefs.GetInt (livingRoom_tv.name);
			currentItem = id;
		}


		amount = livingroom_tvs.Length;
		loadedSprites = new Sprite[amount];
		levelRequired = new int[amount];
		loadedSprites = livingroom_tvs;
		changesDisplayRenderer = livingRoom_tv;

		for (int i = 0; i < itemDisplays.Length; i++) 
		{
			itemDisplays [i].SetActive (false);
		}
		for (int i = 0; i < amount; i++)
		{
			itemNames [i].text = JsonParserScript.livingTvList[i].name;
			reqLevelDisplays [i].text = JsonParserScript.livingTvList[i].levelUnlock.ToString();
			levelRequired [i] = JsonParserScript.livingTvList[i].levelUnlock;

			altPrices [i] = JsonParserScript.livingTvList[i].altPrice;

			if (JsonParserScript.livingTvList[i].gems > 0) 
			{
				currencyDisplays [i].sprite = gemSprite;
				itemPrices [i].text = JsonParserScript.livingTvList[i].gems.ToString();
			} else 
			{
				currencyDisplays [i].sprite = coinSprite;
				itemPrices [i].text = JsonParserScript.livingTvList[i].price.ToString();
			}
		}
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item


		priceDisplayHolder.SetActive(true);
		lastUsedAdaptPanel = adaptLivngroomLookMenu;
		lastUsedAdaptPanel.SetActive(false);

		IsCurrentlyUsingItem ();
	}

	public void ManageLivingroom_WallAseset(int id = 0)
	{
		// Same flow as ManageLivingroom_Wall, using livingroom_wallAssets, livingWallAssetList and
		// the livingRoom_wallAsset key.
		newLivingroomWallAssetsNo = 0;
		dualItems = false;
		if (id == 0) {
			itemIdBeforeChange = currentItem = PlayerPrefs.GetInt (livingRoom_wallAsset.name);
		} else {
			itemIdBeforeChange = PlayerPrefs.GetInt (livingRoom_wallAsset.name);
			currentItem = id;
		}


		amount = livingroom_wallAssets.Length;
		loadedSprites = new Sprite[amount];
		levelRequired = new int[amount];
		loadedSprites = livingroom_wallAssets;
		changesDisplayRenderer = livingRoom_wallAsset;

		for (int i = 0; i < itemDisplays.Length; i++) 
		{
			itemDisplays [i].SetActive (false);
		}
		for (int i = 0; i < amount; i++)
		{
			itemNames [i].text = JsonParserScript.livingWallAssetList[i].name;
			reqLevelDisplays [i].text = JsonParserScript.livingWallAssetList[i].levelUnlock.ToString();
			levelRequired [i] = JsonParserScript.livingWallAssetList[i].levelUnlock;

			altPrices [i] = JsonParserScript.livingWallAssetList[i].altPrice;

			if (JsonParserScript.livingWallAssetList[i].gems > 0) 
			{
				currencyDisplays [i].sprite = gemSprite;
				itemPrices [i].text = JsonParserScript.livingWallAssetList[i].gems.ToString();
			} else 
			{
				currencyDisplays [i].sprite = coinSprite;
				itemPrices [i].text = JsonParserScript.livingWallAssetList[i].price.ToString();
			}
		}
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item


		priceDisplayHolder.SetActive(true);
		lastUsedAdaptPanel = adaptLivngroomLookMenu;
		lastUsedAdaptPanel.SetActive(false);

		IsCurrentlyUsingItem ();
	}



	///////KITCHEN
	public void ManageKitchen_Wall(int id=0)
	{
		// Same flow as ManageLivingroom_Wall over kitchen_Walls and kitchenWallList, with
		// kitchen_Fronts browsed alongside as a second layer.
		newKitchenWallsNo = 0;
		// dualItems is set because the wall front changes with the wall. Both renderers are
		// updated at the same index below and in PreviousItem, NextItem and
		// RestoreLastUsedAdaptPanel.
		dualItems = true;
		if (id == 0) {
			itemIdBeforeChange = currentItem = PlayerPrefs.GetInt (kitchen_wall.name);
		} else {
			itemIdBeforeChange = PlayerPrefs.GetInt (kitchen_wall.name);
			currentItem = id;
		}



		amount = kitchen_Walls.Length;
		loadedSprites = new Sprite[amount];
		loadedSprites2 = new Sprite[amount];
		levelRequired = new int[amount];
		loadedSprites = kitchen_Walls;
		// kitchen_Fronts is indexed up to amount - 1 of kitchen_Walls, so it must hold at least as
		// many sprites.
		loadedSprites2 = kitchen_Fronts;
		changesDisplayRenderer = kitchen_wall;
		changesDisplayRenderer2 = kitchen_wallFront;

		for (int i = 0; i < itemDisplays.Length; i++) 
		{
			itemDisplays [i].SetActive (false);
		}
		for (int i = 0; i < amount; i++)
		{
			itemNames [i].text = JsonParserScript.kitchenWallList[i].name;
			reqLevelDisplays [i].text = JsonParserScript.kitchenWallList[i].levelUnlock.ToString();
			levelRequired [i] = JsonParserScript.kitchenWallList[i].levelUnlock;

			altPrices [i] = JsonParserScript.kitchenWallList[i].altPrice;

			if (JsonParserScript.kitchenWallList[i].gems > 0) 
			{
				currencyDisplays [i].sprite = gemSprite;
				itemPrices [i].text = JsonParserScript.kitchenWallList[i].gems.ToString();
			} else 
			{
				currencyDisplays [i].sprite = coinSprite;
				itemPrices [i].text = JsonParserScript.kitchenWallList[i].price.ToString();
			}
		}
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item
		changesDisplayRenderer2.sprite = loadedSprites2 [currentItem]; 

		priceDisplayHolder.SetActive(true);
		lastUsedAdaptPanel = adaptKitchenLookMenu;
		lastUsedAdaptPanel.SetActive(false);

		IsCurrentlyUsingItem ();
	}

	public void ManageKitchen_Fridge(int id = 0)
	{
		// A single-layer category. Clearing dualItems stops browsing from touching the wall front
		// left over from an earlier kitchen wall session.
		newKicthenFridgesNo = 0;
		dualItems = false;
		if (id == 0) {
			itemIdBeforeChange = currentItem = PlayerPrefs.GetInt (kitchen_fridge.name);
		} else {
			itemIdBeforeChange = PlayerPrefs.GetInt (kitchen_fridge.name);
			currentItem = id;
		}


		amount = kitchen_fridges.Length;
		loadedSprites = new Sprite[amount];
		levelRequired = new int[amount];
		loadedSprites = kitchen_fridges;
		changesDisplayRenderer = kitchen_fridge;

		for (int i = 0; i < itemDisplays.Length; i++) 
		{
			itemDisplays [i].SetActive (false);
		}
		for (int i = 0; i < amount; i++)
		{
			itemNames [i].text = JsonParserScript.kitchenFridgeList[i].name;
			reqLevelDisplays [i].text = JsonParserScript.kitchenFridgeList[i].levelUnlock.ToString();
			levelRequired [i] = JsonParserScript.kitchenFridgeList[i].levelUnlock;

			altPrices [i] = JsonParserScript.kitchenFridgeList[i].altPrice;

			if (JsonParserScript.kitchenFridgeList[i].gems > 0) 
			{
				currencyDisplays [i].sprite = gemSprite;
				itemPrices [i].text = JsonParserScript.kitchenFridgeList[i].gems.ToString();
			} else 
			{
				currencyDisplays [i].sprite = coinSprite;
				itemPrices [i].text = JsonParserScript.kitchenFridgeList[i].price.ToString();
			}
		}
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item


		priceDisplayHolder.SetActive(true);
		lastUsedAdaptPanel = adaptKitchenLookMenu;
		lastUsedAdaptPanel.SetActive(false);

		IsCurrentlyUsingItem ();
	}

	public void ManageKitchen_WallAsset(int id = 0)
	{
		// Same single-layer flow, using kitchen_wallAssets, kitchenWallAssetsList and the
		// kitchen_wallAsset key.
		newKitchenWallAssetNo = 0;
		dualItems = false;
		if (id == 0) {
			itemIdBeforeChange = currentItem = PlayerPrefs.GetInt (kitchen_wallAsset.name);
		} else {
			itemIdBeforeChange = PlayerPrefs.GetInt (kitchen_wallAsset.name);
			currentItem = id;
		}


		amount = kitchen_wallAssets.Length;
		loadedSprites = new Sprite[amount];
		levelRequired = new int[amount];
		loadedSprites = kitchen_wallAssets;
		changesDisplayRenderer = kitchen_wallAsset;

		for (int i = 0; i < itemDisplays.Length; i++) 
		{
			itemDisplays [i].SetActive (false);
		}
		for (int i = 0; i < amount; i++)
		{
			itemNames [i].text = JsonParserScript.kitchenWallAssetsList[i].name;
			reqLevelDisplays [i].text = JsonParserScript.kitchenWallAssetsList[i].levelUnlock.ToString();
			levelRequired [i] = JsonParserScript.kitchenWallAssetsList[i].levelUnlock;

			altPrices [i] = JsonParserScript.kitchenWallAssetsList[i].altPrice;

			if (JsonParserScript.kitchenWallAssetsList[i].gems > 0) 
			{
				currencyDisplays [i].sprite = gemSprite;
				itemPrices [i].text = JsonParserScript.kitchenWallAssetsList[i].gems.ToString();
			} else 
			{
				currencyDisplays [i].sprite = coinSprite;
				itemPrices [i].text = JsonParserScript.kitchenWallAssetsList[i].price.ToString();
			}
		}
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item

		priceDisplayHolder.SetActive(true);
		lastUsedAdaptPanel = adaptKitchenLookMenu;
		lastUsedAdaptPanel.SetActive(false);

		IsCurrentlyUsingItem ();
	}

	public void ManageKitchen_Table(int id = 0)
	{
		// Same single-layer flow, using kitchen_tables, kitchenTableList and the kitchen_table
		// key.
		newKitchenTableNo = 0;
		dualItems = false;
		if (id == 0) {
			itemIdBeforeChange = currentItem = PlayerPrefs.GetInt (kitchen_table.name);
		} else {
			itemIdBeforeChange = PlayerPrefs.GetInt (kitchen_table.name);
			currentItem = id;
		}


		amount = kitchen_tables.Length;
		loadedSprites = new Sprite[amount];
		levelRequired = new int[amount];
		loadedSprites = kitchen_tables;
		changesDisplayRenderer = kitchen_table;

		for (int i = 0; i < itemDisplays.Length; i++) 
		{
			itemDisplays [i].SetActive (false);
		}
		for (int i = 0; i < amount; i++)
		{
			itemNames [i].text = JsonParserScript.kitchenTableList[i].name;
			reqLevelDisplays [i].text = JsonParserScript.kitchenTableList[i].levelUnlock.ToString();
			levelRequired [i] = JsonParserScript.kitchenTableList[i].levelUnlock;

			altPrices [i] = JsonParserScript.kitchenTableList[i].altPrice;

			if (JsonParserScript.kitchenTableList[i].gems > 0) 
			{
				currencyDisplays [i].sprite = gemSprite;
				itemPrices [i].text = JsonParserScript.kitchenTableList[i].gems.ToString();
			} else 
			{
				currencyDisplays [i].sprite = coinSprite;
				itemPrices [i].text = JsonParserScript.kitchenTableList[i].price.ToString();
			}
		}
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item


		priceDisplayHolder.SetActive(true);
		lastUsedAdaptPanel = adaptKitchenLookMenu;
		lastUsedAdaptPanel.SetActive(false);

		IsCurrentlyUsingItem ();
	}

	public void ManageKitchen_Floor(int id = 0)
	{
		// Same single-layer flow, using kitchen_floors, kitchenFloorList and the kitchen_floor
		// key.
		newKitchenFloorsNo = 0;
		dualItems = false;
		if (id == 0) {
			itemIdBeforeChange = currentItem = PlayerPrefs.GetInt (kitchen_floor.name);
		} else {
			itemIdBeforeChange = PlayerPrefs.GetInt (kitchen_floor.name);
			currentItem = id;
		}


		amount = kitchen_floors.Length;
		loadedSprites = new Sprite[amount];
		levelRequired = new int[amount];
		loadedSprites = kitchen_floors;
		changesDisplayRenderer = kitchen_floor;

		for (int i = 0; i < itemDisplays.Length; i++) 
		{
			itemDisplays [i].SetActive (false);
		}
		for (int i = 0; i < amount; i++)
		{
			itemNames [i].text = JsonParserScript.kitchenFloorList[i].name;
			reqLevelDisplays [i].text = JsonParserScript.kitchenFloorList[i].levelUnlock.ToString();
			levelRequired [i] = JsonParserScript.kitchenFloorList[i].levelUnlock;

			altPrices [i] = JsonParserScript.kitchenFloorList[i].altPrice;

			if (JsonParserScript.kitchenFloorList[i].gems > 0) 
			{
				currencyDisplays [i].sprite = gemSprite;
				itemPrices [i].text = JsonParserScript.kitchenFloorList[i].gems.ToString();
			} else 
			{
				currencyDisplays [i].sprite = coinSprite;
				itemPrices [i].text = JsonParserScript.kitchenFloorList[i].price.ToString();
			}
		}
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item


		priceDisplayHolder.SetActive(true);
		lastUsedAdaptPanel = adaptKitchenLookMenu;
		lastUsedAdaptPanel.SetActive(false);

		IsCurrentlyUsingItem ();
	}

	/////TOALET
	public void ManageToalet_Tiles(int id = 0)
	{
		// Same single-layer flow, using toalet_floorTiles, wcTileList and the toalet_floorTile
		// key.
		newToaletTilesNo = 0;
		dualItems = false;
		if (id == 0) {
			itemIdBeforeChange = currentItem = PlayerPrefs.GetInt (toalet_floorTile.name);
		} else {
			itemIdBeforeChange = PlayerPrefs.GetInt (toalet_floorTile.name);
			currentItem = id;
		}


		amount = toalet_floorTiles.Length;
		loadedSprites = new Sprite[amount];
		levelRequired = new int[amount];
		loadedSprites = toalet_floorTiles;
		changesDisplayRenderer = toalet_floorTile;

		for (int i = 0; i < itemDisplays.Length; i++) 
		{
			itemDisplays [i].SetActive (false);
		}
		for (int i = 0; i < amount; i++)
		{
			itemNames [i].text = JsonParserScript.wcTileList[i].name;
			reqLevelDisplays [i].text = JsonParserScript.wcTileList[i].levelUnlock.ToString();
			levelRequired [i] = JsonParserScript.wcTileList[i].levelUnlock;

			altPrices [i] = JsonParserScript.wcTileList[i].altPrice;

			if (JsonParserScript.wcTileList[i].gems > 0) 
			{
				currencyDisplays [i].sprite = gemSprite;
				itemPrices [i].text = JsonParserScript.wcTileList[i].gems.ToString();
			} else 
			{
				currencyDisplays [i].sprite = coinSprite;
				itemPrices [i].text = JsonParserScript.wcTileList[i].price.ToString();
			}
		}
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item


		priceDisplayHolder.SetActive(true);
		lastUsedAdaptPanel = adaptToaletLookMenu;
		lastUsedAdaptPanel.SetActive(false);

		IsCurrentlyUsingItem ();
	}

	public void ManageToalet_Walls(int id=0)
	{
		// Two-layer category: toalet_walls is primary and toalet_wallFronts follows by index, the
		// same pairing Start restores from toalet_wall's key.
		newToaletWallsNo = 0;
		dualItems = true;
		if (id == 0) {
			itemIdBeforeChange = currentItem = PlayerPrefs.GetInt (toalet_wall.name);
		} else {
			itemIdBeforeChange = PlayerPrefs.GetInt (toalet_wall.name);
			currentItem = id;
		}


		amount = toalet_walls.Length;
		loadedSprites = new Sprite[amount];
		loadedSprites2 = new Sprite[amount];
		levelRequired = new int[amount];
		loadedSprites = toalet_walls;
		// toalet_wallFronts is indexed up to amount - 1 of toalet_walls, so it needs at least as
		// many sprites.
		loadedSprites2 = toalet_wallFronts;
		changesDisplayRenderer = toalet_wall;
		changesDisplayRenderer2 = toalet_wallFront;

		for (int i = 0; i < itemDisplays.Length; i++) 
		{
			itemDisplays [i].SetActive (false);
		}
		for (int i = 0; i < amount; i++)
		{
			itemNames [i].text = JsonParserScript.wcWallList[i].name;
			reqLevelDisplays [i].text = JsonParserScript.wcWallList[i].levelUnlock.ToString();
			levelRequired [i] = JsonParserScript.wcWallList[i].levelUnlock;

			altPrices [i] = JsonParserScript.wcWallList[i].altPrice;

			if (JsonParserScript.wcWallList[i].gems > 0) 
			{
				currencyDisplays [i].sprite = gemSprite;
				itemPrices [i].text = JsonParserScript.wcWallList[i].gems.ToString();
			} else 
			{
				currencyDisplays [i].sprite = coinSprite;
				itemPrices [i].text = JsonParserScript.wcWallList[i].price.ToString();
			}
		}
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item
		changesDisplayRenderer2.sprite = loadedSprites2 [currentItem]; 

		priceDisplayHolder.SetActive(true);
		lastUsedAdaptPanel = adaptToaletLookMenu;
		lastUsedAdaptPanel.SetActive(false);

		IsCurrentlyUsingItem ();
	}

	public void ManageToalet_Door(int id = 0)
	{
		newToaletDoorNo = 0;
		dualItems = false;
		if (id == 0) {
			itemIdBeforeChange = currentItem = PlayerPrefs.GetInt (toalet_door.name);
		} else {
			itemIdBeforeChange = PlayerPrefs.GetInt (toalet_door.name);
			currentItem = id;
		}


		amount = toalet_doors.Length;
		loadedSprites = new Sprite[amount];
		levelRequired = new int[amount];
		loadedSprites = toalet_doors;
		changesDisplayRenderer = toalet_door;

		for (int i = 0; i < itemDisplays.Length; i++) 
		{
			itemDisplays [i].SetActive (false);
		}
		for (int i = 0; i < amount; i++)
		{
			itemNames [i].text = JsonParserScript.wcDoorList[i].name;
			reqLevelDisplays [i].text = JsonParserScript.wcDoorList[i].levelUnlock.ToString();
			levelRequired [i] = JsonParserScript.wcDoorList[i].levelUnlock;

			altPrices [i] = JsonParserScript.wcDoorList[i].altPrice;

			if (JsonParserScript.wcDoorList[i].gems > 0) 
			{
				currencyDisplays [i].sprite = gemSprite;
				itemPrices [i].text = JsonParserScript.wcDoorList[i].gems.ToString();
			} else 
			{
				currencyDisplays [i].sprite = coinSprite;
				itemPrices [i].text = JsonParserScript.wcDoorList[i].price.ToString();
			}
		}
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item


		priceDisplayHolder.SetActive(true);
		lastUsedAdaptPanel = adaptToaletLookMenu;
		lastUsedAdaptPanel.SetActive(false);

		IsCurrentlyUsingItem ();
	}

	public void ManageToalet_Bathtub(int id = 0)
	{
		newToaletBathNo = 0;
		// Three linked layers share one index: the bath front (primary), the bath back (second
		// renderer) and the drape.
		dualItems = true;
		// adaptDrapes makes PreviousItem, NextItem and RestoreLastUsedAdaptPanel also swap
		// toalet_drape from toalet_drapes. This method does not set the drape sprite itself.
		adaptDrapes = true;
		if (id == 0) {
			itemIdBeforeChange = currentItem = PlayerPrefs.GetInt (toalet_bathFront.name);
		} else {
			itemIdBeforeChange = PlayerPrefs.GetInt (toalet_bathFront.name);
			currentItem = id;
		}


		amount = toalet_bathFronts.Length;
		loadedSprites = new Sprite[amount];
		loadedSprites2 = new Sprite[amount];
		levelRequired = new int[amount];
		loadedSprites = toalet_bathFronts;
		loadedSprites2 = toalet_bathBacks;
		changesDisplayRenderer = toalet_bathFront;
		changesDisplayRenderer2 = toalet_bathBack;

		for (int i = 0; i < itemDisplays.Length; i++) 
		{
			itemDisplays [i].SetActive (false);
		}
		for (int i = 0; i < amount; i++)
		{
			itemNames [i].text = JsonParserScript.wcTubList[i].name;
			reqLevelDisplays [i].text = JsonParserScript.wcTubList[i].levelUnlock.ToString();
			levelRequired [i] = JsonParserScript.wcTubList[i].levelUnlock;

			altPrices [i] = JsonParserScript.wcTubList[i].altPrice;

			if (JsonParserScript.wcTubList[i].gems > 0) 
			{
				currencyDisplays [i].sprite = gemSprite;
				itemPrices [i].text = JsonParserScript.wcTubList[i].gems.ToString();
			} else 
			{
				currencyDisplays [i].sprite = coinSprite;
				itemPrices [i].text = JsonParserScript.wcTubList[i].price.ToString();
			}
		}
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item
		changesDisplayRenderer2.sprite = loadedSprites2 [currentItem]; 

		priceDisplayHolder.SetActive(true);
		lastUsedAdaptPanel = adaptToaletLookMenu;
		lastUsedAdaptPanel.SetActive(false);

		IsCurrentlyUsingItem ();
	}

	public void ManageToalet_Carpet(int id = 0)
	{
		// Same single-layer flow, using toalet_carpets, wcCarpetList and the toalet_carpet key.
		newToaletCarpetsNo = 0;
		dualItems = false;
		if (id == 0) {
			itemIdBeforeChange = currentItem = PlayerPrefs.GetInt (toalet_carpet.name);
		} else {
			itemIdBeforeChange = PlayerPrefs.GetInt (toalet_carpet.name);
			currentItem = id;
		}


		amount = toalet_carpets.Length;
		loadedSprites = new Sprite[amount];
		levelRequired = new int[amount];
		loadedSprites = toalet_carpets;
		changesDisplayRenderer = toalet_carpet;

		for (int i = 0; i < itemDisplays.Length; i++) 
		{
			itemDisplays [i].SetActive (false);
		}
		for (int i = 0; i < amount; i++)
		{
			itemNames [i].text = JsonParserScript.wcCarpetList[i].name;
			reqLevelDisplays [i].text = JsonParserScript.wcCarpetList[i].levelUnlock.ToString();
			levelRequired [i] = JsonParserScript.wcCarpetList[i].levelUnlock;

			altPrices [i] = JsonParserScript.wcCarpetList[i].altPrice;

			if (JsonParserScript.wcCarpetList[i].gems > 0) 
			{
				currencyDisplays [i].sprite = gemSprite;
				itemPrices [i].text = JsonParserScript.wcCarpetList[i].gems.ToString();
			} else 
			{
				currencyDisplays [i].sprite = coinSprite;
				itemPrices [i].text = JsonParserScript.wcCarpetList[i].price.ToString();
			}
		}
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item

		priceDisplayHolder.SetActive(true);
		lastUsedAdaptPanel = adaptToaletLookMenu;
		lastUsedAdaptPanel.SetActive(false);

		IsCurrentlyUsingItem ();
	}


	/////BEDROOM
	public void ManageBedroom_Wall(int id=0)
	{
		// Clears newLivingRoomWallsNo, the same counter ManageLivingroom_Wall clears, because both
		// browse walls and livingWallList. The equipped index is still saved separately for this
		// room, under bedroom_wall's name.
		newLivingRoomWallsNo = 0;
		dualItems = false;
		if (id == 0) {
			itemIdBeforeChange = currentItem = PlayerPrefs.GetInt (bedroom_wall.name);
		} else {
			itemIdBeforeChange = PlayerPrefs.GetInt (bedroom_wall.name);
			currentItem = id;
		}



		// A purchase key joins bedroom_wall's name with the sprite name, so buying a wall here
		// does not mark it owned in the living room, whose key uses livingRoom_wall's name.
		amount = walls.Length; //or livingRoom_wall.name or walls.name
		loadedSprites = new Sprite[amount];
		levelRequired = new int[amount];
		loadedSprites = walls;
		changesDisplayRenderer = bedroom_wall;


		for (int i = 0; i < itemDisplays.Length; i++) 
		{
			itemDisplays [i].SetActive (false);
		}
		for (int i = 0; i < amount; i++)
		{
			itemNames [i].text = JsonParserScript.livingWallList[i].name;
			reqLevelDisplays [i].text = JsonParserScript.livingWallList[i].levelUnlock.ToString();
			levelRequired [i] = JsonParserScript.livingWallList[i].levelUnlock;

			altPrices [i] = JsonParserScript.livingWallList[i].altPrice;

			if (JsonParserScript.livingWallList[i].gems > 0) 
			{
				currencyDisplays [i].sprite = gemSprite;
				itemPrices [i].text = JsonParserScript.livingWallList[i].gems.ToString();
			} else 
			{
				currencyDisplays [i].sprite = coinSprite;
				itemPrices [i].text = JsonParserScript.livingWallList[i].price.ToString();
			}
		}
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item

		priceDisplayHolder.SetActive(true);
		lastUsedAdaptPanel = adaptBedroomLookMenu;
		lastUsedAdaptPanel.SetActive(false);

		IsCurrentlyUsingItem ();
	}

	public void ManageBedroom_Lamp(int id = 0)
	{
		// Same single-layer flow, using bedroom_lamps, bedLampList and the bedroom_lamp key.
		newBedroomLampsNo = 0;
		dualItems = false;
		if (id == 0) {
			itemIdBeforeChange = currentItem = PlayerPrefs.GetInt (bedroom_lamp.name);
		} else {
			itemIdBeforeChange = PlayerPrefs.GetInt (bedroom_lamp.name);
			currentItem = id;
		}


		amount = bedroom_lamps.Length;
		loadedSprites = new Sprite[amount];
		levelRequired = new int[amount];
		loadedSprites = bedroom_lamps;
		changesDisplayRenderer = bedroom_lamp;

		for (int i = 0; i < itemDisplays.Length; i++) 
		{
			itemDisplays [i].SetActive (false);
		}
		for (int i = 0; i < amount; i++)
		{
			itemNames [i].text = JsonParserScript.bedLampList[i].name;
			reqLevelDisplays [i].text = JsonParserScript.bedLampList[i].levelUnlock.ToString();
			levelRequired [i] = JsonParserScript.bedLampList[i].levelUnlock;

			altPrices [i] = JsonParserScript.bedLampList[i].altPrice;

			if (JsonParserScript.bedLampList[i].gems > 0) 
			{
				currencyDisplays [i].sprite = gemSprite;
				itemPrices [i].text = JsonParserScript.bedLampList[i].gems.ToString();
			} else 
			{
				currencyDisplays [i].sprite = coinSprite;
				itemPrices [i].text = JsonParserScript.bedLampList[i].price.ToString();
			}
		}
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item

		priceDisplayHolder.SetActive(true);
		lastUsedAdaptPanel = adaptBedroomLookMenu;
		lastUsedAdaptPanel.SetActive(false);

		IsCurrentlyUsingItem ();
	}

	public void ManageBedroom_WallAsset(int id = 0)
	{
		// Same single-layer flow, using bedroom_wallAssets, bedWallassetsList and the
		// bedroom_wallAsset key.
		newBedroomWallAssetsNo = 0;
		dualItems = false;
		if (id == 0) {
			itemIdBeforeChange = currentItem = PlayerPrefs.GetInt (bedroom_wallAsset.name);
		} else {
			itemIdBeforeChange = PlayerPrefs.GetInt (bedroom_wallAsset.name);
			currentItem = id;
		}


		amount = bedroom_wallAssets.Length;
		loadedSprites = new Sprite[amount];
		levelRequired = new int[amount];
		loadedSprites = bedroom_wallAssets;
		changesDisplayRenderer = bedroom_wallAsset;

		for (int i = 0; i < itemDisplays.Length; i++) 
		{
			itemDisplays [i].SetActive (false);
		}
		for (int i = 0; i < amount; i++)
		{
			itemNames [i].text = JsonParserScript.bedWallassetsList[i].name;
			reqLevelDisplays [i].text = JsonParserScript.bedWallassetsList[i].levelUnlock.ToString();
			levelRequired [i] = JsonParserScript.bedWallassetsList[i].levelUnlock;

			altPrices [i] = JsonParserScript.bedWallassetsList[i].altPrice;

			if (JsonParserScript.bedWallassetsList[i].gems > 0) 
			{
				currencyDisplays [i].sprite = gemSprite;
				itemPrices [i].text = JsonParserScript.bedWallassetsList[i].gems.ToString();
			} else 
			{
				currencyDisplays [i].sprite = coinSprite;
				itemPrices [i].text = JsonParserScript.bedWallassetsList[i].price.ToString();
			}
		}
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item


		priceDisplayHolder.SetActive(true);
		lastUsedAdaptPanel = adaptBedroomLookMenu;
		lastUsedAdaptPanel.SetActive(false);

		IsCurrentlyUsingItem ();
	}

	public void ManageBedroom_Floor(int id = 0)
	{
		// Clears the living-room floor counter, shared because this category browses floors and
		// livingFloorList. The saved index is kept per room under bedroom_floor's name.
		newLivingroomFloorsNo = 0;
		dualItems = false;
		if (id == 0) {
			itemIdBeforeChange = currentItem = PlayerPrefs.GetInt (bedroom_floor.name);
		} else {
			itemIdBeforeChange = PlayerPrefs.GetInt (bedroom_floor.name);
			currentItem = id;
		}


		amount = floors.Length;
		loadedSprites = new Sprite[amount];
		levelRequired = new int[amount];
		loadedSprites = floors;
		changesDisplayRenderer = bedroom_floor;

		for (int i = 0; i < itemDisplays.Length; i++) 
		{
			itemDisplays [i].SetActive (false);
		}
		for (int i = 0; i < amount; i++)
		{
			itemNames [i].text = JsonParserScript.livingFloorList[i].name;
			reqLevelDisplays [i].text = JsonParserScript.livingFloorList[i].levelUnlock.ToString();
			levelRequired [i] = JsonParserScript.livingFloorList[i].levelUnlock;

			altPrices [i] = JsonParserScript.livingFloorList[i].altPrice;

			if (JsonParserScript.livingFloorList[i].gems > 0) 
			{
				currencyDisplays [i].sprite = gemSprite;
				itemPrices [i].text = JsonParserScript.livingFloorList[i].gems.ToString();
			} else 
			{
				currencyDisplays [i].sprite = coinSprite;
				itemPrices [i].text = JsonParserScript.livingFloorList[i].price.ToString();
			}
		}
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item


		priceDisplayHolder.SetActive(true);
		lastUsedAdaptPanel = adaptBedroomLookMenu;
		lastUsedAdaptPanel.SetActive(false);

		IsCurrentlyUsingItem ();
	}

	public void ManageBedroom_Bed(int id = 0)
	{
		newBedroomBedsNo = 0;
		// Two-layer category: the bed front is primary and the bed back follows by index, restored
		// in Start from the front's key.
		dualItems = true;
		if (id == 0) {
			itemIdBeforeChange = currentItem = PlayerPrefs.GetInt (bedroom_bedFront.name);
		} else {
			itemIdBeforeChange = PlayerPrefs.GetInt (bedroom_bedFront.name);
			currentItem = id;
		}


		amount = bedroom_bedFronts.Length;
		loadedSprites = new Sprite[amount];
		loadedSprites2 = new Sprite[amount];
		levelRequired = new int[amount];
		loadedSprites = bedroom_bedFronts;
		loadedSprites2 = bedroom_bedBacks;
		changesDisplayRenderer = bedroom_bedFront;
		changesDisplayRenderer2 = bedroom_bedBack;

		for (int i = 0; i < itemDisplays.Length; i++) 
		{
			itemDisplays [i].SetActive (false);
		}
		for (int i = 0; i < amount; i++)
		{
			itemNames [i].text = JsonParserScript.bedBedList[i].name;
			reqLevelDisplays [i].text = JsonParserScript.bedBedList[i].levelUnlock.ToString();
			levelRequired [i] = JsonParserScript.bedBedList[i].levelUnlock;

			altPrices [i] = JsonParserScript.bedBedList[i].altPrice;

			if (JsonParserScript.bedBedList[i].gems > 0) 
			{
				currencyDisplays [i].sprite = gemSprite;
				itemPrices [i].text = JsonParserScript.bedBedList[i].gems.ToString();
			} else 
			{
				currencyDisplays [i].sprite = coinSprite;
				itemPrices [i].text = JsonParserScript.bedBedList[i].price.ToString();
			}
		}
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item
		changesDisplayRenderer2.sprite = loadedSprites2 [currentItem];

		priceDisplayHolder.SetActive(true);
		lastUsedAdaptPanel = adaptBedroomLookMenu;
		lastUsedAdaptPanel.SetActive(false);

		IsCurrentlyUsingItem ();
	}

	public void ManageBedroom_Sheets(int id = 0)
	{
		newBedroomSheetsNo = 0;
		// Two-layer category: the sheet is primary and the pillow follows by index, so
		// bedroom_pillows needs at least as many sprites as bedroom_sheets.
		dualItems = true;
		if (id == 0) {
			itemIdBeforeChange = currentItem = PlayerPrefs.GetInt (bedroom_sheet.name);
		} else {
			itemIdBeforeChange = PlayerPrefs.GetInt (bedroom_sheet.name);
			currentItem = id;
		}


		amount = bedroom_sheets.Length;
		loadedSprites = new Sprite[amount];
		loadedSprites2 = new Sprite[amount];
		levelRequired = new int[amount];
		loadedSprites = bedroom_sheets;
		loadedSprites2 = bedroom_pillows;
		changesDisplayRenderer = bedroom_sheet;
		changesDisplayRenderer2 = bedroom_pillow;

		for (int i = 0; i < itemDisplays.Length; i++) 
		{
			itemDisplays [i].SetActive (false);
		}
		for (int i = 0; i < amount; i++)
		{
			itemNames [i].text = JsonParserScript.bedSheetsList[i].name;
			reqLevelDisplays [i].text = JsonParserScript.bedSheetsList[i].levelUnlock.ToString();
			levelRequired [i] = JsonParserScript.bedSheetsList[i].levelUnlock;

			altPrices [i] = JsonParserScript.bedSheetsList[i].altPrice;

			if (JsonParserScript.bedSheetsList[i].gems > 0) 
			{
				currencyDisplays [i].sprite = gemSprite;
				itemPrices [i].text = JsonParserScript.bedSheetsList[i].gems.ToString();
			} else 
			{
				currencyDisplays [i].sprite = coinSprite;
				itemPrices [i].text = JsonParserScript.bedSheetsList[i].price.ToString();
			}
		}
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item
		changesDisplayRenderer2.sprite = loadedSprites2 [currentItem];

		priceDisplayHolder.SetActive(true);
		lastUsedAdaptPanel = adaptBedroomLookMenu;
		lastUsedAdaptPanel.SetActive(false);

		IsCurrentlyUsingItem ();
	}


	/// <summary>
	/// Leaves a category without equipping. It shows the room panel again, hides the price view and
	/// currency bar, and writes the equipped index back to the primary renderer. The paired
	/// renderer is reset too when dualItems is set, and the drape when adaptDrapes is set. It then
	/// sets the Royal animation state for the restored sprite and refreshes the badges.
	/// </summary>
	public void RestoreLastUsedAdaptPanel() //BACK TO LAST ASSET VISITED
	{
		lastUsedAdaptPanel.SetActive(true);
		priceDisplayHolder.SetActive(false);
		LevelManagerScript.Instance.currencyDisplaysHolder.SetActive (false);

		//make sure the background is in default state
		changesDisplayRenderer.sprite = loadedSprites[itemIdBeforeChange];
		// The paired layers are reset from the same itemIdBeforeChange, which keeps them matched
		// with the primary layer.
		if (dualItems) 
		{
			changesDisplayRenderer2.sprite = loadedSprites2 [itemIdBeforeChange];
			if (adaptDrapes) {
				toalet_drape.sprite = toalet_drapes [itemIdBeforeChange];
			}

		}
 
		// This branch tests the sprite asset's name, while PreviousItem and NextItem test the item
		// name text that came from the JSON list.
		if (changesDisplayRenderer.sprite.name.StartsWith("Royal")) 
		{
			// Renderers without an Animator get null from GetComponent, and the exception is
			// swallowed here, so they are simply skipped.
			try {
                changesDisplayRenderer.GetComponent<Animator> ().enabled = true;
			} catch {
			}
		} 
		else 
		{
			// In this block the first failing line ends it. With an Animator and only three
			// children, the first three are zeroed and GetChild(3) throws, leaving the rest
			// untouched.
			try {
                changesDisplayRenderer.GetComponent<Animator> ().enabled = false;
                // Zero scale hides the first five children of the renderer when a non-Royal item
                // is shown.
                changesDisplayRenderer.transform.GetChild (0).localScale = Vector2.zero;
				changesDisplayRenderer.transform.GetChild (1).localScale = Vector2.zero;
				changesDisplayRenderer.transform.GetChild (2).localScale = Vector2.zero;
				changesDisplayRenderer.transform.GetChild (3).localScale = Vector2.zero;
				changesDisplayRenderer.transform.GetChild (4).localScale = Vector2.zero;
			} catch {
			}
		}

		// Clearing adaptDrapes keeps the next category from swapping the drape.
		adaptDrapes = false;
		// The opened category's counter was zeroed in its Manage method, so this call hides that
		// badge now.
		UpdateNumberDisplays();
	}

	/// <summary>
	/// Steps the preview back one item with wrap-around, updates the scene renderers and the Royal
	/// animation state, plays a browse sound, and then repeats IsCurrentlyUsingItem's lock and
	/// label logic inline. For example, with amount 4, index 0 becomes -1 and wraps to 3.
	/// </summary>
	public void PreviousItem()
	{
		// The old slot is hidden before the index changes. currentItem must therefore be valid
		// here, which holds after any Manage call.
		itemDisplays [currentItem].SetActive (false);
		currentItem--;
		// Only -1 needs wrapping, because each call moves one step from a valid index.
		if (currentItem == -1) //loop items
		{
			currentItem = amount - 1;
		}
		itemDisplays [currentItem].SetActive (true);
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item
		// The Royal check reads the displayed item name, which comes from the JSON data, so an
		// item is animated only when its listed name begins with "Royal".
		if (itemNames [currentItem].text.StartsWith("Royal"))
		{
			try {
                changesDisplayRenderer.GetComponent<Animator>().enabled = true;
			} catch {
			}
		} 
		else 
		{
			try {
                changesDisplayRenderer.GetComponent<Animator> ().enabled = false;
                changesDisplayRenderer.transform.GetChild (0).localScale = Vector2.zero;
				changesDisplayRenderer.transform.GetChild (1).localScale = Vector2.zero;
				changesDisplayRenderer.transform.GetChild (2).localScale = Vector2.zero;
				changesDisplayRenderer.transform.GetChild (3).localScale = Vector2.zero;
				changesDisplayRenderer.transform.GetChild (4).localScale = Vector2.zero;
			} catch {
			}
		}


		// The paired layer and the drape use the same currentItem, so loadedSprites2 and
		// toalet_drapes need at least amount entries while those flags are set.
		if (dualItems) 
		{
			changesDisplayRenderer2.sprite = loadedSprites2 [currentItem]; //refresh item
			if (adaptDrapes) {
				toalet_drape.sprite = toalet_drapes [currentItem];
			}
		}


		// The sound plays before the ownership check, so it plays on every step whatever the
		// item's state.
		AudioManager.Instance.PlayAssetBrowsingSound();


		
		//if you already bought(HasKey) or its free then:
		if (PlayerPrefs.HasKey (changesDisplayRenderer.name + loadedSprites [currentItem].name) || int.Parse(itemPrices [currentItem].text) == 0) 
		{
			// The same four-way decision as IsCurrentlyUsingItem: owned and equipped, owned only,
			// locked by level, or buyable.
			if (itemIdBeforeChange == currentItem) 
			{
				locks [currentItem].SetActive (false);
				clickToUse.SetActive (false);
				currentlyUsed.SetActive (true);
				//Text useing label text ("currentlyUsed") already bought but not used yet: (=>not the current item)
				itemPrices [currentItem].transform.parent.gameObject.SetActive (false);

			} 
			else 
			{
				locks [currentItem].SetActive (false);
				clickToUse.SetActive (true);
				currentlyUsed.SetActive (false);
				itemPrices [currentItem].transform.parent.gameObject.SetActive (true);
			}
		} 
		else //if its not bought then:
		{
			if (CoinAndLevelManager.currentLevel.level < levelRequired [currentItem])
			{
				locks [currentItem].SetActive (true);
				clickToUse.SetActive (false);
				currentlyUsed.SetActive (false);
				itemPrices [currentItem].transform.parent.gameObject.SetActive (true);
			} 
			else 
			{
				locks [currentItem].SetActive (false);
				clickToUse.SetActive (false);
				currentlyUsed.SetActive (false);
				itemPrices [currentItem].transform.parent.gameObject.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Mirror of PreviousItem, stepping forward. With amount 4, index 3 becomes 4 and wraps to 0.
	/// </summary>
	public void NextItem()
	{
		itemDisplays [currentItem].SetActive (false);
		currentItem++;
		// Only equality with amount is checked, which is enough because each call adds exactly
		// one.
		if (currentItem == amount) //loop items
		{
			currentItem = 0;
		}
		itemDisplays [currentItem].SetActive (true);
		changesDisplayRenderer.sprite = loadedSprites [currentItem]; //refresh item
		// As in PreviousItem, the Royal animation state follows the item name text, not the sprite
		// name.
		if (itemNames [currentItem].text.StartsWith("Royal"))
		{
			try {
				changesDisplayRenderer.GetComponent<Animator> ().enabled = true;
			} catch {
			}
		} else {
			try {
                changesDisplayRenderer.GetComponent<Animator> ().enabled = false;
                changesDisplayRenderer.transform.GetChild (0).localScale = Vector2.zero;
				changesDisplayRenderer.transform.GetChild (1).localScale = Vector2.zero;
				changesDisplayRenderer.transform.GetChild (2).localScale = Vector2.zero;
				changesDisplayRenderer.transform.GetChild (3).localScale = Vector2.zero;
				changesDisplayRenderer.transform.GetChild (4).localScale = Vector2.zero;
			} catch {
			}
		}

		// The paired layer and drape follow the same index as the primary renderer.
		if (dualItems) {
			changesDisplayRenderer2.sprite = loadedSprites2 [currentItem]; //refresh item
			if (adaptDrapes) {
				toalet_drape.sprite = toalet_drapes [currentItem];
			}
		}

		AudioManager.Instance.PlayAssetBrowsingSound();


		//if you already bought(HasKey) or its free then: 
		if (PlayerPrefs.HasKey (changesDisplayRenderer.name + loadedSprites [currentItem].name) || int.Parse(itemPrices [currentItem].text) == 0) 
		{
			// Same ownership and level decision as IsCurrentlyUsingItem and PreviousItem.
			if (itemIdBeforeChange == currentItem) 
			{
				locks [currentItem].SetActive (false);
				clickToUse.SetActive (false);
				currentlyUsed.SetActive (true);
				//Text useing label text ("currentlyUsed") already bought but not used yet: (=>not the current item)
				itemPrices [currentItem].transform.parent.gameObject.SetActive (false);
				
			} 
			else 
			{
				locks [currentItem].SetActive (false);
				clickToUse.SetActive (true);
				currentlyUsed.SetActive (false);
				itemPrices [currentItem].transform.parent.gameObject.SetActive (true);
			}
		} 
		else //if its not bought then:
		{
			if (CoinAndLevelManager.currentLevel.level < levelRequired [currentItem])
			{
				locks [currentItem].SetActive (true);
				clickToUse.SetActive (false);
				currentlyUsed.SetActive (false);
				itemPrices [currentItem].transform.parent.gameObject.SetActive (true);
			} 
			else 
			{
				locks [currentItem].SetActive (false);
				clickToUse.SetActive (false);
				currentlyUsed.SetActive (false);

				itemPrices [currentItem].transform.parent.gameObject.SetActive (true);
			}
		}
	}

	//THIS Method is used after each item is cycled .. whether the player are going to buy or use the items
	public void ShowBuyDialog()
	{ 
		//if you already bought(HasKey) or its free then:
		if (PlayerPrefs.HasKey (changesDisplayRenderer.name + loadedSprites [currentItem].name) || int.Parse(itemPrices [currentItem].text) == 0) 
		{
			// Items that are owned or free are equipped at once through UseItem, with no popup.
			UseItem ();                         //then TIME TO USE THE ITEM
		} 
		else //if its not bought yet then check the following:
		{
			// For an item that is not owned, the level is checked first, then the funds in the
			// item's currency. Only with enough funds does the shop popup open, and the purchase
			// itself happens later through BuyAndUnlockItem from that popup. For example, a gem
			// price of 20 with 15 gems shows the not-enough-gems notice, while 20 gems opens the
			// popup.
			if (CoinAndLevelManager.currentLevel.level >= levelRequired [currentItem]) 
			{
				// The price comes from the displayed text, so that text must stay a plain integer
				// or int.Parse throws.
				int itemPrice = int.Parse(itemPrices [currentItem].text);
				// A reference comparison against gemSprite decides the currency; the Manage method
				// set that sprite from the item's gems value.
				if (currencyDisplays [currentItem].sprite == gemSprite) //if using gem
				{
					if (CoinAndLevelManager.totalGems >= itemPrice) //if the player has money to buy the item then buy it
					{
						AudioManager.Instance.PlayClickSound ();
						PopUpManagerScript.Instance.ShowAdaptLookShopPopup (itemNames [currentItem].text, itemPrice.ToString (), true);
					} 
					else //if he has'NT money to buy the item then buy it
					{
						AudioManager.Instance.PlayClickSound ();
						PopUpManagerScript.Instance.ShowNotificationPopup ("Sorry, you dont have enought gems to buy this item!", false);
					}
				} 
				else 
				{
					if (CoinAndLevelManager.totalCoins >= itemPrice) //if the player has money to buy the item then buy it
					{
						AudioManager.Instance.PlayClickSound ();
						PopUpManagerScript.Instance.ShowAdaptLookShopPopup (itemNames [currentItem].text, itemPrice.ToString (), false);
					}
					else //if he has'NT money to buy the item then buy it
					{
						AudioManager.Instance.PlayClickSound ();
						PopUpManagerScript.Instance.ShowNotificationPopup ("Sorry, you dont have enought coins to buy this item!", false);
					}
				}
			} 
			else 
			{
				// A level below levelRequired ends here, whatever the player's funds are.
				ShowLevelNotHighEnoughMessage ();
			}
		}
	}


	/// <summary>
	/// Passes the current item's name, required level and alternative price to the locked-item
	/// popup. It depends on currentItem and the arrays loaded by the last Manage call.
	/// </summary>
	public void ShowLevelNotHighEnoughMessage()
	{
		AudioManager.Instance.PlayItemLockedtSound ();
		PopUpManagerScript.Instance.ShowLevelNotHighEnoughToBuy (itemNames [currentItem].text, levelRequired [currentItem].ToString (), altPrices[currentItem], true);
	}


	/// <summary>
	/// Marks the current item owned and moves the UI to click-to-use. It neither charges coins or
	/// gems nor equips the item; ShowBuyDialog then routes the next press to UseItem because the
	/// key now exists.
	/// </summary>
	public void BuyAndUnlockItem() //call this only from popup areas 
	{
		Debug.Log ("ITEM BOUGHT AND UNLOCKED");
		AudioManager.Instance.PlayItemBoughtSound ();
		// Ownership checks only use HasKey on this key, so the stored value of 1 is never read
		// back.
		PlayerPrefs.SetInt (changesDisplayRenderer.name + loadedSprites[currentItem].name, 1);
		Debug.Log(changesDisplayRenderer.name + loadedSprites[currentItem].name);

		locks [currentItem].SetActive (false);
		clickToUse.SetActive (true);
		currentlyUsed.SetActive (false);

		itemPrices [currentItem].transform.parent.gameObject.SetActive (true);
	}

	/// <summary>
	/// Equips the current item by saving currentItem. The scene renderers already show it from
	/// browsing, so nothing is redrawn here, and itemIdBeforeChange is reloaded by the next Manage
	/// call.
	/// </summary>
	public void UseItem() //call this only from popup areas
	{
		lastUsedAdaptPanel.SetActive (true);
		priceDisplayHolder.SetActive (false);
		AudioManager.Instance.PlayAssetEquipedSound ();
		// Only the primary renderer's name is written. Start restores the paired layers, such as
		// the wall front, bath back, drape, bed back and pillow, from this same key.
		PlayerPrefs.SetInt (changesDisplayRenderer.name, currentItem);
		adaptDrapes = false;
	}

	/// <summary>
	/// Room totals are plain sums of the static counters. The bedroom total adds lamps, wall assets,
	/// beds and sheets. The shared living-room wall and floor counters are not part of it.
	/// </summary>
	public static void CalculateTotalNewItems()
	{
		// For example, walls 2, chairs 1 and all other counters 0 give livingroomTotalNewITEMS 3.
		// The same walls counter raises the bedroom wall badge but does not count towards
		// bedroomTotalNewITEMS.
		livingroomTotalNewITEMS = newLivingRoomWallsNo + newLivingroomChairsNo + newLivingroomWindowsNo + newLivingroomFloorsNo + newLivingroomCarpetsNo + newLivingroomTvsNo + newLivingroomWallAssetsNo;
		kitchenTotalNewITEMS = newKitchenWallsNo + newKitchenFloorsNo + newKicthenFridgesNo + newKitchenWallAssetNo + newKitchenTableNo;
		toaletTotalNewITEMS = newToaletWallsNo + newToaletCarpetsNo +   newToaletDoorNo + newToaletWindowNo + newToaletBathNo + newToaletTilesNo;
		bedroomTotalNewITEMS = newBedroomLampsNo + newBedroomWallAssetsNo + newBedroomBedsNo + newBedroomSheetsNo;

	}

	/// <summary>
	/// Writes every counter under the same key Start reads. Being static, it runs without an
	/// instance, and it does not recompute totals; CloseAdaptLookMenu calls CalculateTotalNewItems
	/// just before it.
	/// </summary>
	public static void SaveNewItemsValues()
	{
		PlayerPrefs.SetInt("newLivingRoomWallsNo", newLivingRoomWallsNo); 
		PlayerPrefs.SetInt("newLivingroomChairsNo", newLivingroomChairsNo); 
		PlayerPrefs.SetInt("newLivingroomWindowsNo", newLivingroomWindowsNo);
		PlayerPrefs.SetInt("newLivingroomFloorsNo", newLivingroomFloorsNo);
		PlayerPrefs.SetInt("newLivingroomCarpetsNo", newLivingroomCarpetsNo);
		PlayerPrefs.SetInt("newLivingroomTvsNo", newLivingroomTvsNo);
		PlayerPrefs.SetInt("newLivingroomWallAssetsNo", newLivingroomWallAssetsNo);

		PlayerPrefs.SetInt("newKitchenWallsNo", newKitchenWallsNo); 
		PlayerPrefs.SetInt("newKitchenFloorsNo", newKitchenFloorsNo);
		PlayerPrefs.SetInt("newKicthenFridgesNo", newKicthenFridgesNo);
		PlayerPrefs.SetInt("newKitchenWallAssetNo", newKitchenWallAssetNo);
		PlayerPrefs.SetInt("newKitchenTableNo", newKitchenTableNo);
 
		PlayerPrefs.SetInt("newToaletWallsNo", newToaletWallsNo);
		PlayerPrefs.SetInt("newToaletDoorNo", newToaletDoorNo);
		PlayerPrefs.SetInt("newToaletWindowNo", newToaletWindowNo);
		PlayerPrefs.SetInt("newToaletBathNo", newToaletBathNo);
		PlayerPrefs.SetInt("newToaletTilesNo", newToaletTilesNo);
		PlayerPrefs.SetInt("newToaletCarpetsNo", newToaletCarpetsNo);

		PlayerPrefs.SetInt("newBedroomLampsNo", newBedroomLampsNo);
		PlayerPrefs.SetInt("newBedroomWallAssetsNo", newBedroomWallAssetsNo);
		PlayerPrefs.SetInt("newBedroomBedsNo", newBedroomBedsNo);
		PlayerPrefs.SetInt("newBedroomSheetsNo", newBedroomSheetsNo);

 
		// Save flushes all pending PlayerPrefs changes, including equipped indices and purchase
		// keys set earlier.
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Sets the Royal animation state at startup for the saved sprites on the renderers that can
	/// animate: the living room chair, window, carpet and TV, the toalet bath front, and the
	/// bedroom lamp, bed front and sheet. It looks for "Royal" anywhere in the sprite name with
	/// Contains, while browsing uses StartsWith. Each branch sits in a try so that a renderer
	/// missing an Animator or children is skipped.
	/// </summary>
	public void CheckIfRoyals()
	{
        
        // Reads the sprite Start just assigned. Without this call, a saved Royal item would keep
        // whatever Animator state the scene started with.
        if (livingRoom_chair.sprite.name.Contains("Royal"))
        {
            try
            {
                livingRoom_chair.GetComponent<Animator>().enabled = true;
            }
            catch
            {
            }
        } else
        {
            try
            {
                livingRoom_chair.GetComponent<Animator>().enabled = false;
		        livingRoom_chair.transform.GetChild(0).localScale = Vector2.zero;
		        livingRoom_chair.transform.GetChild(1).localScale = Vector2.zero;
		        livingRoom_chair.transform.GetChild(2).localScale = Vector2.zero;
		        livingRoom_chair.transform.GetChild(3).localScale = Vector2.zero;
		        livingRoom_chair.transform.GetChild(4).localScale = Vector2.zero;
            }
            catch
            {
            }
        }

        if (livingRoom_window.sprite.name.Contains("Royal"))
		{
			try {
				livingRoom_window.GetComponent<Animator> ().enabled = true;
			} catch {
			}
		} else {
            try
            {
			livingRoom_window.GetComponent<Animator>().enabled = false;
			livingRoom_window.transform.GetChild(0).localScale = Vector2.zero;
			livingRoom_window.transform.GetChild(1).localScale = Vector2.zero;
			livingRoom_window.transform.GetChild(2).localScale = Vector2.zero;
			livingRoom_window.transform.GetChild(3).localScale = Vector2.zero;
			livingRoom_window.transform.GetChild(4).localScale = Vector2.zero;
            }
            catch
            {
            }
        }
			
		if (livingRoom_carpet.sprite.name.Contains("Royal"))
		{
			try {
				livingRoom_carpet.GetComponent<Animator> ().enabled = true;
			} catch {
			}
		} else {
            try
            {
                livingRoom_carpet.GetComponent<Animator>().enabled = false;
                livingRoom_carpet.transform.GetChild(0).localScale = Vector2.zero;
                livingRoom_carpet.transform.GetChild(1).localScale = Vector2.zero;
                livingRoom_carpet.transform.GetChild(2).localScale = Vector2.zero;
                livingRoom_carpet.transform.GetChild(3).localScale = Vector2.zero;
                livingRoom_carpet.transform.GetChild(4).localScale = Vector2.zero;
            }
            catch
            {
            }
        }
			
		if (livingRoom_tv.sprite.name.Contains("Royal"))
		{
			try {
				livingRoom_tv.GetComponent<Animator> ().enabled = true;
			} catch {
			}
		} else {
            try
            {
                livingRoom_tv.GetComponent<Animator>().enabled = false;
                livingRoom_tv.transform.GetChild(0).localScale = Vector2.zero;
                livingRoom_tv.transform.GetChild(1).localScale = Vector2.zero;
                livingRoom_tv.transform.GetChild(2).localScale = Vector2.zero;
                livingRoom_tv.transform.GetChild(3).localScale = Vector2.zero;
                livingRoom_tv.transform.GetChild(4).localScale = Vector2.zero;
            }
            catch
            {
            }
        }
			
		//kitchen AND TOALET no prob - just check toalet
		if (toalet_bathFront.sprite.name.Contains("Royal"))
		{
			// The bath front is the only toalet renderer checked. The bath back and the drape are
			// not touched here.
			try {
				toalet_bathFront.GetComponent<Animator> ().enabled = true;
			} catch {
			}
		} else {
            try
            {
                toalet_bathFront.GetComponent<Animator>().enabled = false;
                toalet_bathFront.transform.GetChild(0).localScale = Vector2.zero;
                toalet_bathFront.transform.GetChild(1).localScale = Vector2.zero;
                toalet_bathFront.transform.GetChild(2).localScale = Vector2.zero;
                toalet_bathFront.transform.GetChild(3).localScale = Vector2.zero;
                toalet_bathFront.transform.GetChild(4).localScale = Vector2.zero;
            }
            catch
            {
                Debug.Log("some values are hardcoded");
            }
        }
			
		// Bedroom checks follow the same pattern: enable the Animator for Royal sprites, otherwise
		// disable it and zero the first five children.
		if (bedroom_lamp.sprite.name.Contains("Royal"))
		{
			try {
				bedroom_lamp.GetComponent<Animator> ().enabled = true;
			} catch {
			}
		} else {
            try
            {
                bedroom_lamp.GetComponent<Animator>().enabled = false;
                bedroom_lamp.transform.GetChild(0).localScale = Vector2.zero;
                bedroom_lamp.transform.GetChild(1).localScale = Vector2.zero;
                bedroom_lamp.transform.GetChild(2).localScale = Vector2.zero;
                bedroom_lamp.transform.GetChild(3).localScale = Vector2.zero;
                bedroom_lamp.transform.GetChild(4).localScale = Vector2.zero;
            }
            catch
            {
            }
        }
        
		// Only the bed front is checked, not the bed back paired with it.
		if (bedroom_bedFront.sprite.name.Contains("Royal"))
		{
			try {
				bedroom_bedFront.GetComponent<Animator> ().enabled = true;
			} catch {
			}
		} else {
			try {

                bedroom_bedFront.GetComponent<Animator>().enabled = false;
                bedroom_bedFront.transform.GetChild (0).localScale = Vector2.zero;
				bedroom_bedFront.transform.GetChild (1).localScale = Vector2.zero;
				bedroom_bedFront.transform.GetChild (2).localScale = Vector2.zero;
				bedroom_bedFront.transform.GetChild (3).localScale = Vector2.zero;
				bedroom_bedFront.transform.GetChild (4).localScale = Vector2.zero;
			} catch {
			}
		}
			
		// Only the sheet is checked, not the pillow paired with it.
		if (bedroom_sheet.sprite.name.Contains("Royal"))
		{
			try {
				bedroom_sheet.GetComponent<Animator> ().enabled = true;
			} catch {
			}
		} else {
            try
            {
                bedroom_sheet.GetComponent<Animator>().enabled = false;
                bedroom_sheet.transform.GetChild(0).localScale = Vector2.zero;
                bedroom_sheet.transform.GetChild(1).localScale = Vector2.zero;
                bedroom_sheet.transform.GetChild(2).localScale = Vector2.zero;
                bedroom_sheet.transform.GetChild(3).localScale = Vector2.zero;
                bedroom_sheet.transform.GetChild(4).localScale = Vector2.zero;
            }
            catch
            {
            }
        }


	}

}

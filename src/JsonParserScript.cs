/*
 * Reads the "Items" JSON text resource once per process into static item lists, grouped by room
 * and category, and a level table. On start it can also load scene build index 1 asynchronously
 * while updating a fill image and a percent label. Awake parses the data, and Start keeps the
 * object alive across scene loads and may begin the load. Static flags keep both the parse and the
 * scene load to a single run even when another instance of this component is created later. Food
 * is a plain serializable record of shop values.
 */
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class JsonParserScript : MonoBehaviour
{
    public bool LoadAsync;

    static JsonData _data;
    /// <summary>
    /// Static, so a later instance skips reparsing and the existing lists stay in place.
    /// </summary>
    static bool dataParsed = false;
    /// <summary>
    /// Set before the coroutine starts, so only the first instance with a fill image starts the
    /// scene load.
    /// </summary>
    static bool gameAlreadyStarted;

    public Image imageFill;
    public Text percentDisplay;

    static List<Level> levels;
    public static List<Item> livingTvList { get; private set; }
    public static List<Item> livingCarpetList { get; private set; }
    public static List<Item> livingWallList { get; private set; }
    public static List<Item> livingFloorList { get; private set; }
    public static List<Item> livingChairList { get; private set; }
    public static List<Item> livingWindowList { get; private set; }
    public static List<Item> livingWallAssetList { get; private set; }
    public static List<Item> kitchenWallList { get; private set; }
    public static List<Item> kitchenFridgeList { get; private set; }
    public static List<Item> kitchenTableList { get; private set; }
    public static List<Item> kitchenWallAssetsList { get; private set; }
    public static List<Item> kitchenFloorList { get; private set; }
    public static List<Item> wcWallList { get; private set; }
    public static List<Item> wcTileList { get; private set; }
    public static List<Item> wcTubList { get; private set; }
    public static List<Item> wcDoorList { get; private set; }
    public static List<Item> wcCarpetList { get; private set; }
    public static List<Item> bedLampList { get; private set; }
    public static List<Item> bedBedList { get; private set; }
    public static List<Item> bedSheetsList { get; private set; }
    public static List<Item> bedWallassetsList { get; private set; }
    public static List<Item> hatsList;
    public static List<Item> glassesList;
    public static List<Item> eyesList;


    public GameObject thisSceneCamera;

    void Awake()
    {
        // Writes "true" only when the key is absent, so a value already stored is kept.
        if (!PlayerPrefs.HasKey("FloatNotif"))
        {
            PlayerPrefs.SetString("FloatNotif", "true");
        }
        ParseData();
    }

    void Start()
    {


        // Without this, the single-mode load in LoadMainScene would unload this object and stop
        // its coroutine partway through.
        DontDestroyOnLoad(gameObject);
        // If there is no fill image, no progress UI is touched and no load is started. When
        // imageFill is set, percentDisplay is used without a null check.
        if (imageFill != null)
        {
            imageFill.fillAmount = 0;
            percentDisplay.text = "0%";
            // In a build, async loading is always forced on. In the editor, the Inspector value of
            // LoadAsync decides.
            if (!Application.isEditor)
            {
                LoadAsync = true;
            }
            if (LoadAsync && !gameAlreadyStarted)
            {
                gameAlreadyStarted = true;
                StartCoroutine(LoadMainScene());
            }
        }
    }
    /// <summary>
    /// Looks up by position in the parsed list, not by the stored level field. An index outside the
    /// list throws ArgumentOutOfRangeException.
    /// </summary>
    public static Level GetNextLevelRequirementsData(int level)
    {
        return levels[level];
    }
    void ParseData()
    {
        if (!dataParsed)
        {
            // If no TextAsset named Items exists under a Resources folder, the cast yields null
            // and reading text throws.
            TextAsset jsonTextFile = (TextAsset)Resources.Load("Items");

            _data = JsonMapper.ToObject(jsonTextFile.text);

            // LitJson matches keys case-sensitively, so each room and category string must match
            // the JSON exactly. A missing key throws.
            livingTvList = GetItems("living-room", "tv");
            livingCarpetList = GetItems("living-room", "carpet");
            livingWallList = GetItems("living-room", "wall");
            livingFloorList = GetItems("living-room", "floor");
            livingChairList = GetItems("living-room", "chair");
            livingWindowList = GetItems("living-room", "windows");
            livingWallAssetList = GetItems("living-room", "wallAssets");
            kitchenFridgeList = GetItems("kitchen", "fridge");
            kitchenTableList = GetItems("kitchen", "table");
            kitchenWallAssetsList = GetItems("kitchen", "wallassets");
            kitchenWallList = GetItems("kitchen", "wall");
            kitchenFloorList = GetItems("kitchen", "floor");
            wcWallList = GetItems("wc", "wall");
            wcTileList = GetItems("wc", "tile");
            wcTubList = GetItems("wc", "tub");
            wcDoorList = GetItems("wc", "door");
            wcCarpetList = GetItems("wc", "carpet");
            bedLampList = GetItems("bed-room", "lamp");
            bedBedList = GetItems("bed-room", "bed");
            bedSheetsList = GetItems("bed-room", "bedSheets");
            bedWallassetsList = GetItems("bed-room", "wallAssets");

            levels = GetLevels("Levels");

            dataParsed = true;
        }
    }

    IEnumerator LoadMainScene()
    {
        // Single mode unloads the current scenes once the new one activates.
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(1, LoadSceneMode.Single);
        asyncLoad.priority = 100;

        float temp = 0;
        while (!asyncLoad.isDone)
        {
            // Unity reports progress up to 0.9 until activation, so dividing by 0.9 rescales it to
            // 0..1. For example, progress 0.45 gives 0.5, which shows "50%".
            temp = asyncLoad.progress / .9f;
            imageFill.fillAmount = temp;
            percentDisplay.text = (Mathf.CeilToInt(temp * 100)).ToString() + "%";
            yield return null;
        }
        Debug.Log("DONE LOAD ASYNC " + asyncLoad.progress);
        System.GC.Collect();
    }

    List<Item> GetItems(string JLevel0, string JLevel1)
    {
        // Each array entry needs title, levelUnlock, price, gems and altPrice. The (int) casts
        // throw InvalidCastException if a value is not stored as a JSON integer.
        JsonData Jdata = _data[JLevel0][JLevel1];

        List<Item> items = new List<Item>();

        for (int i = 0; i < Jdata.Count; i++)
        {
            Item newItem = new Item();
            newItem.name = Jdata[i]["title"].ToString();
            newItem.levelUnlock = (int)Jdata[i]["levelUnlock"];
            newItem.price = (int)Jdata[i]["price"];
            newItem.gems = (int)Jdata[i]["gems"];
            newItem.altPrice = (int)Jdata[i]["altPrice"];
            items.Add(newItem);
        }
        return items;
    }

    List<Level> GetLevels(string JLevel0)
    {
        // Each level is a JSON array read by position as level, xpRequired, coinBonus, gemBonus.
        // For example, [3, 500, 100, 5] gives level 3, needing 500 XP, with 100 coins and 5 gems.
        JsonData Jdata = _data[JLevel0];

        List<Level> levels = new List<Level>();

        for (int i = 0; i < Jdata.Count; i++)
        {
            Level newItem = new Level();
            newItem.level = (int)Jdata[i][0];
            newItem.xpRequired = (int)Jdata[i][1];
            newItem.coinBonus = (int)Jdata[i][2];
            newItem.gemBonus = (int)Jdata[i][3];
            levels.Add(newItem);
        }
        return levels;
    }
}
/// <summary>
/// Serializable, so Unity saves these public fields and shows them in the Inspector when Food is
/// used as a field type.
/// </summary>
[System.Serializable]
public class Food
{
    public string Name;
    public bool useMultipleInShop;
    public Sprite icon;
    public int price;
    public int gems;
    public int restores;
    public int itemsOwned;
}

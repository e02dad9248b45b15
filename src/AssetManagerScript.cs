/*
 * Lets the player preview, buy and equip cosmetic items for the character. Clothes, fur and eyes
 * are textures put on shared materials, while hats and glasses are 3D models placed under a parent
 * transform. The chosen index is saved in PlayerPrefs under the target material's or model
 * parent's name, and ownership is saved under the item's Name with the value 1. Each AdaptX method
 * picks a list and a target, then calls ProcesImport, which sets the shared state that NextAsset,
 * PreviousAsset, ShowBuyDialog, BuyAndUnlockItem and UseItem read, so one AdaptX call must come
 * before those. The static new-item counters are loaded in Awake, zeroed when a category opens and
 * written back by SaveNewItemsValues.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry in a cosmetic list, serializable so it can be edited in the Inspector. Its index in
/// the list is the id that is saved, previewed and shown in the parallel UI arrays.
/// </summary>
[System.Serializable]
public class TextureAsset
{
    public string Name;
    /// <summary>
    /// For material lists this becomes the material's main texture. For model lists it is optional,
    /// and null keeps the prefab's own texture.
    /// </summary>
    public Texture2D texture;
    /// <summary>
    /// A non-null model on the first entry of a list makes ProcesImport treat the whole list as a
    /// model list.
    /// </summary>
    public GameObject model;
    /// <summary>
    /// A value of 0 makes ProcesImport mark the item as owned, so it is free and never locked.
    /// </summary>
    public int lvlRequired;
    public int price;
    /// <summary>
    /// When above 0 the item is priced and shown in gems, and price is ignored. Otherwise price in
    /// coins is shown.
    /// </summary>
    public int gems;
    /// <summary>
    /// Passed to the level-too-low popup in ShowLevelNotHighEnoughMessage.
    /// </summary>
    public int altPrice;
    /// <summary>
    /// Runtime flag only. It is set to true in ProcesImport and BuyAndUnlockItem and never set back
    /// to false in this class.
    /// </summary>
    public bool owned;

}


public class AssetManagerScript : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static AssetManagerScript Instance;

    public GameObject changeSplash;

    /// <summary>
    /// Each list index is also used to index assetHolders, assetNameDisplays, assetPriceDisplays,
    /// reqLvltDisplays, currencyDisplays and assetLocks, so those arrays must be at least as long
    /// as the longest list.
    /// </summary>
    public List<TextureAsset> clothesAssets;
    public List<TextureAsset> furAssets;
    public List<TextureAsset> eyesAssets;

    [Header("3D MODELS")]
    public Transform hatModelParent;
    /// <summary>
    /// Child i holds the local position, rotation and scale used for hat i, so it needs as many
    /// children as hatsAssets has entries.
    /// </summary>
    public Transform hatPositions;
    public List<TextureAsset> hatsAssets;

    /// <summary>
    /// Temporary parent for the glasses model while the glasses swap animation plays.
    /// </summary>
    public Transform hand;

    public Transform glassesModelParent;
    /// <summary>
    /// Child i gives the local transform for glasses i, in the same way as hatPositions.
    /// </summary>
    public Transform glassesPositions;
    public List<TextureAsset> glassesAssets;

    
    /// <summary>
    /// These materials are shared, and their names double as PlayerPrefs keys for the selected
    /// index, so renaming one loses the saved choice.
    /// </summary>
    public Material furMat;
    public Material eyeCap;
    public Material suitMat;
    public Material eyesMat;



    public GameObject adaptLookPanel;
    public GameObject adaptAssetsPanel;
    public GameObject inventoryPriceDisplayHolder;
    public GameObject assetPriceDisplayHolder;
    public GameObject useItemButton;
    public GameObject itemUsed;

    public GameObject[] assetHolders;
    public Text[] assetNameDisplays;
    public Text[] assetPriceDisplays;
    public Text[] reqLvltDisplays;
    public Image[] currencyDisplays;
    public GameObject[] assetLocks;


    /// <summary>
    /// Counters of unseen new items per category. They are static so other code can change them
    /// without a reference to the instance.
    /// </summary>
    public static int assetsTotalNewITEMS;
    public static int newSuitsNO;
    public static int newHatsNO;
    public static int newFurNO;
    public static int newGlassesNo;
    public static int newEyesNO;

    [Header("New Items Number Displays")]
    public GameObject totalNewAssetsDisplay;
    public GameObject newSuitsDisplay;
    public GameObject newHatsDisplay;
    public GameObject newFurDisplay;
    public GameObject newGlassesDisplay;
    public GameObject newEyesDisplay;

    /// <summary>
    /// True while the open category is a model list (hats or glasses), false for texture lists.
    /// </summary>
    private bool hasModel;

    /// <summary>
    /// The preview instance that is destroyed and recreated on every step through the list.
    /// </summary>
    private GameObject currentModel;

    private Transform importedPositions;

    /// <summary>
    /// The material being previewed. It is null for model categories.
    /// </summary>
    private Material matToAdapt;

    private Transform tmpModelParent;

    private List<TextureAsset> importedAssetList;
    /// <summary>
    /// Index of the previewed item in importedAssetList and in the parallel UI arrays.
    /// </summary>
    private int currentItem;

    /// <summary>
    /// Saved index when the category was opened. Matching it shows the itemUsed marker instead of
    /// the use button.
    /// </summary>
    private int itemIdBeforeChange;

    /// <summary>
    /// True only while the eyes category is open. Every other Adapt method and the panel methods
    /// reset it.
    /// </summary>
    public static bool adaptEyes;

    /// <summary>
    /// Category code: 0 clothes, 1 hats, 2 fur, 3 glasses, 4 eyes. NextAsset and PreviousAsset use
    /// it to choose the animation.
    /// </summary>
    private int importedListID;

    /// <summary>
    /// The key that UseItem writes currentItem to. ProcesImport sets it to the parent or material
    /// name.
    /// </summary>
    private string prefsKey = string.Empty;


    Vector3 transitionScale;

    /// <summary>
    /// Loads the counters (a missing key gives 0), shows the total badge, then equips the saved
    /// items so the character looks right before any menu is opened.
    /// </summary>
    private void Awake()
    {
        Instance = this;

        newSuitsNO  = PlayerPrefs.GetInt("newSuitsNO");
        newHatsNO   = PlayerPrefs.GetInt("newHatsNO");
        newFurNO    = PlayerPrefs.GetInt("newFurNO");
        newGlassesNo = PlayerPrefs.GetInt("newGlassesNo");
        newEyesNO   = PlayerPrefs.GetInt("newEyesNO");

        RefreshNewItemDisplays();

        EquipRightItems();
    }

    /// <summary>
    /// Shows each category badge only when its count is nonzero, with the number written into the
    /// badge's first child Text.
    /// </summary>
    void UpdateNumberDisplays()
    {
        if (newSuitsNO != 0)
        {
            newSuitsDisplay.SetActive(true);
            newSuitsDisplay.transform.GetChild(0).GetComponent<Text>().text = newSuitsNO.ToString();
        }else
        {
            newSuitsDisplay.SetActive(false);
        }


        if (newHatsNO!=0)
        {
            newHatsDisplay.SetActive(true);
            newHatsDisplay.transform.GetChild(0).GetComponent<Text>().text = newHatsNO.ToString();
        }else
        {
            newHatsDisplay.SetActive(false);
        }

        if (newFurNO != 0)
        {
            newFurDisplay.SetActive(true);
            newFurDisplay.transform.GetChild(0).GetComponent<Text>().text = newFurNO.ToString();
        }else
        {
            newFurDisplay.SetActive(false);
        }

        if (newGlassesNo !=0)
        {
            newGlassesDisplay.SetActive(true);
            newGlassesDisplay.transform.GetChild(0).GetComponent<Text>().text = newGlassesNo.ToString();
        }
        else
        {
            newGlassesDisplay.SetActive(false);
        }

        if (newEyesNO !=0 )
        {
            newEyesDisplay.SetActive(true);
            newEyesDisplay.transform.GetChild(0).GetComponent<Text>().text = newEyesNO.ToString();
        }else
        {
            newEyesDisplay.SetActive(false);
        }
    }


    /// <summary>
    /// Switches the scene to the customization screen with the category list. It hides the room
    /// holders, room menus, control panel and price holders, and shows the changing-room holder.
    /// UseItem also calls it to return here after equipping.
    /// </summary>
    public void ShowAdaptAssetPanel()
    {
        AdManager.HideBanner();
        
        adaptEyes = false;
        NativeADControl.HideNativeAd();

        AudioManager.Instance.PlayShoppingSound();

        LevelManagerScript.Instance.character.SetActive(true);
        LevelManagerScript.characterAnimator.Play("IddlePresvlacenje", 0, 0);

        adaptLookPanel.SetActive(true);


        LevelManagerScript.Instance.currencyDisplaysHolder.SetActive(false);

        adaptAssetsPanel.SetActive(true);

        InventoryManager.Instance.adaptLivngroomLookMenu.SetActive(false);

        InventoryManager.Instance.adaptKitchenLookMenu.SetActive(false);
        InventoryManager.Instance.adaptToaletLookMenu.SetActive(false);
        InventoryManager.Instance.adaptBedroomLookMenu.SetActive(false);

        LevelManagerScript.Instance.livingroomHolder.SetActive(false);
        LevelManagerScript.Instance.changeRoomHolder.SetActive(true);
        LevelManagerScript.Instance.toaletHolder.SetActive(false);
        LevelManagerScript.Instance.kitchenHolder.SetActive(false);
        LevelManagerScript.Instance.bedroomHolder.SetActive(false);

        LevelManagerScript.Instance.livingRoomMenu.SetActive(false);
        LevelManagerScript.Instance.kitchenMenu.SetActive(false);
        LevelManagerScript.Instance.toaletMenu.SetActive(false);
        LevelManagerScript.Instance.bedroomMenu.SetActive(false);

        LevelManagerScript.Instance.controlPanel.SetActive(false);


        

        inventoryPriceDisplayHolder.SetActive(false);

        assetPriceDisplayHolder.SetActive(false);

        changeSplash.SetActive(false);

        UpdateNumberDisplays();



        // Stops any recording and sets animator layer 1 to weight 0, so only the base layer drives
        // the character on this screen.
        LevelManagerScript.audioRecorderScript.ClickButtonStop();
        LevelManagerScript.characterAnimator.SetLayerWeight(1, 0);


    }

    /// <summary>
    /// Leaves a category without equipping. EquipRightItems puts back the saved textures and models
    /// over whatever was being previewed.
    /// </summary>
    public void CloseAdaptAssetsMenu()
    {
        adaptEyes = false;

        UpdateNumberDisplays();

        SaveNewItemsValues();

        EquipRightItems();

        // The camera zooms out only if the last category opened was eyes, matching the ZoomIn
        // played in AdaptEyes.
        if (matToAdapt == eyesMat)
        {
            Camera.main.GetComponent<Animator>().Play("ZoomOut", 0,0);
        }
    }

    /// <summary>
    /// Reverses ShowAdaptAssetPanel and returns to the living room.
    /// </summary>
    public void GoBackToLivingroo()
    {
        adaptLookPanel.SetActive(false);
        adaptAssetsPanel.SetActive(false);
        LevelManagerScript.Instance.currencyDisplaysHolder.SetActive(true);

        AudioManager.Instance.StopShoppingSound();

        LevelManagerScript.Instance.livingRoomMenu.SetActive(true);

        LevelManagerScript.Instance.livingroomHolder.SetActive(true);
        LevelManagerScript.Instance.changeRoomHolder.SetActive(false);


        LevelManagerScript.Instance.controlPanel.SetActive(true);
        RefreshNewItemDisplays();
        
        LevelManagerScript.characterAnimator.Play("ChooseRightState", 0, 0);

        // A pending level-up popup is shown instead of the banner ad, and the character is hidden
        // if LevelUpSceneScript.bruteforceOpen is set.
        if (LevelManagerScript.newLevelUpPopup != null)
        {
            LevelManagerScript.newLevelUpPopup.SetActive(true);
            if (LevelUpSceneScript.bruteforceOpen)
            {
                LevelManagerScript.Instance.character.SetActive(false);
            }
        }
        else
        {
            AdManager.ShowBanner();
        }

        NativeADControl.ShowNativeAd();
    }

    /// <summary>
    /// Rebuilds the character from saved indices and is called from Awake and CloseAdaptAssetsMenu.
    /// Textures go on the shared materials, so every renderer using them changes. For hats and
    /// glasses the old child is destroyed and the saved prefab is instantiated and placed using the
    /// matching positions child.
    /// </summary>
    public void EquipRightItems()
    {
        // Saved indexes are read with the material or parent name as the key. A missing key gives
        // 0, so index 0 is the default for each list, and each list must have at least one entry.
        // Shares the fur texture with the eye cap, keeping the eyelids the same colour as the
        // body.
        eyeCap.mainTexture = furMat.mainTexture = furAssets[PlayerPrefs.GetInt(furMat.name)].texture;

        suitMat.mainTexture = clothesAssets[PlayerPrefs.GetInt(suitMat.name)].texture;
        eyesMat.mainTexture = eyesAssets[PlayerPrefs.GetInt(eyesMat.name)].texture;


        //////Hat
        if (hatModelParent.childCount != 0)
        {
            // Only the first child is destroyed, so each parent is expected to hold at most one
            // model. Unity's Destroy finishes at the end of the frame.
            Destroy(hatModelParent.GetChild(0).gameObject);
        }

        // Example: a saved value of 2 picks hatsAssets[2] and hatPositions child 2.
        int hatId = PlayerPrefs.GetInt(hatModelParent.name);

        GameObject hatModel = Instantiate(hatsAssets[hatId].model);
        hatModel.transform.SetParent(hatModelParent);

        // Setting the texture through .material changes only this instance's renderer, not the
        // prefab's shared material.
        if (hatsAssets[hatId].texture != null)
        {
            hatModel.GetComponent<MeshRenderer>().material.mainTexture = hatsAssets[hatId].texture;
        }

        hatModel.transform.localPosition = hatPositions.GetChild(hatId).transform.localPosition;
        hatModel.transform.localRotation = hatPositions.GetChild(hatId).transform.localRotation;
        hatModel.transform.localScale = hatPositions.GetChild(hatId).transform.localScale;

        //////// Glasses

        if (glassesModelParent.childCount != 0)
        {
            Destroy(glassesModelParent.GetChild(0).gameObject);
        }

        int glassesId = PlayerPrefs.GetInt(glassesModelParent.name);

        GameObject glassesModel = Instantiate(glassesAssets[glassesId].model);
        glassesModel.transform.SetParent(glassesModelParent);

        if (glassesAssets[glassesId].texture != null)
        {
            glassesModel.GetComponent<MeshRenderer>().material.mainTexture = glassesAssets[glassesId].texture;
        }

        glassesModel.transform.localPosition = glassesPositions.GetChild(glassesId).transform.localPosition;
        glassesModel.transform.localRotation = glassesPositions.GetChild(glassesId).transform.localRotation;
        glassesModel.transform.localScale = glassesPositions.GetChild(glassesId).transform.localScale;



    }


    /// <summary>
    /// An id of 0 opens the category on the saved item, and any other id previews that item
    /// directly. Opening the category clears its new-item counter.
    /// </summary>
    public void AdaptClothes(int id = 0)
    {
        importedListID = 0;
        adaptEyes = false;
        
        newSuitsNO = 0;

        matToAdapt = suitMat;
        importedAssetList = clothesAssets;

        ProcesImport(id);
    }


    /// <summary>
    /// Same as AdaptClothes but for fur. Category 2 also makes NextAsset and PreviousAsset copy the
    /// fur texture onto eyeCap.
    /// </summary>
    public void AdaptFur(int id = 0)
    {
        importedListID = 2;

        adaptEyes = false;

        newFurNO = 0;

        matToAdapt = furMat;
        importedAssetList = furAssets;

        ProcesImport(id);
    }

    /// <summary>
    /// Besides the setup, it plays the eye animation on the character and zooms the camera in.
    /// UseItem or CloseAdaptAssetsMenu zooms it back out.
    /// </summary>
    public void AdaptEyes(int id = 0)
    {
        importedListID = 4;

        adaptEyes = true;

        newEyesNO = 0;

        matToAdapt = eyesMat;
        importedAssetList = eyesAssets;

        ProcesImport(id);

        LevelManagerScript.Instance.character.GetComponent<Animator>().Play("AdaptEyes",0,0);
        Camera.main.GetComponent<Animator>().Play("ZoomIn", 0, 0);

    }

    /// <summary>
    /// matToAdapt is cleared, and tmpModelParent and importedPositions are set, because
    /// ProcesImport reads them for model lists.
    /// </summary>
    public void AdaptHats(int id = 0)
    {
        importedListID = 1;

        adaptEyes = false;

        newHatsNO = 0;

        matToAdapt = null;
        tmpModelParent = hatModelParent;
        importedAssetList = hatsAssets;
        importedPositions = hatPositions;

        ProcesImport(id);
    }

    public void AdaptGlasses(int id = 0)
    {
        importedListID = 3;

        adaptEyes = false;

        newGlassesNo = 0;

        matToAdapt = null;
        tmpModelParent = glassesModelParent;
        importedAssetList = glassesAssets;
        importedPositions = glassesPositions;

        ProcesImport(id);
    }




    /// <summary>
    /// Sets up the chosen category. It decides between texture and model from the first entry,
    /// finds the model currently shown, works out currentItem, fills the labels for every entry,
    /// and applies the preview and lock for the current item.
    /// </summary>
    void ProcesImport(int id)
    {


        LevelManagerScript.Instance.currencyDisplaysHolder.SetActive(true);
        // Moves the character to the living-room position for the preview.
        LevelManagerScript.Instance.character.transform.position = LevelManagerScript.Instance.livingRoomPos;

        prefsKey = string.Empty;

        // Example: hatsAssets[0].model is set, so prefsKey becomes hatModelParent.name. For
        // furAssets it becomes furMat.name.
        if (importedAssetList[0].model != null)
        {
            hasModel = true;
            prefsKey = tmpModelParent.name;

            try
            {
                // When the parent has no child, the glasses are still in the hand (moved there by
                // Delay or ChangeGlassesParent), so that model is the one replaced further down.
                currentModel = tmpModelParent.GetChild(0).gameObject;
            }
            catch
            {
                currentModel = hand.GetChild(0).gameObject;
            }
        }
        else
        {
            hasModel = false;

            prefsKey = matToAdapt.name;

            currentModel = null;
        }

        // Hides every holder so that only the current item's holder is shown further down.
        for (int i = 0; i < assetHolders.Length; i++)
        {
            assetHolders[i].gameObject.SetActive(false);
        }


        // An id of 0 always means "the saved item", so item 0 cannot be requested explicitly.
        // Example: saved 3 and id 0 give currentItem 3 with the marker shown. Saved 3 and id 2
        // give currentItem 2 with the marker hidden.
        if (id == 0)
        {
            itemIdBeforeChange = currentItem = PlayerPrefs.GetInt(prefsKey);

            assetPriceDisplays[currentItem].transform.parent.gameObject.SetActive(false);
            assetLocks[currentItem].SetActive(false);

            itemUsed.SetActive(true);
        }
        else
        {
            currentItem = id;
            itemIdBeforeChange = PlayerPrefs.GetInt(prefsKey);

            if (id == itemIdBeforeChange)
            {
                itemUsed.SetActive(true);
            }
            else
            {
                itemUsed.SetActive(false);
            }
        }

        // Writes the name, level, currency and price for every entry. Example: gems 5 and price
        // 200 show "5" with the gem sprite, while gems 0 and price 200 show "200" with the coin
        // sprite.
        for (int i = 0; i < importedAssetList.Count; i++)
        {
            assetNameDisplays[i].text = importedAssetList[i].Name;
            reqLvltDisplays[i].text = importedAssetList[i].lvlRequired.ToString();
            
            if (importedAssetList[i].gems > 0)
            {
                currencyDisplays[i].sprite = InventoryManager.Instance.gemSprite;
                assetPriceDisplays[i].text = importedAssetList[i].gems.ToString();
            }
            else
            {
                currencyDisplays[i].sprite = InventoryManager.Instance.coinSprite;
                assetPriceDisplays[i].text = importedAssetList[i].price.ToString();
            }

            // An item counts as owned if its Name key holds 1 or it needs level 0.
            if (PlayerPrefs.GetInt(importedAssetList[i].Name) == 1 || importedAssetList[i].lvlRequired == 0)
            {
                importedAssetList[i].owned = true;
            }


        }

        assetHolders[currentItem].SetActive(true);

        useItemButton.SetActive(false);

        assetPriceDisplayHolder.SetActive(true);

        // Hides the category list while one category is being browsed.
        adaptAssetsPanel.SetActive(false);


        if (!hasModel)
        {
            matToAdapt.mainTexture = importedAssetList[currentItem].texture;
        }else
        {
            // Replaces the current model with a new instance of the selected prefab and copies the
            // local transform from the matching positions child.
            Destroy(currentModel);

            currentModel = Instantiate(importedAssetList[currentItem].model);
            currentModel.transform.SetParent(tmpModelParent);

            if (importedAssetList[currentItem].texture != null)
            {
                currentModel.GetComponent<MeshRenderer>().material.mainTexture = importedAssetList[currentItem].texture;
            }

            currentModel.transform.localPosition = importedPositions.GetChild(currentItem).transform.localPosition;
            currentModel.transform.localRotation = importedPositions.GetChild(currentItem).transform.localRotation;
            currentModel.transform.localScale = importedPositions.GetChild(currentItem).transform.localScale;

        }


        // The lock shows only when the level is too low and the item is not owned. Example:
        // lvlRequired 10, level 7 and not owned shows the lock. If the item is owned, no lock is
        // shown.
        if (importedAssetList[currentItem].lvlRequired > CoinAndLevelManager.currentLevel.level && !importedAssetList[currentItem].owned)
        {
            assetLocks[currentItem].SetActive(true);
        }else
        {
            assetLocks[currentItem].SetActive(false);
        }



    }


    /// <summary>
    /// Moves to the next item and wraps at the end. Example: with Count 6, index 5 becomes 6 and
    /// then 0. The owned and equipped item shows the marker with no price. An owned item that is
    /// not equipped shows the use button and price. An unowned item shows only the price.
    /// </summary>
    public void NextAsset()
    {
        assetHolders[currentItem].SetActive(false);

        currentItem++;

        if (currentItem == importedAssetList.Count)
        {
            currentItem = 0;
        }


        if (importedAssetList[currentItem].owned)
        {
            if (itemIdBeforeChange == currentItem)
            {
                itemUsed.SetActive(true);
                assetHolders[currentItem].SetActive(false);

                useItemButton.SetActive(false);

                assetPriceDisplays[currentItem].transform.parent.gameObject.SetActive(false);
            }
            else
            {
                itemUsed.SetActive(false);
                useItemButton.SetActive(true);
                assetPriceDisplays[currentItem].transform.parent.gameObject.SetActive(true);
            }


        }
        else
        {
            itemUsed.SetActive(false);
            useItemButton.SetActive(false);

            assetPriceDisplays[currentItem].transform.parent.gameObject.SetActive(true);
        }


        if (importedAssetList[currentItem].lvlRequired > CoinAndLevelManager.currentLevel.level && !importedAssetList[currentItem].owned)
        {
            assetLocks[currentItem].SetActive(true);
        }
        else
        {
            assetLocks[currentItem].SetActive(false);
        }

        assetHolders[currentItem].SetActive(true);



        if (!hasModel)
        {
            matToAdapt.mainTexture = importedAssetList[currentItem].texture;
        }
        else
        {
            Destroy(currentModel);

            currentModel = Instantiate(importedAssetList[currentItem].model);
            currentModel.transform.SetParent(tmpModelParent);

            if (importedAssetList[currentItem].texture != null)
            {
                currentModel.GetComponent<MeshRenderer>().material.mainTexture = importedAssetList[currentItem].texture;
            }

            currentModel.transform.localPosition = importedPositions.GetChild(currentItem).transform.localPosition;
            currentModel.transform.localRotation = importedPositions.GetChild(currentItem).transform.localRotation;
            currentModel.transform.localScale = importedPositions.GetChild(currentItem).transform.localScale;

        }


        ////ANIMACIJA

        if (importedListID == 0 || importedListID == 2)
        {
            if (!LevelManagerScript.characterAnimator.GetCurrentAnimatorStateInfo(0).IsName("assetpresvlacenje"))
            {
                LevelManagerScript.characterAnimator.Play("assetpresvlacenje", 0, 0);
            }
            
            // Fur also retextures the eye cap so the eyelids match the body, as in
            // EquipRightItems.
            if (importedListID == 2)
            {
                eyeCap.mainTexture = importedAssetList[currentItem].texture;
            }

        } else if (importedListID == 1 || importedListID == 4)
        {
            if (!LevelManagerScript.characterAnimator.GetCurrentAnimatorStateInfo(0).IsName("assetkape"))
            {
                LevelManagerScript.characterAnimator.Play("assetkape", 0, 0);
            }
            
        } else if (importedListID  == 3)
        {
            // Models whose name starts with "Empty" skip the swap animation. Instantiated names
            // keep the prefab name as a prefix, so this check still matches.
            if (!currentModel.name.StartsWith("Empty"))
            {
                changeSplash.SetActive(true);

            // The animation starts halfway through (normalized time 0.5), and Delay then takes
            // over the rest of the swap.
            LevelManagerScript.characterAnimator.Play("naocareOneKey", 0, 0.5f);
            StartCoroutine(Delay());
            }
        }
    }


    /// <summary>
    /// Waits until the end of the frame so the new instance exists, then moves it onto the hand and
    /// plays the follow-up animation. The splash is hidden after 0.5 seconds. ChangeGlassesParent
    /// moves the model between hand and parent.
    /// </summary>
    IEnumerator Delay()
    {
        yield return new WaitForEndOfFrame();
        currentModel.transform.SetParent(hand);

        LevelManagerScript.characterAnimator.Play("naocare", 0, 0);

        yield return new WaitForSeconds(0.5f);

        changeSplash.SetActive(false);
    }


    /// <summary>
    /// Mirror of NextAsset stepping backwards. Example: with Count 6, index 0 becomes -1 and wraps
    /// to 5. Here the lock is updated after the preview is applied.
    /// </summary>
    public void PreviousAsset()
    {
        assetHolders[currentItem].SetActive(false);

        currentItem--;

        if (currentItem == -1)
        {
            currentItem = importedAssetList.Count - 1;
        }



        if (importedAssetList[currentItem].owned)
        {
            if (itemIdBeforeChange == currentItem)
            {
                itemUsed.SetActive(true);
                assetHolders[currentItem].SetActive(false);

                useItemButton.SetActive(false);

                assetPriceDisplays[currentItem].transform.parent.gameObject.SetActive(false);
            }
            else
            {
                itemUsed.SetActive(false);
                useItemButton.SetActive(true);
                assetPriceDisplays[currentItem].transform.parent.gameObject.SetActive(true);
            }


        }
        else
        {
            itemUsed.SetActive(false);
            useItemButton.SetActive(false);

            assetPriceDisplays[currentItem].transform.parent.gameObject.SetActive(true);
        }


        assetHolders[currentItem].SetActive(true);
        if (!hasModel)
        {
            matToAdapt.mainTexture = importedAssetList[currentItem].texture;

        }
        else
        {
            Destroy(currentModel);

            currentModel = Instantiate(importedAssetList[currentItem].model);
            currentModel.transform.SetParent(tmpModelParent);

            if (importedAssetList[currentItem].texture != null)
            {
                currentModel.GetComponent<MeshRenderer>().material.mainTexture = importedAssetList[currentItem].texture;
            }

            currentModel.transform.localPosition = importedPositions.GetChild(currentItem).transform.localPosition;
            currentModel.transform.localRotation = importedPositions.GetChild(currentItem).transform.localRotation;
            currentModel.transform.localScale = importedPositions.GetChild(currentItem).transform.localScale;

        }

        if (importedAssetList[currentItem].lvlRequired > CoinAndLevelManager.currentLevel.level && !importedAssetList[currentItem].owned)
        {
            assetLocks[currentItem].SetActive(true);
        }
        else
        {
            assetLocks[currentItem].SetActive(false);
        }



        ////ANIMACIJA

        if (importedListID == 0 || importedListID == 2)
        {
            if (!LevelManagerScript.characterAnimator.GetCurrentAnimatorStateInfo(0).IsName("assetpresvlacenje"))
            {
                LevelManagerScript.characterAnimator.Play("assetpresvlacenje", 0, 0);
            }

                if (importedListID == 2)
                {
                    eyeCap.mainTexture = importedAssetList[currentItem].texture;

                }


            }
        else if (importedListID == 1 || importedListID == 4)
        {
            if (!LevelManagerScript.characterAnimator.GetCurrentAnimatorStateInfo(0).IsName("assetkape"))
            {
                LevelManagerScript.characterAnimator.Play("assetkape", 0, 0);
            }
            
        }
        else if (importedListID == 3)
        {
            if (!currentModel.name.StartsWith("Empty"))
            {
                changeSplash.SetActive(true);

            LevelManagerScript.characterAnimator.Play("naocareOneKey", 0, 0.5f);
            StartCoroutine(Delay());
            }
        }
    }

    /// <summary>
    /// An item is equipped straight away if any value is stored under its Name or its displayed
    /// price is 0. Otherwise the price and currency are read back from the UI that ProcesImport
    /// filled in. Example: a gem price of 5 with totalGems 3 shows the not-enough-gems notice.
    /// </summary>
    public void ShowBuyDialog()
    {
        if (PlayerPrefs.HasKey(importedAssetList[currentItem].Name) || int.Parse(assetPriceDisplays[currentItem].text) == 0)
        {
            UseItem();
        }
        else
        {
            if (CoinAndLevelManager.currentLevel.level >= importedAssetList[currentItem].lvlRequired)
            {
                // int.Parse requires the display text to be a plain integer, which ProcesImport
                // writes from gems or price.
                int itemPrice = int.Parse(assetPriceDisplays[currentItem].text);

            
                // The currency is chosen by comparing the sprite, so it matches what ProcesImport
                // assigned for this item.
                if (currencyDisplays[currentItem].sprite == InventoryManager.Instance.gemSprite)
                {
                    if (CoinAndLevelManager.totalGems >= itemPrice)
                    {
                        AudioManager.Instance.PlayClickSound();
                        PopUpManagerScript.Instance.ShowAdaptLookShopPopup(assetNameDisplays[currentItem].text,
                                                                                                    itemPrice.ToString(), true);
                    }
                    else
                    {
                        AudioManager.Instance.PlayClickSound();
                        PopUpManagerScript.Instance.ShowNotificationPopup("Sorry, you dont have enought gems to buy this item!", false);
                    }
                }
                else
                {
                    if (CoinAndLevelManager.totalCoins >= itemPrice)
                    {
                        AudioManager.Instance.PlayClickSound();
                        PopUpManagerScript.Instance.ShowAdaptLookShopPopup(assetNameDisplays[currentItem].text,
                                                                                                    itemPrice.ToString(),false);
                    }
                    else
                    {
                        AudioManager.Instance.PlayClickSound();
                        PopUpManagerScript.Instance.ShowNotificationPopup("Sorry, you dont have enought coins to buy this item!", false);
                    }
                }
            }
            else
            {
                ShowLevelNotHighEnoughMessage();
            }
        }
    }


    /// <summary>
    /// Shows the locked popup with the item's name, required level and altPrice.
    /// </summary>
    public void ShowLevelNotHighEnoughMessage()
    {
        AudioManager.Instance.PlayItemLockedtSound();
        PopUpManagerScript.Instance.ShowLevelNotHighEnoughToBuy(assetNameDisplays[currentItem].text, 
                                                     importedAssetList[currentItem].lvlRequired.ToString(),importedAssetList[currentItem].altPrice,true);
    }

    /// <summary>
    /// The preview is already applied, so saving currentItem under prefsKey makes EquipRightItems
    /// keep it later. The screen then goes back to the category list.
    /// </summary>
    public void UseItem()
    {
        

        AudioManager.Instance.PlayAssetEquipedSound();
        PlayerPrefs.SetInt(prefsKey, currentItem);

        if (matToAdapt == eyesMat)
        {
            Camera.main.GetComponent<Animator>().Play("ZoomOut", 0, 0);
        }

        ShowAdaptAssetPanel();
    }

    /// <summary>
    /// Records ownership as 1 under the item's Name, so later ShowBuyDialog calls equip it
    /// directly. It removes the lock and offers the use button.
    /// </summary>
    public void BuyAndUnlockItem()
    {
        Debug.Log("ITEM BOUGHT AND UNLOCKED");

        LevelManagerScript.characterAnimator.Play("assetkupi", 0, 0);
        AudioManager.Instance.PlayItemBoughtSound();
        PlayerPrefs.SetInt(importedAssetList[currentItem].Name, 1);

        importedAssetList[currentItem].owned = true;

        assetLocks[currentItem].SetActive(false);

        useItemButton.SetActive(true);

        itemUsed.SetActive(false);

        assetPriceDisplays[currentItem].transform.parent.gameObject.SetActive(true);
    }


    /// <summary>
    /// Writes all five counters and flushes PlayerPrefs so they survive a restart.
    /// </summary>
    public static void SaveNewItemsValues()
    {
        PlayerPrefs.SetInt("newSuitsNO", newSuitsNO);
        PlayerPrefs.SetInt("newHatsNO", newHatsNO);
        PlayerPrefs.SetInt("newFurNO", newFurNO);
        PlayerPrefs.SetInt("newGlassesNo", newGlassesNo);
        PlayerPrefs.SetInt("newEyesNO", newEyesNO);

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Recomputes the total and shows its badge only when it is nonzero.
    /// </summary>
    public void RefreshNewItemDisplays()
    {
        CalculateTotalNewItems();

        if (assetsTotalNewITEMS != 0)
        {
            totalNewAssetsDisplay.SetActive(true);
            totalNewAssetsDisplay.transform.GetChild(0).GetComponent<Text>().text = assetsTotalNewITEMS.ToString();
        }else
        {
            totalNewAssetsDisplay.SetActive(false);
        }

    }

    /// <summary>
    /// Example: suits 2, hats 0, fur 1, glasses 0 and eyes 3 give a total of 6.
    /// </summary>
    public static void CalculateTotalNewItems()
    {
        assetsTotalNewITEMS = newSuitsNO + newHatsNO + newFurNO + newGlassesNo + newEyesNO;
    }


    /// <summary>
    /// Acts only while glasses are open. It moves the single glasses model between
    /// glassesModelParent and the hand, keeping it as the first sibling so that GetChild(0) finds
    /// it here and in ProcesImport.
    /// </summary>
    public void ChangeGlassesParent()
    {
        
        if (importedAssetList == glassesAssets)
        {
            if (glassesModelParent.childCount > 0)
            {
                Transform child = glassesModelParent.GetChild(0);
                child.SetParent(hand);
                child.SetAsFirstSibling();
            }
            else
            {
                // When moving back to the parent, the local transform is restored from the
                // positions child for currentItem, because it was changed while the model was on
                // the hand.
                Transform child = hand.GetChild(0);
                child.SetParent(glassesModelParent);
                child.transform.localPosition = importedPositions.GetChild(currentItem).transform.localPosition;
                child.transform.localRotation = importedPositions.GetChild(currentItem).transform.localRotation;
                child.transform.localScale = importedPositions.GetChild(currentItem).transform.localScale;
                child.SetAsFirstSibling();
            }
        }
        
    }

}

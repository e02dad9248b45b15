/*
 * Builds and runs the popup shown when a level is reached. Init places the popup on the level
 * manager's canvas, clears old button wiring and fills the level, coin and gem bonus texts, then
 * calls GetUnlockedItems. GetUnlockedItems scans each furniture list in JsonParserScript and each
 * texture list in AssetManagerScript for the first entry unlocked at that level. For each match it
 * fills the next free slot with a name and a click chain that opens the matching panel, selects
 * the entry and hides the popup. The static LevelUpSceneScript.bruteforceOpen flag, set by Init,
 * decides whether new-item counters grow and what ActualyDestroyThisGameObject restores when OK
 * closes the popup, while the slot count ctrl also sets how many calls PlayWindSound stays silent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the popup's root object; Init's GetComponent&lt;RectTransform&gt; expects that object to
/// carry a RectTransform.
/// </summary>
public class LevelUpPopupScript : MonoBehaviour
{
    /// <summary>
    /// Cached in Init and used only there to reparent and fit the popup to the canvas.
    /// </summary>
    private RectTransform rectTransform;

    /// <summary>
    /// Label for each item slot, paired by index with itemButtons; both are filled from slot 0
    /// upward using ctrl.
    /// </summary>
    public Text[] itemNameDisplays;
    /// <summary>
    /// Slot buttons, all hidden in Init and shown again only for slots GetUnlockedItems fills. Each
    /// category fills at most one slot, so these arrays need as many entries as categories that can
    /// unlock at one level.
    /// </summary>
    public Button[] itemButtons;
    /// <summary>
    /// Furniture entries found for the level being shown, rebuilt as a new list on every
    /// GetUnlockedItems call.
    /// </summary>
    List<Item> unlockedItems;
    /// <summary>
    /// Texture assets (clothes, fur, eyes, hats, glasses) found for the level, kept apart from
    /// unlockedItems because they are a different type.
    /// </summary>
    List<TextureAsset> unlockedAssets;

    /// <summary>
    /// newLevelDisplay shows the level number; okButton gets its runtime handler in
    /// GetUnlockedItems.
    /// </summary>
    public Text newLevelDisplay;
    public Button okButton;

    /// <summary>
    /// gemDisplayHolder is switched off when the level's gem bonus is zero or less, so gemDisplay
    /// is only seen for a positive bonus.
    /// </summary>
    public Text coinBonusDisplay;
    public GameObject gemDisplayHolder;
    public Text gemDisplay;

    /// <summary>
    /// Number of slots filled so far, which is also the index of the next free slot; after
    /// GetUnlockedItems it equals the count of unlocked entries.
    /// </summary>
    int ctrl;
    /// <summary>
    /// Threshold for PlayWindSound, recomputed there as 5 minus ctrl on every call.
    /// </summary>
    int timesToskip;
    /// <summary>
    /// Calls to PlayWindSound since the last GetUnlockedItems, which sets it back to zero.
    /// </summary>
    int timesCalled;

    /// <summary>
    /// Prepares the popup for one level. With the default 0 it shows the player's current level
    /// from CoinAndLevelManager. Any other value shows that level's data from JsonParserScript and
    /// marks the popup as opened by force, so no new-item counter changes. The clearing steps must
    /// stay before GetUnlockedItems, because that method only adds listeners and never removes
    /// them.
    /// </summary>
    public void Init(int bruteForceOpenLevel = 0)
    {
        //center on window
        rectTransform = GetComponent<RectTransform>();
        // SetParent keeps the world transform, which can leave an odd scale, offsets and position
        // under the canvas. The next lines reset scale to one, zero both offsets so the rect
        // matches its anchors, and zero the local position.
        rectTransform.SetParent(LevelManagerScript.Instance.canvas);
        rectTransform.localScale = Vector3.one;
        rectTransform.offsetMax = Vector2.zero;
        rectTransform.offsetMin = Vector2.zero;
        rectTransform.transform.localPosition = Vector3.zero;

        // Clears every slot so a reused popup keeps no buttons or click handlers from an earlier
        // level; slots that GetUnlockedItems does not refill stay hidden.
        for (int i = 0; i < itemButtons.Length; i++)
        {
            itemButtons[i].onClick.RemoveAllListeners();
            itemButtons[i].gameObject.SetActive(false);
        }

        // Cleared here and re-added in GetUnlockedItems, so OK carries exactly one runtime handler
        // after each Init.
        okButton.onClick.RemoveAllListeners();

        // Zero is the marker for the normal path, so level 0 itself cannot be opened by force.
        if (bruteForceOpenLevel == 0)
        {
            // The static flag is set before GetUnlockedItems runs, because every category loop and
            // the OK handler read it.
            LevelUpSceneScript.bruteforceOpen = false;
            newLevelDisplay.text = CoinAndLevelManager.currentLevel.level.ToString();
            coinBonusDisplay.text = CoinAndLevelManager.currentLevel.coinBonus.ToString();
            // Example: a gem bonus of 3 shows the holder with the text 3; a bonus of 0 hides the
            // holder and leaves its text as it was.
            if (CoinAndLevelManager.currentLevel.gemBonus > 0)
            {
                gemDisplayHolder.SetActive(true);
                gemDisplay.text = CoinAndLevelManager.currentLevel.gemBonus.ToString();
            }
            else
            {
                gemDisplayHolder.SetActive(false);
            }
            // Passes on the same level that was just displayed, so the slots match the number
            // shown.
            GetUnlockedItems(CoinAndLevelManager.currentLevel.level);

        }
        else
        {
            // Forced open: the level comes from the argument, and its bonuses are read from
            // JsonParserScript's requirements data for that level, looked up again for each field.
            LevelUpSceneScript.bruteforceOpen = true;
            newLevelDisplay.text = bruteForceOpenLevel.ToString();
            coinBonusDisplay.text = JsonParserScript.GetNextLevelRequirementsData(bruteForceOpenLevel).coinBonus.ToString();
            if (JsonParserScript.GetNextLevelRequirementsData(bruteForceOpenLevel).gemBonus > 0)
            {
                gemDisplayHolder.SetActive(true);
                gemDisplay.text = JsonParserScript.GetNextLevelRequirementsData(bruteForceOpenLevel).gemBonus.ToString();
            }
            else
            {
                gemDisplayHolder.SetActive(false);
            }
            GetUnlockedItems(bruteForceOpenLevel);

        }
        // The banner stays hidden while the popup is up; only the normal close path in
        // ActualyDestroyThisGameObject shows it again.
        AdManager.HideBanner();
    }

    /// <summary>
    /// Fills the item slots for level _lvl. Each category list is scanned from its start, and only
    /// the first entry whose unlock level equals _lvl is taken, because of the break. Each category
    /// therefore gives at most one slot. For example, if only the living room carpet list and the
    /// hats list have entries for this level, slot 0 gets the carpet and slot 1 the hat. ctrl then
    /// ends at 2 and every other button stays hidden. Slot order follows the order of the loops
    /// below, not the data.
    /// </summary>
    private void GetUnlockedItems(int _lvl)
    {

        // OK closes and destroys the popup, while the item buttons only hide it through the
        // parameterless Destroy.
        okButton.onClick.AddListener(() =>
        {
            ActualyDestroyThisGameObject();
        });


        int _level = _lvl;

        // Both counters restart for each level, so slot filling begins at index 0 and
        // PlayWindSound counts afresh.
        ctrl = 0;
        timesCalled = 0;

        unlockedItems = new List<Item>();
        unlockedAssets = new List<TextureAsset>();

        //CHECK FOR LIVING ROOM ITEMS UNLOCKED
        for (int i = 0; i < JsonParserScript.livingTvList.Count; i++)
        {
            // A matched entry wires its slot with four handlers in this order: open the room
            // panel, select the entry by its index i, play the click sound, then hide the popup.
            // Hiding is added last, so the inventory calls are made first.
            if (JsonParserScript.livingTvList[i].levelUnlock == _level)
            {
                unlockedItems.Add(JsonParserScript.livingTvList[i]);

                // ctrl is the next free slot; it only moves on after the label below is set, so
                // button and label share one index.
                itemButtons[ctrl].gameObject.SetActive(true);

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ShowLivingroomOnLevelUP();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    // The lambda captures the loop variable i itself, not a copy of its value. It
                    // still holds the matching index only because the loop stops at the break
                    // below. Without that break, the handler would see whatever value i held when
                    // the loop ended.
                    InventoryManager.Instance.ManageLivingroom_TV(i);
                });


                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });
                
                itemButtons[ctrl].onClick.AddListener(()=>
                {
                    Destroy();
                });

                // Label and button share index ctrl, so this text sits on the slot just wired.
                itemNameDisplays[ctrl].text = JsonParserScript.livingTvList[i].name;
                ctrl++;
                // New-item counters grow only on a real level up; a forced open just shows what
                // the level unlocks.
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    InventoryManager.newLivingroomTvsNo++;
                }
                // Stops at the first match, which both limits this category to one slot and
                // freezes i for the closures above.
                break;
            }
        }
        // Same pattern for living room carpets and every list that follows; only the list, the
        // InventoryManager select method and the new-item counter change.
        for (int i = 0; i < JsonParserScript.livingCarpetList.Count; i++)
        {
            if (JsonParserScript.livingCarpetList[i].levelUnlock == _level)
            {
                unlockedItems.Add(JsonParserScript.livingCarpetList[i]);

                itemButtons[ctrl].gameObject.SetActive(true);

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ShowLivingroomOnLevelUP();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ManageLivingroom_Carpet(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });


                itemNameDisplays[ctrl].text = JsonParserScript.livingCarpetList[i].name;
                ctrl++;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    InventoryManager.newLivingroomCarpetsNo++;
                }
                break;
            }
        }
        // Living room walls; here the counter is bumped before ctrl++, which makes no difference,
        // since neither statement reads the other's value.
        for (int i = 0; i < JsonParserScript.livingWallList.Count; i++)
        {
            if (JsonParserScript.livingWallList[i].levelUnlock == _level)
            {
                unlockedItems.Add(JsonParserScript.livingWallList[i]);

                itemButtons[ctrl].gameObject.SetActive(true);

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ShowLivingroomOnLevelUP();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                
                {
                    InventoryManager.Instance.ManageLivingroom_Wall(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });

                itemNameDisplays[ctrl].text = JsonParserScript.livingWallList[i].name;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    InventoryManager.newLivingRoomWallsNo++;
                }
                ctrl++;
                break;
            }
        }
        for (int i = 0; i < JsonParserScript.livingFloorList.Count; i++)
        {
            if (JsonParserScript.livingFloorList[i].levelUnlock == _level)
            {
                unlockedItems.Add(JsonParserScript.livingFloorList[i]);

                itemButtons[ctrl].gameObject.SetActive(true);

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ShowLivingroomOnLevelUP();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ManageLivingroom_Floor(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });

                itemNameDisplays[ctrl].text = JsonParserScript.livingFloorList[i].name;
                ctrl++;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    InventoryManager.newLivingroomFloorsNo++;
                }
                break;
            }
        }
        for (int i = 0; i < JsonParserScript.livingChairList.Count; i++)
        {
            if (JsonParserScript.livingChairList[i].levelUnlock == _level)
            {
                unlockedItems.Add(JsonParserScript.livingChairList[i]);

                itemButtons[ctrl].gameObject.SetActive(true);

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ShowLivingroomOnLevelUP();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ManageLivingroom_Chair(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });

                itemNameDisplays[ctrl].text = JsonParserScript.livingChairList[i].name;
                ctrl++;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    InventoryManager.newLivingroomChairsNo++;
                }
                break;
            }
        }
        for (int i = 0; i < JsonParserScript.livingWindowList.Count; i++)
        {
            if (JsonParserScript.livingWindowList[i].levelUnlock == _level)
            {
                unlockedItems.Add(JsonParserScript.livingWindowList[i]);

                itemButtons[ctrl].gameObject.SetActive(true);

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ShowLivingroomOnLevelUP();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ManageLivingroom_Window(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });

                itemNameDisplays[ctrl].text = JsonParserScript.livingWindowList[i].name;
                ctrl++;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    InventoryManager.newLivingroomWindowsNo++;
                }
                break;
            }
        }
        // Living room wall assets are Item entries like the furniture above, so they join
        // unlockedItems, not unlockedAssets.
        for (int i = 0; i < JsonParserScript.livingWallAssetList.Count; i++)
        {
            if (JsonParserScript.livingWallAssetList[i].levelUnlock == _level)
            {
                unlockedItems.Add(JsonParserScript.livingWallAssetList[i]);

                itemButtons[ctrl].gameObject.SetActive(true);

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ShowLivingroomOnLevelUP();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                
                {
                    InventoryManager.Instance.ManageLivingroom_WallAseset(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });

                itemNameDisplays[ctrl].text = JsonParserScript.livingWallAssetList[i].name;
                ctrl++;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    InventoryManager.newLivingroomWallAssetsNo++;
                }
                break;
            }
        }

        //CHECK FOR KITCHEN ITEMS UNLOCKED
        for (int i = 0; i < JsonParserScript.kitchenFridgeList.Count; i++)
        {
            // Kitchen lists open the kitchen panel through ShowKitchenOnLevelUP before the
            // matching ManageKitchen call.
            if (JsonParserScript.kitchenFridgeList[i].levelUnlock == _level)
            {
                unlockedItems.Add(JsonParserScript.kitchenFridgeList[i]);

                itemButtons[ctrl].gameObject.SetActive(true);

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ShowKitchenOnLevelUP();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ManageKitchen_Fridge(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });

                itemNameDisplays[ctrl].text = JsonParserScript.kitchenFridgeList[i].name;
                ctrl++;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    InventoryManager.newKicthenFridgesNo++;
                }
                break;
            }
        }
        // Kitchen tables, selected through ManageKitchen_Table and counted in newKitchenTableNo.
        for (int i = 0; i < JsonParserScript.kitchenTableList.Count; i++)
        {
            if (JsonParserScript.kitchenTableList[i].levelUnlock == _level)
            {
                unlockedItems.Add(JsonParserScript.kitchenTableList[i]);

                itemButtons[ctrl].gameObject.SetActive(true);

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ShowKitchenOnLevelUP();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ManageKitchen_Table(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });

                itemNameDisplays[ctrl].text = JsonParserScript.kitchenTableList[i].name;
                ctrl++;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    InventoryManager.newKitchenTableNo++;
                }
                break;
            }
        }
        for (int i = 0; i < JsonParserScript.kitchenWallAssetsList.Count; i++)
        {
            if (JsonParserScript.kitchenWallAssetsList[i].levelUnlock == _level)
            {
                unlockedItems.Add(JsonParserScript.kitchenWallAssetsList[i]);

                itemButtons[ctrl].gameObject.SetActive(true);

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ShowKitchenOnLevelUP();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                
                {
                    InventoryManager.Instance.ManageKitchen_WallAsset(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });

                itemNameDisplays[ctrl].text = JsonParserScript.kitchenWallAssetsList[i].name;
                ctrl++;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    InventoryManager.newKitchenWallAssetNo++;
                }
                break;
            }
        }
        for (int i = 0; i < JsonParserScript.kitchenWallList.Count; i++)
        {
            if (JsonParserScript.kitchenWallList[i].levelUnlock == _level)
            {
                unlockedItems.Add(JsonParserScript.kitchenWallList[i]);

                itemButtons[ctrl].gameObject.SetActive(true);

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ShowKitchenOnLevelUP();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                
                {
                    InventoryManager.Instance.ManageKitchen_Wall(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });

                itemNameDisplays[ctrl].text = JsonParserScript.kitchenWallList[i].name;
                ctrl++;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    InventoryManager.newKitchenWallsNo++;
                }
                break;
            }
        }
        for (int i = 0; i < JsonParserScript.kitchenFloorList.Count; i++)
        {
            if (JsonParserScript.kitchenFloorList[i].levelUnlock == _level)
            {
                unlockedItems.Add(JsonParserScript.kitchenFloorList[i]);

                itemButtons[ctrl].gameObject.SetActive(true);

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ShowKitchenOnLevelUP();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ManageKitchen_Floor(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });


                itemNameDisplays[ctrl].text = JsonParserScript.kitchenFloorList[i].name;
                ctrl++;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    InventoryManager.newKitchenFloorsNo++;
                }
                break;
            }
        }

        //CHECK FOR WC ITEMS UNLOCKED
        for (int i = 0; i < JsonParserScript.wcTileList.Count; i++)
        {
            // Bathroom lists use ShowToaletOnLevelUP and the ManageToalet methods; tiles come
            // first, then the tub, door, walls and carpet.
            if (JsonParserScript.wcTileList[i].levelUnlock == _level)
            {
                unlockedItems.Add(JsonParserScript.wcTileList[i]);

                itemButtons[ctrl].gameObject.SetActive(true);

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ShowToaletOnLevelUP();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ManageToalet_Tiles(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });

                itemNameDisplays[ctrl].text = JsonParserScript.wcTileList[i].name;
                ctrl++;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    InventoryManager.newToaletTilesNo++;
                }
                break;
            }
        }
        for (int i = 0; i < JsonParserScript.wcTubList.Count; i++)
        {
            // The tub list feeds ManageToalet_Bathtub and the newToaletBathNo counter.
            if (JsonParserScript.wcTubList[i].levelUnlock == _level)
            {
                unlockedItems.Add(JsonParserScript.wcTubList[i]);

                itemButtons[ctrl].gameObject.SetActive(true);

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ShowToaletOnLevelUP();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ManageToalet_Bathtub(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });


                itemNameDisplays[ctrl].text = JsonParserScript.wcTubList[i].name;
                ctrl++;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    InventoryManager.newToaletBathNo++;
                }
                break;
            }
        }
        for (int i = 0; i < JsonParserScript.wcDoorList.Count; i++)
        {
            if (JsonParserScript.wcDoorList[i].levelUnlock == _level)
            {
                unlockedItems.Add(JsonParserScript.wcDoorList[i]);

                itemButtons[ctrl].gameObject.SetActive(true);

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ShowToaletOnLevelUP();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ManageToalet_Door(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });

                itemNameDisplays[ctrl].text = JsonParserScript.wcDoorList[i].name;
                ctrl++;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    InventoryManager.newToaletDoorNo++;
                }
                break;
            }
        }
        for (int i = 0; i < JsonParserScript.wcWallList.Count; i++)
        {
            if (JsonParserScript.wcWallList[i].levelUnlock == _level)
            {
                unlockedItems.Add(JsonParserScript.wcWallList[i]);

                itemButtons[ctrl].gameObject.SetActive(true);

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ShowToaletOnLevelUP();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ManageToalet_Walls(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();


                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });

                itemNameDisplays[ctrl].text = JsonParserScript.wcWallList[i].name;
                ctrl++;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    InventoryManager.newToaletWallsNo++;
                }
                break;
            }
        }
        for (int i = 0; i < JsonParserScript.wcCarpetList.Count; i++)
        {
            if (JsonParserScript.wcCarpetList[i].levelUnlock == _level)
            {
                unlockedItems.Add(JsonParserScript.wcCarpetList[i]);

                itemButtons[ctrl].gameObject.SetActive(true);

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ShowToaletOnLevelUP();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                
                {
                    InventoryManager.Instance.ManageToalet_Carpet(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });

                itemNameDisplays[ctrl].text = JsonParserScript.wcCarpetList[i].name;
                ctrl++;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    InventoryManager.newToaletCarpetsNo++;
                }
                break;
            }
        }

        //CHECK FOR BEDROOM ITEMS UNLOCKED
        for (int i = 0; i < JsonParserScript.bedLampList.Count; i++)
        {
            // Bedroom lists use ShowBedroomOnLevelUP and the ManageBedroom methods for lamps, beds
            // and sheets.
            if (JsonParserScript.bedLampList[i].levelUnlock == _level)
            {
                unlockedItems.Add(JsonParserScript.bedLampList[i]);

                itemButtons[ctrl].gameObject.SetActive(true);

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ShowBedroomOnLevelUP();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ManageBedroom_Lamp(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });

                itemNameDisplays[ctrl].text = JsonParserScript.bedLampList[i].name;
                ctrl++;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    InventoryManager.newBedroomLampsNo++;
                }
                break;
            }
        }
        for (int i = 0; i < JsonParserScript.bedBedList.Count; i++)
        {
            if (JsonParserScript.bedBedList[i].levelUnlock == _level)
            {
                unlockedItems.Add(JsonParserScript.bedBedList[i]);

                itemButtons[ctrl].gameObject.SetActive(true);

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ShowBedroomOnLevelUP();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ManageBedroom_Bed(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });


                itemNameDisplays[ctrl].text = JsonParserScript.bedBedList[i].name;
                ctrl++;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    InventoryManager.newBedroomBedsNo++;
                }
                break;
            }
        }
        for (int i = 0; i < JsonParserScript.bedSheetsList.Count; i++)
        {
            if (JsonParserScript.bedSheetsList[i].levelUnlock == _level)
            {
                unlockedItems.Add(JsonParserScript.bedSheetsList[i]);

                itemButtons[ctrl].gameObject.SetActive(true);

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ShowBedroomOnLevelUP();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    InventoryManager.Instance.ManageBedroom_Sheets(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });


                itemNameDisplays[ctrl].text = JsonParserScript.bedSheetsList[i].name;
                ctrl++;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    InventoryManager.newBedroomSheetsNo++;
                }
                break;
            }
        }

        //CHECK FOR ASSETS UNLOCKED
        for (int i = 0; i < AssetManagerScript.Instance.clothesAssets.Count; i++)
        {
            // Texture assets are matched on lvlRequired instead of levelUnlock, take their label
            // from Name and go into unlockedAssets. Their slot opens AssetManagerScript's adapt
            // panel and applies the asset by index, with the same capture of i as above.
            if (AssetManagerScript.Instance.clothesAssets[i].lvlRequired == _level)
            {
                unlockedAssets.Add(AssetManagerScript.Instance.clothesAssets[i]);

                itemButtons[ctrl].gameObject.SetActive(true);
                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AssetManagerScript.Instance.ShowAdaptAssetPanel();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AssetManagerScript.Instance.AdaptClothes(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });

                itemNameDisplays[ctrl].text = AssetManagerScript.Instance.clothesAssets[i].Name;
                ctrl++;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    // Asset counters live on AssetManagerScript, not InventoryManager, and are
                    // saved by AssetManagerScript.SaveNewItemsValues at the end of this method.
                    AssetManagerScript.newSuitsNO++;
                }
                break;
            }
        }

        // Fur, eyes, hats and glasses repeat the clothes block, each with its own Adapt method and
        // counter.
        for (int i = 0; i < AssetManagerScript.Instance.furAssets.Count; i++)
        {
            if (AssetManagerScript.Instance.furAssets[i].lvlRequired == _level)
            {
                unlockedAssets.Add(AssetManagerScript.Instance.furAssets[i]);

                itemButtons[ctrl].gameObject.SetActive(true);
                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AssetManagerScript.Instance.ShowAdaptAssetPanel();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AssetManagerScript.Instance.AdaptFur(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });

                itemNameDisplays[ctrl].text = AssetManagerScript.Instance.furAssets[i].Name;
                ctrl++;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    AssetManagerScript.newFurNO++;
                }
                break;
            }
        }

        for (int i = 0; i < AssetManagerScript.Instance.eyesAssets.Count; i++)
        {
            if (AssetManagerScript.Instance.eyesAssets[i].lvlRequired == _level)
            {
                unlockedAssets.Add(AssetManagerScript.Instance.eyesAssets[i]);

                itemButtons[ctrl].gameObject.SetActive(true);
                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AssetManagerScript.Instance.ShowAdaptAssetPanel();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AssetManagerScript.Instance.AdaptEyes(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });

                itemNameDisplays[ctrl].text = AssetManagerScript.Instance.eyesAssets[i].Name;
                ctrl++;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    AssetManagerScript.newEyesNO++;
                }
                break;
            }
        }

        for (int i = 0; i < AssetManagerScript.Instance.hatsAssets.Count; i++)
        {
            if (AssetManagerScript.Instance.hatsAssets[i].lvlRequired == _level)
            {
                unlockedAssets.Add(AssetManagerScript.Instance.hatsAssets[i]);

                itemButtons[ctrl].gameObject.SetActive(true);
                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AssetManagerScript.Instance.ShowAdaptAssetPanel();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AssetManagerScript.Instance.AdaptHats(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });

                itemNameDisplays[ctrl].text = AssetManagerScript.Instance.hatsAssets[i].Name;
                ctrl++;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    AssetManagerScript.newHatsNO++;
                }
                break;
            }
        }

        for (int i = 0; i < AssetManagerScript.Instance.glassesAssets.Count; i++)
        {
            if (AssetManagerScript.Instance.glassesAssets[i].lvlRequired == _level)
            {
                unlockedAssets.Add(AssetManagerScript.Instance.glassesAssets[i]);

                itemButtons[ctrl].gameObject.SetActive(true);
                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AssetManagerScript.Instance.ShowAdaptAssetPanel();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AssetManagerScript.Instance.AdaptGlasses(i);
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClickSound();
                });

                itemButtons[ctrl].onClick.AddListener(() =>
                {
                    Destroy();
                });

                itemNameDisplays[ctrl].text = AssetManagerScript.Instance.glassesAssets[i].Name;
                ctrl++;
                if (!LevelUpSceneScript.bruteforceOpen)
                {
                    AssetManagerScript.newGlassesNo++;
                }
                break;
            }
        }

       

        // Runs on both paths. On a forced open no per-category counter was touched above, so this
        // only recomputes and saves the values already held.
        InventoryManager.CalculateTotalNewItems();
        InventoryManager.SaveNewItemsValues();
        // An exception from either refresh is caught and ignored, so the code after it, ending
        // with AssetManagerScript.SaveNewItemsValues, still runs.
        try
        {
            LevelManagerScript.Instance.RefreshNewItemDisplays();
        }
        catch { }

        try
        {
            AssetManagerScript.Instance.RefreshNewItemDisplays();
        }
        catch { }

        // Saved last, after both refresh attempts, so a failing refresh cannot skip it.
        AssetManagerScript.SaveNewItemsValues();
    }

    /// <summary>
    /// Hides the popup instead of destroying it, leaving the object in the scene. Item buttons call
    /// this as their last handler.
    /// </summary>
    void Destroy()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// OK handler that ends the popup. A forced open hands control back to the level-up scene. It
    /// switches off the level manager canvas, turns on the scene's canvas, camera and settings, and
    /// re-enables camera scrolling. A normal level up instead shows the character again and
    /// restores the ad banner hidden in Init. Both paths play the click sound and destroy the popup
    /// object, which Unity removes at the end of the frame.
    /// </summary>
    public void ActualyDestroyThisGameObject()
    {
        if (LevelUpSceneScript.bruteforceOpen)
        {
            // This is the canvas Init parented the popup to; the popup itself is removed by the
            // Destroy call below.
            LevelManagerScript.Instance.canvas.gameObject.SetActive(false);
            LevelUpSceneScript.s_canvas.SetActive(true);
            LevelUpSceneScript.s_camera.SetActive(true);
            LevelUpSceneScript.scrollCamera = true;
            LevelUpSceneScript.s_settings.SetActive(true);
            AudioManager.Instance.PlayClickSound();
            // Resolves to UnityEngine.Object.Destroy, not the private Destroy() above, because
            // that one takes no argument.
            Destroy(gameObject);
        }
        else
        {
            AudioManager.Instance.PlayClickSound();
            // Only the normal path brings back the character and the banner.
            LevelManagerScript.Instance.character.SetActive(true);
            AdManager.ShowBanner();
            Destroy(gameObject);
        }

       
    }

    /// <summary>
    /// Plays the wind sound only once it has been called at least 5 minus ctrl times since
    /// GetUnlockedItems. Example: with 2 filled slots the threshold is 3, so calls 1 and 2 are
    /// silent and call 3 and every later call play. With 0 slots the first four calls are silent.
    /// With 5 or more slots the threshold is 0 or below, so every call plays.
    /// </summary>
    public void PlayWindSound()
    {
        // Recomputed on each call from the current ctrl, so it follows the slots filled by the
        // latest GetUnlockedItems.
        timesToskip = 5 - ctrl;
        timesCalled++;
        if (timesCalled >= timesToskip)
        {
            AudioManager.Instance.PlayWindSound();
        }

    }

    /// <summary>
    /// Despite its name, this plays AudioManager's spin sound, not the click sound.
    /// </summary>
    public void PlayClickSound()
    {
        AudioManager.Instance.PlaySpinSound();
    }
}

/*
 * Builds and runs the personal-items window: ShowInventoryPanel replaces any open copy with a
 * fresh prefab instance, wires its close, SHOP and repair-all buttons, registers it with
 * windowXMgr, finds the content table and fills it. PopulateInventoryPanel adds one listing per
 * owned asset, named by asset ID, so UpdateListing can find and rewrite a single listing later.
 * Repair and recycle follow a two-step flow: a Check or DeleteItem handler shows a confirmation
 * popup and tags its AcceptButton with the asset ID, then the matching Definitely handler changes
 * the player's data, refreshes the listings and closes the popup through windowZMgr. The
 * inventoryPanel and ContentTable fields are set by ShowInventoryPanel, so the other methods
 * depend on it having run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

// Controls the Inventory Panel and interactivity within it
public class GUIInventory : GUIWindowsPanels
{

    protected UIPanel ContentPanel;                 // References the Window Content Panel within the Inventory Panel
    /// <summary>
    /// The UIPanelX of the open inventory window. PopulateInventoryPanel searches it for the
    /// empty-state label, and the close handler passes it to the window manager.
    /// </summary>
    private UIPanelX inventoryPanel;
    protected UITable ContentTable;                 // Within the Window Content Panel, table for positioning the list items
    /// <summary>
    /// PopulateInventoryPanel picks one of the seven rank colours by Asset.Rank, 0 to 6. Any other
    /// rank leaves the ItemBG sprite at its prefab colour.
    /// </summary>
    protected Color Rank0 = GameColors.LightBlue;   // Display color for Common items
    protected Color Rank1 = GameColors.MidBlue;     // Display for Uncommon items
    protected Color Rank2 = Color.green;            // Display for Rare items
    protected Color Rank3 = Color.yellow;           // Display for Very Rare items
    protected Color Rank4 = Color.magenta;          // Display for Illustrious items
    protected Color Rank5 = Color.cyan;             // Display for Exceptional items
    protected Color Rank6 = Color.red;              // Display for Masterpiece items
    /// <summary>
    /// Used instead of every rank colour when the asset's DwarkItem flag is set.
    /// </summary>
    protected Color Dwark = GameColors.Purple;               // Display color for Dwark items

    /// <summary>
    /// Opens the Inventory (Personal Items) Panel
    /// </summary>
    public void ShowInventoryPanel()
    {
        // activate tutorial
        if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.openedInventory)
        {
            // Fires only while contextual tutorials are on and this step has not been recorded
            // yet.
            GameMain.Instance.tutorialController.ShowStep_openedInventory();
        }

        // special case: if the panel is already open, close it
        if (GameObject.Find("Inventory Panel") != null)
        {
            // The lookup uses the name assigned further down. Opening the window again therefore
            // closes the old instance first, which leaves a single copy on screen.
            GameObject deletePanel = GameObject.Find("Inventory Panel");
            GameMain.Instance.windowXMgr.ClosePanel(deletePanel.GetComponent<UIPanelX>());
        }


        // Resources.Load returns the prefab asset, and NGUITools.AddChild on the next line makes
        // the actual instance parented under mainPanel.
        GameObject InventoryPanel = (GameObject)Resources.Load("Panels/InventoryWindow");
        InventoryPanel = NGUITools.AddChild(mainPanel.gameObject, InventoryPanel);
        InventoryPanel.transform.localPosition = new Vector3(-505, 330, 50);

        // Add the close target
        InventoryPanel.name = "Inventory Panel";
        // Cached so that button targets, population and closing all use this instance.
        inventoryPanel = InventoryPanel.GetComponent<UIPanelX>();
        inventoryPanel.leftwindow = true;

        UIImageButton[] imagebuttons = InventoryPanel.GetComponentsInChildren<UIImageButton>();

        for (int i = 0; i < imagebuttons.Length; i++)
        {
            // Only the button named CloseButton is wired. It gets a close target pointing at this
            // window, and a click handler that also opens the Spacebook window.
            if (imagebuttons[i].name == "CloseButton")
            {
                GUIAttachCloseTarget target = imagebuttons[i].gameObject.AddComponent<GUIAttachCloseTarget>();
                target.closeXPanel = this.inventoryPanel;
                UIEventListener.Get(imagebuttons[i].gameObject).onClick = closeInventoryWindow;
            }
        }

        // Searched on the UIPanelX component, which belongs to the same instantiated window, so
        // these buttons come from the same tree as the image buttons above.
        UIButton[] buttons = inventoryPanel.GetComponentsInChildren<UIButton>();
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].name == "SHOPButton")
            {
                GUIAttachCloseTarget target = buttons[i].gameObject.AddComponent<GUIAttachCloseTarget>();
                target.closeXPanel = this.inventoryPanel;
                UIEventListener.Get(buttons[i].gameObject).onClick = closeInventoryOpenSHOP;

            }
            else if (buttons[i].name == "RepairAllBtn")
            {
                // Repair-all opens a confirmation popup first and does not repair anything
                // directly.
                UIEventListener.Get(buttons[i].gameObject).onClick = CheckRepairAll;
            }
        }


        // Add it to the panel

        GameMain.Instance.windowXMgr.AddPanel(inventoryPanel);

        // Populate the panel:

        // Get the window content panel
        UIPanel[] panels = inventoryPanel.GetComponentsInChildren<UIPanel>();

        // If more than one child panel is named WindowContentPanel, the last one found sets both
        // fields.
        for (int i = 0; i < panels.Length; i++)
        {
            if (panels[i].name == "WindowContentPanel")
            {
                ContentPanel = panels[i];
                ContentTable = panels[i].GetComponentInChildren<UITable>();
            }

        }

        // For each personal item, add a listing
        if (ContentTable != null)
        {
            // Skipped when no table was found, because PopulateInventoryPanel calls methods on
            // ContentTable.
            PopulateInventoryPanel();
        }
    }

    /// <summary>
    /// Update the 'effects' listing for a particular asset
    /// </summary>
    /// <param name="assetID"></param>
    public void UpdateListing(int assetID)
    {
        // Listings are found by GameObject name, which PopulateInventoryPanel sets to the asset ID.
        Asset shopAsset = GameMain.Instance.shopAssets.getAsset(assetID);
        // The shop asset supplies the reward and recurring definitions. The player's
        // CharacterAsset supplies the quantity and purchase date.
        CharacterAsset playerAsset = GameMain.Instance.thePlayer.GetMyAsset(assetID);
        // find the listing:
        for (int i = 0; i < ContentTable.transform.childCount; i++)
        {
            // Matches the name PopulateInventoryPanel gives each listing, the asset ID as a
            // string; for example, asset 12 is found as "12".
            if (ContentTable.transform.GetChild(i).name == assetID.ToString())
            {
                Transform myListing = ContentTable.transform.GetChild(i);

                UILabel[] labels = myListing.GetComponentsInChildren<UILabel>();
                foreach (UILabel label in labels)
                {
                    if (label.name == "Effects")
                    {
                        // ToUpper covers only the owned and effects part. The suffix added next
                        // keeps the casing that GetAssetDaysLeft returns.
                        label.text = ("Owned: " + playerAsset.Quantity + "\nEffects: " + GameMain.Instance.thePlayer.DisplayRewardText(shopAsset.Rewards)).ToUpper();
                        if (shopAsset.RecurringEffect)
                        {
                            label.text += " (" + GameMain.Instance.thePlayer.GetAssetDaysLeft(playerAsset) + ")";
                        }
                        else
                        {
                            label.text += " (ONE-OFF)";
                        }
                    }
                }

            }

        }
    }

    /// <summary>
    /// Populates the Inventory Panel using assets from the Player's myAssets list.
    /// </summary>
    public void PopulateInventoryPanel()
    {

        // Removes the current listings so that calling this again, after a repair or recycle,
        // rebuilds the list instead of adding duplicates.
        ContentTable.Clear();

        if (GameMain.Instance.thePlayer.myAssets.Count > 0)
        {
            // When items exist, the "EmptyLabel" placeholder is destroyed so it does not sit over
            // the listings.
            UILabel[] alllabels = inventoryPanel.GetComponentsInChildren<UILabel>();
            for (int i = 0; i < alllabels.Length; i++)
            {
                if (alllabels[i].name == "EmptyLabel")
                {
                    Destroy(alllabels[i].gameObject);

                }
            }
            // Populate the panel:
            // Go through everything the player has, and add a listing for it

            List<CharacterAsset> orderedList = new List<CharacterAsset>(GameMain.Instance.thePlayer.myAssets);
            // Sorts a copy by name, so the display is alphabetical while the player's myAssets
            // order stays unchanged.
            List<CharacterAsset> temp = orderedList.OrderBy(x => x.Name).ToList();

            foreach (CharacterAsset pAsset in temp)
            {
                // Each pass loads the listing prefab and instantiates it as a child of the table,
                // so the table can lay it out.
                GameObject inventoryItem = (GameObject)Resources.Load("Panels/Components/InventoryItem");
                inventoryItem = NGUITools.AddChild(ContentTable.gameObject, inventoryItem);
                // The listing's name is its asset ID, which is the key UpdateListing searches for.
                inventoryItem.name = pAsset.AssetID.ToString();
                // The z of -10 places the listing in front of the table along the depth axis.
                inventoryItem.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
                // The ID on the listing root is what onToolTip reads when the pointer hovers over
                // this listing.
                inventoryItem.AddComponent<GUIAttachID>().ID = pAsset.AssetID;
                // Looks up the shop definition for this owned asset. Name, rewards, rank, Dwark
                // flag and recurring flag all come from it.
                Asset a = GameMain.Instance.shopAssets.getAsset(pAsset.AssetID);
                UILabel[] labels = inventoryItem.GetComponentsInChildren<UILabel>();
                UISprite[] sprites = inventoryItem.GetComponentsInChildren<UISprite>();
                UISlicedSprite[] slicedSprites = inventoryItem.GetComponentsInChildren<UISlicedSprite>();
                UIEventListener.Get(inventoryItem).onHover = onToolTip;


                foreach (UILabel label in labels)
                {
                    if (label.name == "ItemNameLabel")
                    {
                        label.text = a.Name.ToUpper();
                    }
                    else if (label.name == "Effects")
                    {
                        label.text = ("Owned: " + pAsset.Quantity + "\nEffects: " + GameMain.Instance.thePlayer.DisplayRewardText(a.Rewards)).ToUpper();
                        if (a.RecurringEffect)
                        {
                            label.text += " (" + GameMain.Instance.thePlayer.GetAssetDaysLeft(pAsset) + ")";
                        }
                        else
                        {
                            label.text += " (ONE-OFF)";
                        }
                    }

                }

                for (int i = 0; i < slicedSprites.Length; i++)
                {
                    if (slicedSprites[i].name == "ItemBG")
                    {
                        // The Dwark colour takes precedence, and rank is only checked for other
                        // items.
                        if (a.DwarkItem)
                        {
                            slicedSprites[i].color = Dwark;
                        }
                        else
                        {
                            // For example, a non-Dwark asset with Rank 2 gets a green background,
                            // and Rank 6 gets red.
                            switch (a.Rank)
                            {
                                case 0:
                                    slicedSprites[i].color = Rank0;
                                    break;
                                case 1:
                                    slicedSprites[i].color = Rank1;
                                    break;
                                case 2:
                                    slicedSprites[i].color = Rank2;
                                    break;
                                case 3:
                                    slicedSprites[i].color = Rank3;
                                    break;
                                case 4:
                                    slicedSprites[i].color = Rank4;
                                    break;
                                case 5:
                                    slicedSprites[i].color = Rank5;
                                    break;
                                case 6:
                                    slicedSprites[i].color = Rank6;
                                    break;
                            }

                        }
                    }
                }
                for (int i = 0; i < sprites.Length; i++)
                {
                    if (sprites[i].name == "ItemPicture")
                    {
                        // The picture sprite is chosen by name, and the name is the asset ID
                        // string.
                        sprites[i].spriteName = a.AssetID.ToString();
                    }
                }
                UIButton[] buttons = inventoryItem.GetComponentsInChildren<UIButton>();
                for (int i = 0; i < buttons.Length; i++)
                {
                    if (buttons[i].name == "DeleteButton")
                    {
                        // For one-off items the delete button is moved to y = -65, keeping its x
                        // and z. Their repair button is destroyed below.
                        if (!a.RecurringEffect)
                        {
                            buttons[i].transform.localPosition = new Vector3(buttons[i].transform.localPosition.x, -65, buttons[i].transform.localPosition.z);
                        }
                        // Tags the delete button with the asset ID, which DeleteItem reads to
                        // build its confirmation popup.
                        buttons[i].gameObject.AddComponent<GUIAttachID>().ID = a.AssetID;
                        UIEventListener.Get(buttons[i].gameObject).onClick = DeleteItem;
                    }
                    else if (buttons[i].name == "RepairButton")
                    {
                        // Only items with a recurring effect can be repaired. On one-off items the
                        // repair button is removed from the listing.
                        if (a.RecurringEffect)
                        {
                            buttons[i].gameObject.AddComponent<GUIAttachID>().ID = a.AssetID;
                            UIEventListener.Get(buttons[i].gameObject).onClick = CheckRepairItem;

                        }
                        else
                        {
                            Destroy(buttons[i].gameObject);
                        }
                    }
                }
            }
        }
        else
        {
            // There are no items
            UILabel[] alllabels = inventoryPanel.gameObject.GetComponentsInChildren<UILabel>();
            for (int i = 0; i < alllabels.Length; i++)
            {
                if (alllabels[i].name == "EmptyLabel")
                {
                    // Shown only when the player owns no assets at all.
                    alllabels[i].text = "YOU HAVE NO NOTABLE PERSONAL ITEMS. WHY NOT USE THE S.H.O.P.?";

                }
            }
        }
        // Reposition the listings
        ContentTable.Reposition(true);
    }

    /// <summary>
    /// Hover handler for each listing. It builds the tooltip from the GUIAttachID set when the
    /// listing was created, and shows it on hover-in and hides it on hover-out.
    /// </summary>
    void onToolTip(GameObject go, bool show)
    {
        string txt;
        Asset a = GameMain.Instance.shopAssets.getAsset(go.GetComponent<GUIAttachID>().ID);

        // Looks up the player's copy only when the shop asset was found, and its days-left text is
        // used only for recurring items.
        CharacterAsset ca = a != null ? GameMain.Instance.thePlayer.GetMyAsset(a.AssetID) : null;

        if (a != null)
        {


            // The bracketed hex codes are NGUI colour tags that switch the label colour, so each
            // heading is tinted and its value is white.
            txt = "[4c98c8]Item:[ffffff] " + a.Name + "\n";
            txt += "[4c98c8]Description:[ffffff] " + a.Description + "\n";
            txt += "[4c98c8]Effects:[ffffff] ";
            // With rewards, the duration tag, either days left or ONE-OFF, comes first and the
            // reward text follows on the next line. Without rewards, only "NONE." is shown.
            if (a.Rewards.Count > 0)
            {
                if (a.RecurringEffect)
                {
                    txt += " (" + GameMain.Instance.thePlayer.GetAssetDaysLeft(ca) + ")\n";
                }
                else
                {
                    txt += " (ONE-OFF)\n";
                }

                txt += GameMain.Instance.thePlayer.DisplayRewardText(a.Rewards);
            }
            else
            {
                txt += "NONE.";
            }

        }
        else
        {
            txt = "ERROR: Item not found. ";
        }
        // Passing null hides the tooltip, so the text is shown only while show is true.
        UITooltip.ShowText(show ? txt : null);
    }


    /// <summary>
    /// Opens an Are You Sure Popup, DefinitelyDeleteItem is called if Accepted is Clicked.
    /// </summary>
    /// <param name="go">GameObject of a Delete 'X' Button</param>
    void DeleteItem(GameObject go)
    {
        int id = go.GetComponent<GUIAttachID>().ID;
        // IDs of -1 or below are ignored, and no popup appears.
        if (id > -1)
        {
            // The refund is worked out here only to show it in the message. DefinitelyDeleteItem
            // works it out again when the player confirms.
            int returnvalue = GameMain.Instance.thePlayer.RecycleAssetCost(id);
            UIPanel overlay = CreateOverlayPopup("ARE YOU SURE?", "ARE YOU SURE YOU WANT TO THROW " + GameMain.Instance.shopAssets.getAsset(id).Name.ToUpper() + " IN THE RECYCLOMAT?\n(YOU WILL EARN " + returnvalue + " KARMACREDS.)", true);

            // Setup the buttons...
            for (int i = 0; i < overlay.transform.childCount; i++)
            {
                Transform child = overlay.transform.GetChild(i);

                if (child.gameObject.name == "AcceptButton")
                {
                    // Copies the asset ID onto the popup's accept button, because the confirm
                    // handler only receives that button's GameObject.
                    child.gameObject.AddComponent<GUIAttachID>().ID = id;
                    UIEventListener.Get(child.gameObject).onClick = DefinitelyDeleteItem;
                }
            }
        }
    }

    /// <summary>
    /// Opens an Are You Sure Popup, DefinitelyRepairItem is called if Accepted is Clicked.
    /// </summary>
    /// <param name="go">GameObject of a Repair 'Wrench' Button</param>
    void CheckRepairItem(GameObject go)
    {
        int id = go.GetComponent<GUIAttachID>().ID;
        if (id > -1)
        {
            int returnvalue = GameMain.Instance.thePlayer.RepairAssetCost(id);
            CharacterAsset itemAsset = GameMain.Instance.thePlayer.GetMyAsset(id);
            // Measures time since the item was bought or last repaired, because the repair
            // handlers reset dateBought to the current station time.
            TimeSpan difference = GameMain.Instance.theStation.stationTime - itemAsset.dateBought;
            // Rounds down to whole days, so 0.9 days gives 0 and shows the "does not yet need
            // repair" notice, while 1.2 days gives 1 and moves on to the cost check.
            int totalDays = (int)Math.Floor(difference.TotalDays);
            if (totalDays == 0)
            {
                CreateNoticePopup("YOUR " + GameMain.Instance.shopAssets.getAsset(id).Name.ToUpper() + " DOES NOT YET NEED REPAIR.");
            }
            else if (GameMain.Instance.thePlayer.CheckKarmaCredsPurchase(returnvalue, true))
            {
                // Only reached when CheckKarmaCredsPurchase returns true for the repair cost.
                // Otherwise no confirmation appears.
                UIPanel overlay = CreateOverlayPopup("ARE YOU SURE?", "ARE YOU SURE YOU WANT TO REPAIR " + GameMain.Instance.shopAssets.getAsset(id).Name.ToUpper() + " FOR " + returnvalue + " KARMACREDS?", true);

                // Setup the buttons...
                for (int i = 0; i < overlay.transform.childCount; i++)
                {
                    Transform child = overlay.transform.GetChild(i);

                    if (child.gameObject.name == "AcceptButton")
                    {
                        child.gameObject.AddComponent<GUIAttachID>().ID = id;
                        UIEventListener.Get(child.gameObject).onClick = DefinitelyRepairItem;

                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds up RepairAssetCost over every owned asset. A total of zero shows a notice instead of a
    /// confirmation popup.
    /// </summary>
    void CheckRepairAll(GameObject go)
    {
        int totalCost = 0;
        foreach (CharacterAsset pAsset in GameMain.Instance.thePlayer.myAssets)
        {
            totalCost += GameMain.Instance.thePlayer.RepairAssetCost(pAsset.AssetID);
        }
        if (totalCost == 0)
        {
            CreateNoticePopup("YOU HAVE NO ITEMS WHICH NEED REPAIR.");
        }
        else if (GameMain.Instance.thePlayer.CheckKarmaCredsPurchase(totalCost, true))
        {
            // The popup quotes the total summed above, and DefinitelyRepairAll adds the cost up
            // again when the player confirms.
            UIPanel overlay = CreateOverlayPopup("ARE YOU SURE?", "ARE YOU SURE YOU WANT TO REPAIR ALL YOUR ITEMS FOR " + totalCost + " KARMACREDS?", true);

            // Setup the buttons...
            for (int i = 0; i < overlay.transform.childCount; i++)
            {
                Transform child = overlay.transform.GetChild(i);

                if (child.gameObject.name == "AcceptButton")
                {
                    // The repair-all accept button needs no asset ID, so no GUIAttachID is
                    // attached.
                    UIEventListener.Get(child.gameObject).onClick = DefinitelyRepairAll;

                }
            }
        }
    }
    /// <summary>
    /// Repairs and charges only assets whose shop definition has a recurring effect. The combined
    /// cost is spent in one transaction after the loop.
    /// </summary>
    void DefinitelyRepairAll(GameObject go)
    {
        int totalCost = 0;

        foreach (CharacterAsset pAsset in GameMain.Instance.thePlayer.myAssets)
        {
            Asset a = GameMain.Instance.shopAssets.getAsset(pAsset.AssetID);
            if (a.RecurringEffect)
            {
                // Each item's cost is added before its expired flag and purchase date are reset.
                totalCost += GameMain.Instance.thePlayer.RepairAssetCost(pAsset.AssetID);

                // Clearing expired and setting dateBought to now restarts the item's day count,
                // which CheckRepairItem measures from dateBought.
                pAsset.expired = false;
                pAsset.dateBought = GameMain.Instance.theStation.stationTime;
                UpdateListing(pAsset.AssetID);
            }
        }
        // One KarmaCreds charge covers every repaired item.
        GameMain.Instance.thePlayer.SpendKarmaCreds(totalCost, "Repaired All Inventory Items");

        // Refresh Panel
        PopulateInventoryPanel();

        // Get the 'stuff' to close THIS window. (could be the new one)
        UIPanel panel = NGUITools.FindInParents<UIPanel>(go);
        // The accept button sits inside the popup's panel, so searching up from it finds the
        // popup, which is closed through windowZMgr.
        GameMain.Instance.windowZMgr.ClosePanel(panel);
    }


    /// <summary>
    /// Attached to the 'Yes' Buuton of the 'Are you Sure' popup, from a repair item popup.
    /// </summary>
    /// <param name="go"></param>
    void DefinitelyRepairItem(GameObject go)
    {
        // Reads the ID copied onto the accept button by CheckRepairItem.
        int id = go.GetComponent<GUIAttachID>().ID;
        if (id != -1)
        {
            CharacterAsset itemAsset = GameMain.Instance.thePlayer.GetMyAsset(id);
            // Repair cost is read before dateBought is reset on the next lines.
            int cost = GameMain.Instance.thePlayer.RepairAssetCost(id);


            itemAsset.expired = false;
            itemAsset.dateBought = GameMain.Instance.theStation.stationTime;
            GameMain.Instance.thePlayer.SpendKarmaCreds(cost, "Repaired " + itemAsset.Name);
            // Rewrites only this item's effects label instead of rebuilding the whole list.
            UpdateListing(id);
            // Get the 'stuff' to close THIS window. (could be the new one)
            UIPanel panel = NGUITools.FindInParents<UIPanel>(go);
            GameMain.Instance.windowZMgr.ClosePanel(panel);
        }
    }

    /// <summary>
    /// Attached to the 'Yes' Button of the 'Are you Sure' popup, from a delete item popup.
    /// </summary>
    /// <param name="go"></param>
    void DefinitelyDeleteItem(GameObject go)
    {
        // Reads the ID copied onto the accept button by DeleteItem.
        int id = go.GetComponent<GUIAttachID>().ID;
        if (id != -1)
        {

            CharacterAsset itemAsset = GameMain.Instance.thePlayer.GetMyAsset(id);
            // The refund is worked out while the item is still in myAssets, before it is removed
            // on the next line.
            int returnvalue = GameMain.Instance.thePlayer.RecycleAssetCost(id);

            // Removes the owned entry from the player's list, and the KarmaCreds refund is added
            // afterwards.
            GameMain.Instance.thePlayer.myAssets.Remove(itemAsset);
            GameMain.Instance.thePlayer.GainKarmaCreds(returnvalue, "Recycled " + itemAsset.Name);
            // Refreshes the stats overlay so the new KarmaCreds balance shows.
            GameMain.Instance.peripheralInfoPanel.setDisplay();

            // Refresh Panel
            PopulateInventoryPanel();


            // Get the 'stuff' to close THIS window. (could be the new one)
            UIPanel panel = NGUITools.FindInParents<UIPanel>(go);
            // Closes the confirmation popup that holds the clicked accept button.
            GameMain.Instance.windowZMgr.ClosePanel(panel);
        }
    }

    /// <summary>
    /// Tells the gui controller to close the inventory panel
    /// </summary>
    void closeInventoryWindow(GameObject go)
    {
        // Closes this inventory window, clears the controller's showingInventory flag, and opens
        // the Spacebook window in its place.
        GameMain.Instance.windowZMgr.ClosePanel(inventoryPanel);
        GameMain.Instance.guiController.showingInventory = false;
        GameMain.Instance.guiController.OpenSpacebookWindow(go);

    }

    /// <summary>
    /// Tells the GUI Controller to handle the action both closing the inventory panel and opening SHOP
    /// </summary>
    void closeInventoryOpenSHOP(GameObject go)
    {
        // The GUI controller's SHOP launcher handles this button's click.
        GameMain.Instance.guiController.launchSHOPWindow(go);

    }


}

/*
 * Builds and runs an in-game shop window from prefabs. ShowShopPanel creates the window, wires its
 * buttons, finds the content and detail tables, shows the player's karma creds and then fills the
 * item list. PopulateSHOPPanel adds one row per eligible asset and tags it with a GUIAttachID
 * holding the AssetID. ShowDetails, onToolTip and BuyItem read that ID back to look the asset up
 * in shopAssets. The shopPanel, ContentTable and DetailsTable fields are set in ShowShopPanel and
 * must be set before the other methods run.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GUIShop : GUIWindowsPanels
{
	/// <summary>
	/// These are found by child panel name in ShowShopPanel. They keep their previous values if a
	/// loaded window lacks the named panels.
	/// </summary>
	protected UIPanel ContentPanel;
	protected UITable ContentTable;
	protected UITable DetailsTable;
	
	/// <summary>
	/// Row background colours chosen by SetAssetItemColour from an asset's Rank; Dwark overrides
	/// the rank colour for Dwark items.
	/// </summary>
	protected Color Rank0 = GameColors.LightBlue;
	protected Color Rank1 = GameColors.MidBlue;
	protected Color Rank2 = Color.green;
	protected Color Rank3 = Color.yellow;
	protected Color Rank4 = Color.white;
	protected Color Rank5 = Color.cyan;
	protected Color Rank6 = Color.red;
	protected Color Dwark = GameColors.Purple;
	
	/// <summary>
	/// The live window instance; closeSHOPWindow hands it to windowZMgr to close.
	/// </summary>
	private UIPanel shopPanel;
	
	public void ShowShopPanel()
	{
		GameMain.Instance.tutorialController.closeTutorialWindow(null);
		
		GameObject loadShopPanel = (GameObject)Resources.Load("Panels/SHOPWindow");
		// AddChild returns the new instance under mainPanel, so the variable now holds the clone
		// rather than the loaded prefab.
		loadShopPanel = NGUITools.AddChild(mainPanel.gameObject, loadShopPanel);
		loadShopPanel.name = "SHOPWindow";
		shopPanel = loadShopPanel.GetComponent<UIPanel>();
	
		UIImageButton[] ImageButtons = loadShopPanel.GetComponentsInChildren<UIImageButton>();
		for(int i = 0; i < ImageButtons.Length; i++)
		{
			if(ImageButtons[i].name == "Close Button")
			{
				// Both the small and the big close button get a close target pointing at this
				// panel and also call closeSHOPWindow, which refreshes the inventory if it is
				// showing.
				ImageButtons[i].gameObject.AddComponent<GUIAttachCloseTarget>().closePanel = loadShopPanel.GetComponent<UIPanel>();
				UIEventListener.Get(ImageButtons[i].gameObject).onClick = closeSHOPWindow;
			}
			else if(ImageButtons[i].name == "ScrollUp")
			{
				UIEventListener.Get(ImageButtons[i].gameObject).onClick = ScrollUp;
			}
			else if(ImageButtons[i].name == "ScrollDown")
			{
				UIEventListener.Get(ImageButtons[i].gameObject).onClick = ScrollDown;
			}
		}
		UIButton[] Buttons = loadShopPanel.GetComponentsInChildren<UIButton>();
		for(int i = 0; i < Buttons.Length; i++)
		{
			if(Buttons[i].name == "BigCloseButton")
			{
				Buttons[i].gameObject.AddComponent<GUIAttachCloseTarget>().closePanel = loadShopPanel.GetComponent<UIPanel>();
				UIEventListener.Get(Buttons[i].gameObject).onClick = closeSHOPWindow;
			} 
		}
		GameMain.Instance.windowZMgr.AddPanel(shopPanel);
		
		UIPanel[] panels = shopPanel.GetComponentsInChildren<UIPanel>();
		for(int i = 0; i < panels.Length; i++)
		{
			if(panels[i].name == "WindowContentPanel")
			{
				ContentPanel = panels[i];
				ContentTable = panels[i].GetComponentInChildren<UITable>();
			}
			else if(panels[i].name == "WindowDetailPanel")
			{
				DetailsTable = panels[i].GetComponentInChildren<UITable>();
			}
		}
		UILabel[] Labels = loadShopPanel.GetComponentsInChildren<UILabel>();
		foreach(UILabel lbl in Labels)
		{
			if(lbl.name == "KCLabel")
			{
				lbl.text = GameMain.Instance.thePlayer.WealthKarmaCreds.ToString();
			}
		}  
		
		// Without a WindowContentPanel no rows are built and no first item is selected.
		if(ContentPanel != null)
		{
			PopulateSHOPPanel();
		}
	}
	
	private void PopulateSHOPPanel()
	{
		foreach(Asset ass in GameMain.Instance.shopAssets.Assets)
		{
			// For example, a player with TotalRank 3 sees assets of rank 0 to 3, and a rank 4
			// asset is skipped.
			if(GameMain.Instance.thePlayer.TotalRank >= ass.Rank)
			{
				// This is equivalent to "not Dwark, or the station's special shop is on".
				if(!ass.DwarkItem || (ass.DwarkItem && GameMain.Instance.theStation.SpecialSHOPEnabled))
				{
			
					GameObject loadShopItem = (GameObject)Resources.Load("Panels/Components/SHOPItem");
					loadShopItem = NGUITools.AddChild(ContentTable.gameObject, loadShopItem);
					loadShopItem.transform.localPosition = new Vector3(0, 0, -2);
					// The asset ID stored here is the only link from a row back to its Asset.
					loadShopItem.AddComponent<GUIAttachID>().ID = ass.AssetID;
					
					UILabel[] Labels = loadShopItem.GetComponentsInChildren<UILabel>();
					UIEventListener.Get(loadShopItem).onHover = onToolTip;
					foreach(UILabel lbl in Labels)
					{
						if(lbl.name == "ItemNameLabel")
						{
							lbl.text = ass.Name.ToUpper();
						}
						else if(lbl.name == "KarmaCredsLabel")
						{
							// The price is prefixed with an NGUI colour tag: green if the check
							// passes, red otherwise. The check is called with false here, while
							// BuyItem calls it with true.
							int KarmaCostAmount = ass.PurchaseCostKarmaCreds;
							if(GameMain.Instance.thePlayer.CheckKarmaCredsPurchase(KarmaCostAmount, false))
							{
								lbl.text ="[01DF01]";
							}
							else
							{
								lbl.text = "[FF0000]";
							}
							lbl.text += KarmaCostAmount;
						}
					}   
				
					UIButton button = loadShopItem.GetComponent<UIButton>();
					UISlicedSprite[] sprites = loadShopItem.GetComponentsInChildren<UISlicedSprite>();
					UISprite[] rainbowSprites = loadShopItem.GetComponentsInChildren<UISprite>();
					UIEventListener.Get(button.gameObject).onClick = ShowDetails;

					for(int i = 0; i < sprites.Length; i++)
					{
						if(sprites[i].name == "ItemBG")
						{
							sprites[i].color = SetAssetItemColour(ass);
						}
					}
					for(int i = 0; i < rainbowSprites.Length; i++)
					{
						if(rainbowSprites[i].name == "ItemPicture")
						{
							// Sprites are looked up by the asset ID as text, so asset 7 uses
							// sprite "7".
							rainbowSprites[i].spriteName = ass.AssetID.ToString();
						}
					}
				}
			}
		}
		StartCoroutine("SelectFirstItem");
	}
	
	IEnumerator SelectFirstItem()
	{
		yield return new WaitForEndOfFrame();
		
		// This assumes at least one row was created; if the filter left the table empty, index 0
		// is out of range.
		ShowDetails(ContentTable.GetComponentsInChildren<GUIAttachID>()[0].gameObject);
	}
	
	private void ShowDetails(GameObject go)
	{
		//Reset Details Table
		for(int i = 0; i < DetailsTable.transform.childCount; i++)
		{
			// Destroy takes effect later in the frame, so childCount and the child indices stay
			// stable while this loop runs.
			UnityEngine.Object.Destroy(DetailsTable.transform.GetChild(i).gameObject);
		}
		//Reset Colour of Active;
		for(int i = 0; i < ContentTable.transform.childCount; i++)
		{
			UIButton button =  ContentTable.transform.GetChild(i).GetComponent<UIButton>();
			Asset ass = GameMain.Instance.shopAssets.getAsset(ContentTable.transform.GetChild(i).GetComponent<GUIAttachID>().ID);
			// Every row goes back to its rank colour first, so only the clicked row ends up
			// magenta.
			button.defaultColor = SetAssetItemColour(ass);
			button.UpdateColor(true, true);
		}
		//Set This Item Colour to Highlighted
		UIButton goButton = go.GetComponent<UIButton>();
		goButton.defaultColor = Color.magenta;
		goButton.UpdateColor(true, true);
			
		Asset thisass = GameMain.Instance.shopAssets.getAsset(go.GetComponent<GUIAttachID>().ID);
		// If the ID is not found, the detail pane stays empty after the reset above.
		if(thisass != null)
		{
			string ItemInfo = string.Empty;
			ItemInfo += "[4c98c8]Item:[ffffff] "+thisass.Name +"\n";
			ItemInfo += "[4c98c8]Description:[ffffff] "+thisass.Description +"\n";
			if(thisass.Consume)
				ItemInfo += "[4c98c8]CONSUMABLE.[ffffff]\n";
			else
				ItemInfo += "[4c98c8]Limit:[ffffff] "+thisass.OwnedLimit +" Item(s)\n";
			ItemInfo += "[4c98c8]Rank:[ffffff] "+thisass.Rank +"\n";
			ItemInfo += "[4c98c8]Effects:[ffffff] ";
			
			//CHECK: for rewards
			if(thisass.Rewards.Count > 0)
			{
				//build text based on types
				if(thisass.RecurringEffect)
				{
					// The detail text includes the AssetExpiry day count, while the tooltip only
					// says "Daily Effect".
					ItemInfo += "(Daily Effect for "+thisass.AssetExpiry+" days)\n";
				}
				else
				{
					ItemInfo += "(One-off)\n";
				}
				ItemInfo += GameMain.Instance.thePlayer.DisplayRewardText(thisass.Rewards);
			}
			else
			{
				ItemInfo += "NONE.\n";
			}

			GameObject loadShopItemInfo = (GameObject)Resources.Load("Panels/Components/SHOPItemInfo");
			loadShopItemInfo = NGUITools.AddChild(DetailsTable.gameObject, loadShopItemInfo);
			loadShopItemInfo.transform.localPosition = new Vector3(0, 0, -5);
				
			UILabel[] Labels = loadShopItemInfo.GetComponentsInChildren<UILabel>();
			UIButton button = loadShopItemInfo.GetComponentInChildren<UIButton>();
			foreach(UILabel lbl in Labels)
			{
				if(lbl.name == "Info")
				{
					lbl.text = ItemInfo;
				}
			}
			UISprite[] rainbowSprites = loadShopItemInfo.GetComponentsInChildren<UISprite>();
			for(int i = 0; i < rainbowSprites.Length; i++)
			{
				if(rainbowSprites[i].name == "ItemPicture")
				{
					rainbowSprites[i].spriteName = thisass.AssetID.ToString();
				}
			}
			// Checks run in order of rank, then one available action, then funds, and only the
			// first failure is shown. For example, a player of enough rank with no action left
			// sees "REQUIRES 1 ACTION" whatever their creds.
			if(GameMain.Instance.thePlayer.TotalRank >= thisass.Rank )
			{
				if(GameMain.Instance.CheckPlayerAction(1, false))
				{
					if(GameMain.Instance.thePlayer.CheckKarmaCredsPurchase(thisass.PurchaseCostKarmaCreds, false))
					{
						// The info object is recreated on every selection, so this button gets
						// exactly one ID tag per showing.
						button.gameObject.AddComponent<GUIAttachID>().ID = thisass.AssetID;
						UIEventListener.Get(button.gameObject).onClick = BuyItem;
						button.GetComponentInChildren<UILabel>().text = "BUY";
						button.isEnabled = true;
					}
					else
					{
						button.isEnabled  = false;
						button.GetComponentInChildren<UILabel>().text = "INSUFFICIENT FUNDS";
					}
				}
				else
				{
					button.isEnabled  = false;
					button.GetComponentInChildren<UILabel>().text = "REQUIRES 1 ACTION";
				}
			}
			else
			{
				button.isEnabled  = false;
				button.GetComponentInChildren<UILabel>().text = "AVAILABLE AT RANK "+thisass.Rank;
			}
		}
	}
	
	/// <summary>
	/// This builds the same text as ShowDetails; show being false passes null to hide the tooltip.
	/// </summary>
	private void onToolTip(GameObject go, bool show)
	{
		string ItemInfo;
		Asset thisass = GameMain.Instance.shopAssets.getAsset(go.GetComponent<GUIAttachID>().ID);
		if(thisass != null)
		{
			ItemInfo = "[4c98c8]Item:[ffffff] "+thisass.Name +"\n";
			ItemInfo += "[4c98c8]Description:[ffffff] "+thisass.Description +"\n";
			if(thisass.Consume)
				ItemInfo += "[4c98c8]CONSUMABLE.[ffffff]\n";
			else
				ItemInfo += "[4c98c8]Limit:[ffffff] "+thisass.OwnedLimit +" Item(s)\n";
			ItemInfo += "[4c98c8]Rank:[ffffff] "+thisass.Rank +"\n";
			ItemInfo += "[4c98c8]Effects:[ffffff] ";
			
			//CHECK: for rewards
			if(thisass.Rewards.Count > 0)
			{
				//build text based on types
				if(thisass.RecurringEffect)
				{
					ItemInfo += "(Daily Effect)\n";
				}
				else
				{
					ItemInfo += "(One-off)\n";
				}
				ItemInfo += GameMain.Instance.thePlayer.DisplayRewardText(thisass.Rewards);
			}
			else
			{
				ItemInfo += "NONE.\n";
			}
		}
		else
		{
			ItemInfo = "ERROR: Item not found.\n";
		}
		UITooltip.ShowText(show ? ItemInfo : null);
	}
	
	private void BuyItem(GameObject go)
	{
		// The action and funds are checked again at click time, because ShowDetails set the button
		// state earlier.
		if(GameMain.Instance.CheckPlayerAction())
		{
			Asset thisass = GameMain.Instance.shopAssets.getAsset(go.GetComponent<GUIAttachID>().ID);
			if(thisass != null)
			{
				// The && short-circuits, so the player's BuyItem runs only when the purchase check
				// with true succeeds.
				if(GameMain.Instance.thePlayer.CheckKarmaCredsPurchase(thisass.PurchaseCostKarmaCreds, true) && GameMain.Instance.thePlayer.BuyItem(thisass.AssetID))
				{
					string extraMessage = GameMain.Instance.thePlayer.DoRewards(thisass.Rewards, "S.H.O.P. Item");
					if(thisass.Consume)
					{
						// Asset IDs 1 and 2 take the food path, which also resets the player's
						// eating state.
						if(thisass.AssetID == 1 || thisass.AssetID == 2)
						{
							GameMain.Instance.guiController.windows.CreateNoticePopup("The S.H.O.P. provided you with a delicious order of Synthetic "+GameMain.Instance.flavour.GetFood()+"\n"+extraMessage);
							GameMain.Instance.thePlayer.HasEatenLately = true;
							GameMain.Instance.thePlayer.DaysSinceLastEaten = 0;
						}
						else
						{				
							GameMain.Instance.guiController.windows.CreateNoticePopup("You ordered and consumed item: "+thisass.Name+extraMessage);
						}
					}
					else
					{
						// The achievement fires on any non-consumable purchase once the owned
						// asset count is 6 or more.
						if(GameMain.Instance.thePlayer.myAssets.Count >= 6)
						{
							Steamworks.DoAchievement("ACH_MISC_SHOP");
						}
						GameMain.Instance.guiController.windows.CreateNoticePopup("You acquired item: "+thisass.Name+extraMessage);
					}
					// One player action is spent only after the purchase and its rewards have gone
					// through.
					GameMain.Instance.DoPlayerAction();
					
					closeSHOPWindow(this.gameObject);
					GameMain.Instance.peripheralInfoPanel.setDisplay();
				}
			}
		}
	}
	
	/// <summary>
	/// The go argument is ignored, so BuyItem can pass its own gameObject. GUIInventory must sit on
	/// the same object for the refresh.
	/// </summary>
	private void closeSHOPWindow(GameObject go)
	{
		GameMain.Instance.windowZMgr.ClosePanel(shopPanel);
		if(GameMain.Instance.guiController.showingInventory)
		{
			GetComponent<GUIInventory>().PopulateInventoryPanel();  
		}
	}
	
	/// <summary>
	/// Dwark items are checked before rank. Ranks 0 to 6 map to the fields above, and any other
	/// rank, such as 9, gets white.
	/// </summary>
	private Color SetAssetItemColour(Asset ass)
	{
		if(ass.DwarkItem)
		{
			return Dwark;
		}
		switch(ass.Rank)
		{
			case 0: return Rank0;
			case 1: return Rank1;
			case 2: return Rank2;
			case 3: return Rank3;
			case 4: return Rank4;
			case 5: return Rank5;
			case 6: return Rank6;
			default: return Color.white;
		}
	}
}

/*
 * Runs in-app purchasing as a single persistent instance: store purchases, restores of owned
 * items, configured free bonus items and SKUs granted through the cloud save, with one info window
 * for messages. Start waits two frames and then creates the IAPListener. Update polls until that
 * listener finishes initializing, then reacts to flags that the listener's callbacks set
 * (OnIAPPurchaseResult, OnIAPRestored, OnIAPRestoreFinished). Granted SKUs are applied through
 * IAPSku only while Player.IsInBase(); otherwise they are queued in currRestoreItems and applied
 * later from Update. The shared flags requestingPurchase and waitingForInitialize let only one
 * purchase run at a time and hold purchases back until initialization ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System;

class IAPManager : MonoBehaviour
{
	public GameObject infoWindow;
	public TextMesh infoWindowText;
	public GameObject infoWindowButtonClose;
	
	/// <summary>
	/// SKUs waiting to be applied. StepRestorePurchasedItems drains the list once the player is in
	/// the base and no initialization, restore or purchase is pending.
	/// </summary>
	protected List<string> currRestoreItems = new List<string>();
	/// <summary>
	/// Owned SKUs (non-consumables and restored items), kept without duplicates; on
	/// automatic-restore platforms they are requeued whenever the base scene loads and nothing is
	/// queued.
	/// </summary>
	protected List<string> restorePurchasedItems = new List<string>();
	
	protected static IAPManager instance;
	protected IAPListener iapListener;
	protected bool waitingForInitialize = false;
	protected bool waitingForRestore = false;
	protected bool restored = false;
	protected bool showRestoredInfo = false;
	
	protected bool requestingPurchase = false;
	protected Action<string> purchaseCallback = null;
	
	protected bool addFreeBonusItem = false;
	/// <summary>
	/// Pending "any item" bonuses: each one makes the next BuySku grant the chosen SKU for free
	/// instead of calling the store.
	/// </summary>
	protected int addNextFreeBonusItemsCnt = 0;
	
	/// <summary>
	/// Returns false when no SKU is configured, when a non-negative id is already marked used, or
	/// when the SKU is a known non-consumable that is already owned; if FindItem returns null, only
	/// the first two checks apply.
	/// </summary>
	public static bool HaveFreeBonusItem()
	{
		string sku = GetFreeBonusItemSku();
		int id = GetFreeBonusItemId();
		if(sku.Length==0)
			return false;
		if(id>=0 && Player.HaveUsedFreeBonusItem(id))
			return false;
		IAPSkuItem item = IAPSku.FindItem(sku);
		if(item!=null && !item.consumable && IAPSku.IsNonConsumablePurchased(sku))
			return false;
		return true;
	}
	
	/// <summary>
	/// The config value is space-separated with the id first and the SKU second, so "5 skuA" yields
	/// "skuA" here and 5 from GetFreeBonusItemId; fewer than two tokens yields empty.
	/// </summary>
	public static string GetFreeBonusItemSku()
	{
		string cfg_val = GameConfig.GetConfigValue("IAPFreeBonusItem");
		if(cfg_val.Length==0)
			return string.Empty;
		string[] items = cfg_val.Split(new char[]{' '});
		if(items.Length<2)
			return string.Empty;
		return items[1];
	}
	
	/// <summary>
	/// An id of "*" yields -1, which skips the per-id "used" tracking; a missing or one-token
	/// config yields 0.
	/// </summary>
	public static int GetFreeBonusItemId()
	{
		string cfg_val = GameConfig.GetConfigValue("IAPFreeBonusItem");
		if(cfg_val.Length==0)
			return 0;
		string[] items = cfg_val.Split(new char[]{' '});
		if(items.Length<2)
			return 0;
		if(items[0]=="*")
			return -1;
		return int.Parse(items[0]);
	}

	public static IAPManager Instance()
	{
		return instance;
	}

	public static void Log(string str)
	{
	}

	void Awake()
	{
		// The subscription happens before the duplicate check, so a duplicate also subscribes and
		// depends on OnDestroy to remove it.
		SceneManager.sceneLoaded += OnLevelLoaded;
		if( instance == null )
		{
			instance = this;
		}
		else
		{
			// Destroying the parent removes the duplicate's whole hierarchy, not just this
			// component.
			if(transform.parent)
				Destroy( transform.parent.gameObject );
			else
				Destroy( gameObject );
		}
	}
	
	void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnLevelLoaded;
		GameConfig.UnregisterConfigValuesDownloadedCallback(OnGameConfigUpdated);
		// Only the registered instance clears the static, so a destroyed duplicate leaves the live
		// one in place.
		if(instance==this)
			instance = null;
	}

	void Start()
	{
		StartCoroutine(StartYielded());
	}
	
	IEnumerator	StartYielded()
	{
		Log("IAP: Start");
		
		// Raised before the two-frame delay, so a BuySku made in the meantime waits and
		// CanShowManualRestoreButton stays false.
		waitingForInitialize = true;
		
		yield return null;
		yield return null;
		
		iapListener = new IAPListener();
		iapListener.Init();
		
		GameConfig.RegisterConfigValuesDownloadedCallback(OnGameConfigUpdated);
		
		HideInfoWindow();
	}
	
	void OnLevelLoaded(Scene scene, LoadSceneMode mode)
	{
		if(IsCurrentSceneBase())
		{
			CheckAddItemsFromCloud();
			// On automatic-restore platforms, entering the base re-applies every known owned item,
			// unless items are already queued.
			if(!IsManualRestore() && restorePurchasedItems.Count>0 && currRestoreItems.Count==0)
				currRestoreItems.AddRange(restorePurchasedItems);
		}
	}

	void Update()
	{
		// Runs once, when the listener reports it has finished, whether or not it succeeded; on
		// success the owned non-consumables are queued like restored items and the price labels
		// are refreshed.
		if(waitingForInitialize && iapListener!=null && iapListener.IsInitialized())
		{
			waitingForInitialize = false;

			if(iapListener.IsInitializedSuccess())
			{
				string[] owned_nonconsumables = iapListener.GetOwnedNonConsumables();
				for(int i=0; i<owned_nonconsumables.Length; i++)
					OnIAPRestored(owned_nonconsumables[i], false);
				UpdateIAPItemsPrices();
			}

			if(iapListener.IsInitialized())
				CheckAddItemsFromCloud();
		}
		
		if(waitingForRestore && restored)
			waitingForRestore = false;

		// Set by OnIAPRestoreFinished on manual-restore platforms; the result is shown here, on
		// the main update loop.
		if(showRestoredInfo)
		{
			showRestoredInfo = false;
			if(currRestoreItems.Count>0)
				ShowRestoredItemsInfo(currRestoreItems);
			else
				ShowInfoWindow(Trl.Get("tIAPManualRestoreMsgNoItems"),true);
		}

		// Queued items are applied only in the base, so OnPurchasedItem grants them instead of
		// queuing them again.
		if(!waitingForInitialize && !waitingForRestore && currRestoreItems.Count>0 && !requestingPurchase && IsCurrentSceneBase())
		{
			StepRestorePurchasedItems();
		}
		
		if(addFreeBonusItem)
		{
			// Waits until the info window is closed, so the bonus message does not overwrite the
			// purchase message that armed it.
			if(!infoWindow || !infoWindow.activeSelf)
			{
				addFreeBonusItem = false;
				
				if(HaveFreeBonusItem())
				{
					string sku = GetFreeBonusItemSku();
					int id = GetFreeBonusItemId();
					// An id of -1 is never marked used, so HaveFreeBonusItem's per-id check never
					// blocks it.
					if(id>=0)
					{
						Player.SetUsedFreeBonusItem(id);
					}
					// A SKU of "*" grants no item now; it adds one pending bonus that the player
					// redeems by picking an item in BuySku.
					if(sku=="*")
					{
						Log("IAP: Adding next free bonus item id="+id);
						addNextFreeBonusItemsCnt ++;
						ShowInfoWindow(Trl.Get("tIAPInfoGetBonusAnyItemNow"),true);
					}
					else
					{
						Log("IAP: Adding free bonus item id="+id+" sku="+sku);
						OnPurchasedItem(sku, false);

						ShowInfoWindow(Trl.GetFormat("tIAPReceivedFreeBonusItem", IAPSku.GetName(sku)),true);
					}
					UpdateIAPItemsPrices();
				}
			}
		}
	}
	
	void UpdateIAPItemsPrices()
	{
		IAP_click_Purchase[] objs = UnityEngine.Object.FindObjectsOfType(typeof(IAP_click_Purchase)) as IAP_click_Purchase[];
		foreach(IAP_click_Purchase obj in objs)
		{
			if(obj.gameObject.activeInHierarchy)
			{
				obj.UpdatePrice();
			}
		}
	}
	
	void AddFreeBonusItemFromOtherSource()
	{
		addNextFreeBonusItemsCnt ++;
		UpdateIAPItemsPrices();
	}
	
	public bool IsNextPurchaseFreeBonusItem()
	{
		if(addNextFreeBonusItemsCnt>0)
			return true;
		return false;
	}
	
	/// <summary>
	/// On these platforms the player starts the restore and sees a list of restored items;
	/// elsewhere restore happens on its own when the base loads.
	/// </summary>
	bool IsManualRestore()
	{
		if(Platform.iOS || Platform.steam || Platform.macOsStandalone)
			return true; 
		return false;
	}
	
	string GetSteamItemDescription(string sku)
	{
		return IAPSku.GetName(sku);
	}

	string GetSteamItemCategory(string sku)
	{
		return "items";
	}
	
	/// <summary>
	/// Sets restored at once, so the manual restore button hides before the listener reports the
	/// result.
	/// </summary>
	public void OnManualRestore()
	{
		RestoreItems();
		restored = true;
	}
	
	public bool CanShowManualRestoreButton()
	{
		if(!waitingForInitialize && !waitingForRestore && !restored && iapListener!=null && iapListener.IsInitializedSuccess() && IsManualRestore())
			return true;
		return false;
	}
	
	// Can be in failed state
	public bool IsInitializationFinished()
	{
		if(!waitingForInitialize)
			return true;
		return false;
	}
	
	// Finished and valid
	public bool IsInitializationFinishedValid()
	{
		if(IsInitializationFinished())
		{
			if(iapListener!=null && iapListener.IsInitializedSuccess())
				return true;
			return false;
		}
		return false;
	}

	bool IsRequestingPurchase()
	{
		return requestingPurchase;
	}
	
	public void BuySku(string sku)
	{
		BuySku(sku,null);
	}
	
	public void BuySku(string sku, Action<string> _purchaseCallback)
	{
		StartCoroutine(BuySkuYielded(sku,_purchaseCallback));
	}
	
	IEnumerator BuySkuYielded(string sku, Action<string> _purchaseCallback)
	{
		// Ignored while another purchase is in flight or when the SKU is unknown.
		if(requestingPurchase)
			yield break;
		
		IAPSkuItem item = IAPSku.FindItem(sku);
		if(item==null)
			yield break;

		yield return null;

		// Redeems one pending bonus without the store; the caller's callback is not invoked on
		// this path.
		if(addNextFreeBonusItemsCnt>0)
		{
			addNextFreeBonusItemsCnt --;
			Log("IAP -> addNextFreeBonusItemsCnt "+sku);
			
			OnPurchasedItem(sku, false);
			ShowInfoWindow(Trl.GetFormat("tIAPInfoChosenBonusAnyItem", IAPSku.GetName(sku)),true);
			UpdateIAPItemsPrices();
		}
		else
		{
			Log("IAP: Buy "+sku);
			
			// Set before the wait below, so a second BuySku during that wait is dropped.
			requestingPurchase = true;
			purchaseCallback = _purchaseCallback;
			
			ShowPurchasingInfo(sku);
			
			// Waits up to 30 seconds for initialization (or a restore) to finish; on timeout or
			// failed initialization the request is cancelled and a message is shown.
			DateTime nextWait = DateTime.Now.AddSeconds(30.0);
			while((waitingForInitialize || waitingForRestore) && DateTime.Now < nextWait)
				yield return null;
				
			if(!IsInitializationFinishedValid())
			{
				requestingPurchase = false;
				purchaseCallback = null;
				ShowInfoWindow(Trl.Get("tIAPNotInitializedProperly"),true);
				yield break;
			}
			
			if(iapListener==null)
				yield break;
	
			// The result arrives later through OnIAPPurchaseResult, which clears
			// requestingPurchase.
			iapListener.PurchaseSku(sku);
		}
	}

	void ShowInfoWindow(string text, bool closeButton)
	{
		// Does nothing unless the window is assigned and MUI_Input has a camera; the window is
		// placed at the camera position, moved 0.5 units along world z.
		if(infoWindow && MUI_Input.GetCamera())
		{
			infoWindowText.text = text;
			infoWindow.SetActive(true);
			infoWindow.gameObject.transform.position = MUI_Input.GetCamera().gameObject.transform.position;
			Vector3 pos = infoWindow.gameObject.transform.position;
			pos.z += 0.5f;
			infoWindow.gameObject.transform.position = pos;
			infoWindowButtonClose.SetActive(closeButton);
			infoWindowText.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void ShowPurchasingInfo(string sku)
	{
		ShowInfoWindow(Trl.GetFormat("tIAPurchasingInfo", IAPSku.GetName(sku)), false);
	}
	
	void ShowPurchasedInfo(string sku)
	{
		ShowInfoWindow(Trl.GetFormat("tIAPurchasedInfo", IAPSku.GetName(sku)), true);
	}

	void ShowSteamOverlayDisabledInfo()
	{
		ShowInfoWindow(Trl.Get("tIAPSteamOverlayDisabledCannotPurchaseInfo"), true);
	}

	void ShowRestoringPurchasesInfo()
	{
		ShowInfoWindow(Trl.Get("tIAPRestoringPurchasesInfo"), false);
	}
	
	void HideInfoWindow()
	{
		if(infoWindow)
			infoWindow.SetActive(false);
	}
	
	void ShowRestoredItemsInfo(List<string> restoredItems)
	{
		StartCoroutine(ShowRestoredItemsInfoYielded(restoredItems));
	}
	
	IEnumerator ShowRestoredItemsInfoYielded(List<string> restoredItems)
	{
		// The list is copied before the first yield, because Update may clear currRestoreItems in
		// the same frame.
		List<string> items = new List<string>();
		for(int idx=0; idx<restoredItems.Count; idx++)
			items.Add(restoredItems[idx]);
		
		// Shows five names per page and adds "..." when more remain; for example, 7 items give a
		// page of 5 plus "...", then a page of 2.
		while(items.Count>0)
		{
			string msg = Trl.Get("tIAPManualRestoreMsgRestoredItems");
			int cnt = 0;
			while(items.Count>0 && cnt<5)
			{
				msg = msg + "\n   " + IAPSku.GetName(items[0]);
				items.RemoveAt(0);
				cnt ++;
			}
			if(items.Count>0)	
				msg += "\n   ...";
			ShowInfoWindow(msg,true);
				
			if(items.Count>0)
			{
				// Checks every 0.05 seconds until the player closes the window, then shows the
				// next page.
				while(infoWindow.activeSelf)
				{
					DateTime nextWait = DateTime.Now.AddSeconds(0.05);
					while(DateTime.Now < nextWait)
						yield return null;
				}
			}
			else
				break;
		}
	}

	void OnPurchasedItem(string sku, bool afterBuy)
	{
		Log("IAP: OnPurchasedItem "+sku);
		
		IAPSkuItem item = IAPSku.FindItem(sku);
		if(item!=null)
		{
			if(afterBuy)
				AddPurchaseToLog(sku);
			// Each non-consumable is recorded once so that later scene loads can re-apply it.
			if(!item.consumable)
			{
				int idx = 0;
				for(; idx<restorePurchasedItems.Count; idx++)
				{
					string sku_item = restorePurchasedItems[idx];
					if(sku_item == sku)
						break;
				}
				if(idx>=restorePurchasedItems.Count)
					restorePurchasedItems.Add(sku);
			}
			
			// Outside the base the grant is deferred, and this early return skips the callback,
			// the purchased message and the bonus check.
			if(!IsCurrentSceneBase())
			{
				Log("IAP: OnPurchasedItem "+sku+" -> !InBase -> add to currRestoreItems");
				currRestoreItems.Add(sku);
				return;
			}
			
			IAPSku.OnPurchasedItem(item);
		}
		else
			Debug.LogError("OnPurchasedItem - not found sku");
		
		// afterBuy is true only for a store result: the callback runs, a message is shown and a
		// free bonus may be armed, even if the SKU was not found.
		if(afterBuy)
		{
			if(purchaseCallback!=null)
				purchaseCallback(sku);
			ShowPurchasedInfo(sku);
			
			if(HaveFreeBonusItem())
				addFreeBonusItem = true;
		}
		purchaseCallback = null;
	}
	
	void AddPurchaseToLog(string sku)
	{
		Player.AddInAppPurchaseLog(sku);
	}
	
	void StepRestorePurchasedItems()
	{
		if(currRestoreItems.Count==0)
			return;

		// Every entry is granted, repeats included, because OnPurchasedItem appends without
		// checking for duplicates.
		for(int idx=0; idx<currRestoreItems.Count; idx++)
		{
			string sku = currRestoreItems[idx];
			IAPSkuItem item = IAPSku.FindItem(sku);
			if(item!=null)
			{
				Log("IAP: StepRestorePurchasedItems -> purchasing "+sku);
				OnPurchasedItem(sku, false);
			}
		}
		
		currRestoreItems.Clear();
	}
	
	public void AddSkuFromOtherSource(string sku)
	{
		Log("IAP: AddSkuFromOtherSource "+sku);
		IAPSkuItem item = IAPSku.FindItem(sku);
		if(item==null)
		{
			Log("IAP: AddSkuFromOtherSource - not found "+sku);
			return;
		}
		OnPurchasedItem(item.sku, false);
	}
	
	void CheckAddItemsFromCloud()
	{
		StartCoroutine(CheckAddItemsFromCloudYielded());
	}
	
	bool IsCurrentSceneBase()
	{
		return Player.IsInBase();
	}
	
	bool checkingAddItemsFromCloud = false;
	/// <summary>
	/// checkingAddItemsFromCloud stops overlapping runs, since this is started both on scene load
	/// and after initialization.
	/// </summary>
	IEnumerator CheckAddItemsFromCloudYielded()
	{
		if(checkingAddItemsFromCloud)
			yield break;
		if(CloudSave_UserSession.add_sku_items.Length==0)
			yield break;
		// Proceeds when no listener exists yet, and stops only when one exists but has not
		// finished initializing.
		if(iapListener!=null && !iapListener.IsInitialized())
			yield break;
		if(!IsCurrentSceneBase())
			yield break;

		checkingAddItemsFromCloud = true;

		// Waits 3 seconds and then until no message box or base window is open, and checks again
		// that the player is still in the base.
		yield return new WaitForSeconds(3.0f);

		while(MessageBox.IsOpen() || BaseMenu.IsOpenedAnyBaseWindow())
			yield return new WaitForSeconds(0.5f);

		if(!IsCurrentSceneBase())
		{
			checkingAddItemsFromCloud = false;
			yield break;
		}
		
		// The list is separated by ';', with entries trimmed; for example, "(prize)skuA; *" grants
		// skuA, adds one any-item bonus and uses the prize heading, because any "(prize)" entry
		// sets the heading for all.
		string[] items = CloudSave_UserSession.add_sku_items.Split(new char[]{';'});
		string info = string.Empty;
		bool is_prize = false;
		bool bonus_any = false;

		for(int idx=0; idx<items.Length; idx++)
		{
			items[idx] = items[idx].Trim();
			if(items[idx].StartsWith("(prize)", StringComparison.OrdinalIgnoreCase))
			{
				is_prize = true;
				items[idx] = items[idx].Substring("(prize)".Length);
			}
			
			info += "\n";
			if(items[idx] == "*")
			{
				info += Trl.Get("tCloudAnyPremiumItemName");
				bonus_any = true;
				AddFreeBonusItemFromOtherSource();
			}
			else
			{
				
				AddSkuFromOtherSource(items[idx]);
				info += IAPSku.GetName(items[idx]);
			}
		}
		
		if(is_prize)
			info = Trl.Get("tInfoTournamentPrizeFromCloud")+info;
		else
			info = Trl.Get("tInfoRestoredSkuItemsFromCloud")+info;
		
		if(bonus_any)
		{
			info += "\n";
			info += Trl.Get("tCloudConsumeAnyPremiumItemMessage");
		}
		
		// The local list is emptied so a later check stops early, and the server-side list is
		// reset as well.
		CloudSave_UserSession.add_sku_items = string.Empty;
		ServerWWW.ResetAddSkuItems();

		ShowInfoWindow(info, true);
		checkingAddItemsFromCloud = false;
	}
	
	void OnGameConfigUpdated()
	{
	}
	
	public string GetRealPriceInfo(string sku)
	{
		// Empty until Start has created the listener.
		if(iapListener==null)
			return string.Empty;
		return iapListener.GetRealPrice(sku);
	}
	
	void RestoreItems()
	{
		Log("IAP: RestoreItems");
		
		if(iapListener==null)
			return;

		if(IsManualRestore())
			ShowRestoringPurchasesInfo();
		
		iapListener.RestorePurchases();
	}
	
	// callbacks from IAPListener
	public void OnIAPRestoreFinished()
	{
		Log("IAP: OnIAPRestoreFinished");
		
		// On manual-restore platforms this hides the "restoring" window and leaves the result
		// display to Update.
		restored = true;
		if(IsManualRestore())
		{
			HideInfoWindow();
			showRestoredInfo = true;
		}
	}
	
	public void OnIAPRestored(string sku, bool fromPurchase)
	{
		Log("IAP: OnIAPRestored: "+sku+" (from purchase: "+fromPurchase+")");
		
		// Adds the SKU to both lists without duplicates; StepRestorePurchasedItems applies it
		// later, and fromPurchase is only logged.
		int idx = 0;
		for(; idx<restorePurchasedItems.Count; idx++)
		{
			if(restorePurchasedItems[idx] == sku)
				break;
		}
		if(idx>=restorePurchasedItems.Count)
			restorePurchasedItems.Add(sku);

		idx = 0;
		for(; idx<currRestoreItems.Count; idx++)
		{
			if(currRestoreItems[idx] == sku)
				break;
		}
		if(idx>=currRestoreItems.Count)
			currRestoreItems.Add(sku);
		
	}
	
	public void OnIAPPurchaseResult(string sku, bool succeeded)
	{
		Log("IAP: OnIAPPurchaseResult: "+sku+" succeeded: "+succeeded);
		
		// A failure only hides the window; in both cases the flags are cleared so a new purchase
		// can start.
		if(succeeded)
			OnPurchasedItem(sku, true);
		else
			HideInfoWindow();

		requestingPurchase = false;
		purchaseCallback = null;
	}
}

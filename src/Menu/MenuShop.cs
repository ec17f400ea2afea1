/*
 * Runs an in-app shop menu on top of the Soomla store. Start picks the font size for Japanese
 * text, loads the item ids and labels the no-ads button from the store inventory. BuyItem and
 * Restore start a store call only when the buying flag is clear, and they set it. UpdateShop
 * clears the flag, labels the no-ads button again and sends the result message to MenuBase and the
 * on-screen text. Update watches a pending restore and reports either success or a timeout after
 * 15 seconds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Soomla.Store;
namespace Menu{
public class MenuShop:MonoBehaviour{
	Transform[]  buttons;
	string[]     itemIds;
	string       lastMessage = string.Empty;
	string       warningMessage = string.Empty;
	public List<VirtualGood> VirtualGoods;
	Transform    buttonNoAds;
	Transform    shopMessage;
	Transform    paymentBase;
	Transform    restoreButton;
	Transform    restoreButtonBase;
	bool         boughtNoAds = false;
	/// <summary>
	/// Set while a purchase or restore is running, so BuyItem and Restore ignore new requests;
	/// UpdateShop and OnShowEvent clear it, and OnPreviousEvent sets it, which blocks new requests.
	/// </summary>
	bool         buying = false;
	/// <summary>
	/// Real time at which the current restore began; 0 means no restore is being timed by Update.
	/// </summary>
	float        restoreStart = 0f;
	/// <summary>
	/// Size for the Japanese text inside size tags; Start lowers it to font16 when the language is
	/// Japanese.
	/// </summary>
	int          descSize = GrUtil.font20;
	
	void Awake(){
			buttonNoAds = transform.Find("/ButtonNoAds/ShopButton");
			restoreButton = transform.Find("/ButtonRestore");
			restoreButtonBase = restoreButton.FindChild("Base");
			shopMessage = transform.Find("/ShopMessage");
			paymentBase = transform.Find("/PaymentBase");
	}
	protected void OnShowEvent(){
		SoomlaStore.StopIabServiceInBg();
		buying = false;	
	}	
	protected void OnPreviousEvent(){
		SoomlaStore.StopIabServiceInBg();
		buying = true;
	}	

	void Start(){
		if(GrUtil.Japanese()){
			descSize = GrUtil.font16;
		}

		itemIds = Payment.PaymentAssets.GetIds();
		CheckNoAds ();
	}
	void CheckNoAds(){
		// Reads the ownership of the no-ads item from the store inventory each time, so the label
		// matches the store after a purchase or restore.
		boughtNoAds = StoreInventory.NonConsumableItemExists("com.garrivo.runknight.1001_no_ads");
		if(boughtNoAds){
			buttonNoAds.SendMessage("SetText","No Ads"+System.Environment.NewLine+"<color=#4444aaff>"+
			                        		   GrUtil.SelectMessage(new string[]{"Purchased","<size="+descSize+">購入済</size>"})+"</color>");
		}else{
			buttonNoAds.SendMessage("SetText","No Ads"+System.Environment.NewLine+"<color=#aa4444ff>"+
			                        		   GrUtil.SelectMessage(new string[]{"Buy","<size="+descSize+">購入</size>"})+"</color>");
		}

		// Only moves the restore button off screen; no buttons are created.
		GenerateButtons();
	}
	void BuyItem(string item_id){
		if(!buying){
			buying = true;
			try{
				StoreInventory.BuyItem(item_id);
			}catch(Exception){}
		}
	}

	void Restore(){
		if(!buying){
			buying = true;
			try {
				restoreStart = Time.realtimeSinceStartup;
				SoomlaStore.RestoreTransactions();
			}catch(Exception){}
		}
	}
	void UpdateShop(string msg){
		CheckNoAds();
		buying = false;
		// A message that starts with "Restore" ends a restore, so the timer is cleared and Update
		// stops waiting.
		if(msg.StartsWith("Restore")){
			restoreStart = 0;
		}
		transform.Find("/MenuBase").SendMessage("UpdateShop",msg);
		shopMessage.guiText.text = msg;
	}
	
	void Update(){
		if(restoreStart != 0){
			// realtimeSinceStartup is not affected by Time.timeScale, so the 15 second limit still
			// holds while the game is paused.
			if(Time.realtimeSinceStartup-restoreStart>15){
				if(SoomlaStore.TransactionsAlreadyRestored()){
					UpdateShop(GrUtil.SelectMessage(new string[]{"Restored finished","リストア完了"}));
					
				}else{
					UpdateShop(GrUtil.SelectMessage(new string[]{
											"Restore timeout 15sec. please retry later."+System.Environment.NewLine+
											"please check in-app-purchase permission.",
											"<size="+descSize+">タイムアウトしました. 時間を空けてお試しください"+System.Environment.NewLine+
											"アプリ内購入の設定を確認してください</size>"
									   }));
				}
				// Cleared here as well, so the result is reported only once per restore.
				restoreStart = 0;
			}
		}
	}
	
	void GenerateButtons () {
		restoreButton.position = new Vector3(-100,0,-100f);
	}
}
}

using UnityEngine;
using System;
using System.Collections.Generic;

public class MenuShop : MenuType {
	
	public MenuMoveBtn menuMoveBtn;
	public TweenAlpha tweenAlphaBG;
	
	public UIGrid grid;
	public GameObject itemSecondLuck;
	public GameObject itemShield;
	public GameObject itemSlow;
	public GameObject itemSquirrel;
	public GameObject itemFish;
	public GameObject itemUpgradeBonus;
	public GameObject itemAll;
	public UILabel priceSecondLuck;
	public UILabel priceShield;
	public UILabel priceSlow;
	public UILabel priceSquirrel;
	public UILabel priceFish;
	public UILabel priceUpgradeBonus;
	public UILabel priceAll;
	
	public GameObject list;
	public GameObject title;
	public UIImageButton btnHome;
	public UIImageButton btnNext;
	public UIImageButton btnRestore;
	public UIImageButton btnBack;
	public TweenScale tweenRestore;
	public TweenScale tweenNext;
	public TweenScale tweenHome;
	public TweenScale tweenBack;
	public UIGrid gridForge;
	public List<UISprite> listUpShieldSprite;
	public List<UISprite> listUpSlowSprite;
	public List<UISprite> listUpSquirrelSprite;
	public List<UISprite> listUpFishSprite;
	public List<UISprite> listUpHeartSprite;
	public GameObject lineShield;
	public GameObject lineSlow;
	public GameObject lineSquirrel;
	public GameObject lineFish;
	public GameObject lineHeart;
	public UILabel labelCoinsShield;
	public UILabel labelCoinsSlow;
	public UILabel labelCoinsSquirrel;
	public UILabel labelCoinsFish;
	public UILabel labelCoinsHeart;
	public UISprite sprCoinsShield;
	public UISprite sprCoinsSlow;
	public UISprite sprCoinsSquirrel;
	public UISprite sprCoinsFish;
	public UISprite sprCoinsHeart;
	public UIDraggablePanel goShop;
	public UIDraggablePanel goForge;
	
	public UIImageButton btnLeft;
	public UIImageButton btnRight;
	
	public TweenPosition tweenTitle;
	bool isHidingTitle = false;
	
	public UILabel labelTitle;
	
	public TweenScale tweenList;
	bool isHidingList = false;
	
	bool isHiding = false;
	bool showForge = false;
	
	public UILabel labelCoins;
	public GameObject goCoins;
	
	TypeBonus bonusBuying;
	
	private void Awake(){
		this.gameObject.SetActive(false);
		#if UNITY_ANDROID
		if (!AndroidPlugin.Core.IsAmazon()){
			AndroidPlugin.Inapp.loadProductDetails();
		}
		#endif
		
		PluginScript.Instance.InAppTransaction += onInApp;
		PluginScript.Instance.InAppPrice += OnInAppPrice;
		
		if (SaveManager.Instance.bonus2ndLuck){
			itemSecondLuck.SetActive(false);
		}
		
		if (SaveManager.Instance.bonusShield){
			itemShield.SetActive(false);
		}
		
		if (SaveManager.Instance.bonusSlow){
			itemSlow.SetActive(false);
		}
		
		if (SaveManager.Instance.bonusSquirrel){
			itemSquirrel.SetActive(false);
		}
		
		if (SaveManager.Instance.bonusFish){
			itemFish.SetActive(false);
		}
		
		if (SaveManager.Instance.bonusUpgradeAll){
			itemUpgradeBonus.SetActive(false);
		}
		
		if (SaveManager.Instance.bonusAll){
			itemAll.SetActive(false);
		}
		
		grid.repositionNow = true;
		grid.BroadcastMessage("MarkAsChangedLite", SendMessageOptions.DontRequireReceiver);
		
		priceSecondLuck.text = TextManager.translate["res_buy"];
		priceShield.text = TextManager.translate["res_buy"];
		priceSlow.text = TextManager.translate["res_buy"];
		priceSquirrel.text = TextManager.translate["res_buy"];
		priceFish.text = TextManager.translate["res_buy"];
		priceUpgradeBonus.text = TextManager.translate["res_buy"];
		priceAll.text = TextManager.translate["res_buy"];
		
		for (int i = 0; i < listUpShieldSprite.Count; i++){
			if (i < SaveManager.Instance.upgradeShield){
				listUpShieldSprite[i].enabled = true;
			} else {
				listUpShieldSprite[i].enabled = false;
			}
			
			if (i < SaveManager.Instance.upgradeSlow){
				listUpSlowSprite[i].enabled = true;
			} else {
				listUpSlowSprite[i].enabled = false;
			}
			
			if (i < SaveManager.Instance.upgradeSquirrel){
				listUpSquirrelSprite[i].enabled = true;
			} else {
				listUpSquirrelSprite[i].enabled = false;
			}
			
			if (i < SaveManager.Instance.upgradeFish){
				listUpFishSprite[i].enabled = true;
			} else {
				listUpFishSprite[i].enabled = false;
			}
			
			if (i < SaveManager.Instance.upgradeHeart){
				listUpHeartSprite[i].enabled = true;
			} else {
				listUpHeartSprite[i].enabled = false;
			}
		}
		
		
		if (SaveManager.Instance.upgradeShield >= listUpShieldSprite.Count){
			labelCoinsShield.text = "";
			sprCoinsShield.enabled = false;
		} else {
			labelCoinsShield.text = "" + Manager.Instance.getPriceUpgrade(TypeBonus.Shield, SaveManager.Instance.upgradeShield);
		}
		
		if (SaveManager.Instance.upgradeSlow >= listUpSlowSprite.Count){
			labelCoinsSlow.text = "";
			sprCoinsSlow.enabled = false;
		} else {
			labelCoinsSlow.text = "" + Manager.Instance.getPriceUpgrade(TypeBonus.BulletTime, SaveManager.Instance.upgradeSlow);
		}
		
		if (SaveManager.Instance.upgradeSquirrel >= listUpSquirrelSprite.Count){
			labelCoinsSquirrel.text = "";
			sprCoinsSquirrel.enabled = false;
		} else {
			labelCoinsSquirrel.text = "" + Manager.Instance.getPriceUpgrade(TypeBonus.Squirrel, SaveManager.Instance.upgradeSquirrel);
		}
		
		if (SaveManager.Instance.upgradeFish >= listUpFishSprite.Count){
			labelCoinsFish.text = "";
			sprCoinsFish.enabled = false;
		} else {
			labelCoinsFish.text = "" + Manager.Instance.getPriceUpgrade(TypeBonus.Bridge, SaveManager.Instance.upgradeFish);
		}
		
		if (SaveManager.Instance.upgradeHeart >= listUpHeartSprite.Count){
			labelCoinsHeart.text = "";
			sprCoinsHeart.enabled = false;
		} else {
			labelCoinsHeart.text = "" + Manager.Instance.getPriceUpgrade(TypeBonus.Heart, SaveManager.Instance.upgradeHeart);
		}
		btnLeft.gameObject.SetActive(false);
		btnRight.gameObject.SetActive(true);
		
		goForge.gameObject.SetActive(false);
		goShop.gameObject.SetActive(true);
		
		goCoins.SetActive(false);
		
		labelCoins.text = "" + SaveManager.Instance.currentGold;
		
		goShop.onDragFinished = OnDragFinished;
		goForge.onDragFinished = OnDragFinished;
		
		btnUp.gameObject.SetActive(false);
	}
	
	public void fixShow(){
		this.gameObject.SetActive(true);
		transform.localPosition = Vector3.zero;
		btnBack.gameObject.SetActive(false);
		if (!SaveManager.Instance.noPub){
			PluginScript.Instance.showPub(0, 0, 0);
		}
	}
	
	public override void show(){
		PluginScript.Instance.track("/menu/shop");
		if (!SaveManager.Instance.noPub){
			PluginScript.Instance.showPub(0, 0, 0);
		}
		isHiding = false;
		
		gameObject.SetActive(true);
		transform.localPosition = Vector3.zero;
		
		btnBack.gameObject.SetActive(true);
		btnHome.gameObject.SetActive(false);
		btnNext.gameObject.SetActive(false);
		
		tweenBack.transform.localScale = tweenBack.from;
		tweenRestore.transform.localScale = tweenRestore.from;
		
		tweenTitle.transform.localPosition = tweenTitle.from;
		
		tweenList.transform.localScale = tweenList.from;
		btnLeft.gameObject.SetActive(false);
		btnRight.gameObject.SetActive(false);
		
		tweenAlphaBG.Play(true);
		tweenAlphaBG.Reset();
	}
	
	public override void hide(){
		PluginScript.Instance.hidePub(0);
		isHiding = true;
		menuMoveBtn.enabled = false;
		
		btnLeft.gameObject.SetActive(false);
		btnRight.gameObject.SetActive(false);
		
		if (btnHome.gameObject.activeSelf){
			tweenHome.Play(false);
			tweenHome.Reset();
		}
		
		if (btnNext.gameObject.activeSelf){
			tweenNext.Play(false);
			tweenNext.Reset();
		}
		
		tweenBack.Play(false);
		tweenBack.Reset();
		
		if (!showForge){
			tweenRestore.Play(false);
			tweenRestore.Reset();
		}
		
		tweenTitle.Play(false);
		tweenTitle.Reset();
		
		tweenList.Play(false);
		tweenList.Reset();
	}
	
	public override void disableButtons(){
		if (showForge){
			lineShield.GetComponent<Collider>().enabled = false;
			lineSlow.GetComponent<Collider>().enabled = false;
			lineSquirrel.GetComponent<Collider>().enabled = false;
			lineFish.GetComponent<Collider>().enabled = false;
			lineHeart.GetComponent<Collider>().enabled = false;
		} else {
			itemSecondLuck.GetComponent<Collider>().enabled = false;
			itemShield.GetComponent<Collider>().enabled = false;
			itemSlow.GetComponent<Collider>().enabled = false;
			itemSquirrel.GetComponent<Collider>().enabled = false;
			itemFish.GetComponent<Collider>().enabled = false;
			itemUpgradeBonus.GetComponent<Collider>().enabled = false;
			itemAll.GetComponent<Collider>().enabled = false;
		}
		
		btnBack.GetComponent<Collider>().enabled = false;
		btnHome.GetComponent<Collider>().enabled = false;
		btnNext.GetComponent<Collider>().enabled = false;
	}
	
	public override void enableButtons(){
		if (showForge){
			lineShield.GetComponent<Collider>().enabled = true;
			lineSlow.GetComponent<Collider>().enabled = true;
			lineSquirrel.GetComponent<Collider>().enabled = true;
			lineFish.GetComponent<Collider>().enabled = true;
			lineHeart.GetComponent<Collider>().enabled = true;
		} else {
			itemSecondLuck.GetComponent<Collider>().enabled = true;
			itemShield.GetComponent<Collider>().enabled = true;
			itemSlow.GetComponent<Collider>().enabled = true;
			itemSquirrel.GetComponent<Collider>().enabled = true;
			itemFish.GetComponent<Collider>().enabled = true;
			itemUpgradeBonus.GetComponent<Collider>().enabled = true;
			itemAll.GetComponent<Collider>().enabled = true;
		}
		
		btnBack.GetComponent<Collider>().enabled = true;
		btnHome.GetComponent<Collider>().enabled = true;
		btnNext.GetComponent<Collider>().enabled = true;
	}
	
	void OnFinishAlphaBG(){
		if (!isHiding){
			if (!showForge){
				tweenRestore.Play(true);
				tweenRestore.Reset();
			}
			
			tweenBack.Play(true);
			tweenBack.Reset();
			
			tweenTitle.Play(true);
			tweenTitle.Reset();
			
			tweenList.Play(true);
			tweenList.Reset();
		} else {
			gameObject.SetActive(false);
			transform.localPosition = Vector3.up * 2000 + Vector3.right * 2000;
			
			MenuManager.Instance.OnEndHide();
		}
	}
	
	void OnFinishScaleBtn(){
		if (isHiding){
			tweenAlphaBG.Play(false);
			tweenAlphaBG.Reset();
		} else {
			if (goForge.transform.localPosition.x == 0){
				btnLeft.gameObject.SetActive(true);
			} else {
				btnRight.gameObject.SetActive(true);
			}
			menuMoveBtn.enabled = true;
		}
	}
	
	/**
	 * 
	 * Button Event
	 * 
	 */
	#region Button Event
	void OnBack(){
		SoundManager.Instance.playSound(SoundType.Click);
		
		MenuManager.Instance.showHome();
	}
	
	void Update(){
		#if !UNITY_IPHONE
		if (Input.GetKey(KeyCode.Escape) && !isHiding){
			OnBack();
		}
		#endif
		#region UpDown
		UIDraggablePanel panel;
		if (showForge){
			panel = goForge;
		} else {
			panel = goShop;
		}
		if (pressedUpDown == 1){
			
			Vector3 movement = new Vector3(0 , -0.01f, 0);
			
			var constr = panel.panel.CalculateConstrainOffset(panel.bounds.min, panel.bounds.max);
			if (constr.y > 0.001f){
				pressedUpDown = 0;
				if (btnUp.gameObject.activeSelf){
					btnUp.gameObject.SetActive(false);
				}
				if (!btnDown.gameObject.activeSelf){
					btnDown.gameObject.SetActive(true);
				}
			} else {
				
				panel.currentMomentum = Vector3.Lerp(panel.currentMomentum, panel.currentMomentum + movement * (0.01f * panel.momentumAmount), 0.67f);
				panel.MoveAbsolute(movement);
				if (!btnDown.gameObject.activeSelf){
					btnDown.gameObject.SetActive(true);
				}
			}
		} else if (pressedUpDown == -1){
			
			Vector3 movement = new Vector3(0 , 0.01f, 0);
			
			var constr = panel.panel.CalculateConstrainOffset(panel.bounds.min, panel.bounds.max);
			if (constr.y < -0.001f){
				pressedUpDown = 0;
				if (btnDown.gameObject.activeSelf){
					btnDown.gameObject.SetActive(false);
				}
				if (!btnUp.gameObject.activeSelf){
					btnUp.gameObject.SetActive(true);
				}
			} else {
				
				panel.currentMomentum = Vector3.Lerp(panel.currentMomentum, panel.currentMomentum + movement * (0.01f * panel.momentumAmount), 0.67f);
				panel.MoveAbsolute(movement);
				if (!btnUp.gameObject.activeSelf){
					btnUp.gameObject.SetActive(true);
				}
			}
			
		}
		#endregion
	} 
	
	public void OnBuy2Luck(){
		SoundManager.Instance.playSound(SoundType.Click);
		Debug.Log("Buy2Luck");
		
		string ID = "com.renrivan.game.Runner.2luck";
		string profile = string.Concat("Purchase - ", ID);

		PluginScript.Instance.showBuyFeature(ID, "2nd Luck" , "Give a second luck", profile);
	}
	
	public void OnBuyShield() {
		
		SoundManager.Instance.playSound(SoundType.Click);
		Debug.Log("BUY SHIELD");
		
		string ID = "com.renrivan.game.Runner.shield";
		string profile = string.Concat("Purchase - ", ID);
        string[] idParts = Convert.ToString(ID).Split('.');
        string title = idParts[idParts.Length - 1];
        title = ("" + title ).Substring( 0, 1 ).ToUpper() + "" + title.Substring( 1 );

		PluginScript.Instance.showBuyFeature(ID, title , "Give 2 shield by game", profile);
	}
	
	public void OnBuySlow() {
		SoundManager.Instance.playSound(SoundType.Click);
		Debug.Log("BuySlow");
		
		string ID = "com.renrivan.game.Runner.slow";
		string profile = string.Concat("Purchase - ", ID);
        string[] idParts = Convert.ToString(ID).Split('.');
        string title = idParts[idParts.Length - 1];
        title = ("" + title ).Substring( 0, 1 ).ToUpper() + "" + title.Substring( 1 );

		PluginScript.Instance.showBuyFeature(ID, title , "Give 2 slow by game", profile);
	}
	
	public void OnBuySquirrel() {
		SoundManager.Instance.playSound(SoundType.Click);
		Debug.Log("BuySquirrel");
		
		string ID = "com.renrivan.game.Runner.squirrel";
		string profile = string.Concat("Purchase - ", ID);
        string[] idParts = Convert.ToString(ID).Split('.');
        string title = idParts[idParts.Length - 1];
        title = ("" + title ).Substring( 0, 1 ).ToUpper() + "" + title.Substring( 1 );

		PluginScript.Instance.showBuyFeature(ID, title , "Give 2 squirrel by game", profile);
	}
	
	public void OnBuyFish() {
		SoundManager.Instance.playSound(SoundType.Click);
		Debug.Log("BuyFish");
		
		string ID = "com.renrivan.game.Runner.fish";
		string profile = string.Concat("Purchase - ", ID);
        string[] idParts = Convert.ToString(ID).Split('.');
        string title = idParts[idParts.Length - 1];
        title = ("" + title ).Substring( 0, 1 ).ToUpper() + "" + title.Substring( 1 );

		PluginScript.Instance.showBuyFeature(ID, title , "Give 2 fish by game", profile);
	}
	
	public void OnBuyUpgradeBonus() {
		SoundManager.Instance.playSound(SoundType.Click);
		Debug.Log("BuyUpgradeBonus");
		
		string ID = "com.renrivan.game.Runner.upgradeall";
		string profile = string.Concat("Purchase - ", ID);

		PluginScript.Instance.showBuyFeature(ID, "Upgrade all", "Upgrade all the bonus", profile);
	}
	
	public void OnBuyAll() {
		SoundManager.Instance.playSound(SoundType.Click);
		Debug.Log("BUY ALL");
		
		string ID = "com.renrivan.game.Runner.all";
		string profile = string.Concat("Purchase - ", ID);

		PluginScript.Instance.showBuyFeature(ID, "Buy all", "Upgrade all the bonus + and buy all the bonus", profile);
	}
	
	private void onInApp(bool buy, PluginProps.InAppType type, string idInApp){
		if (!buy){
			return;
		}
		string item = idInApp.ToLower();

		switch (item){
		case "com.renrivan.game.runner.2luck":
			itemSecondLuck.SetActive(false);
			SaveManager.Instance.bonus2ndLuck = true;
			break;
		case "com.renrivan.game.runner.shield":
			itemShield.SetActive(false);
			SaveManager.Instance.bonusShield = true;
			break;
		case "com.renrivan.game.runner.slow":
			itemSlow.SetActive(false);
			SaveManager.Instance.bonusSlow = true;
			break;
		case "com.renrivan.game.runner.squirrel":
			itemSquirrel.SetActive(false);
			SaveManager.Instance.bonusSquirrel = true;
			break;
		case "com.renrivan.game.runner.fish":
			itemFish.SetActive(false);
			SaveManager.Instance.bonusFish = true;
			break;
		case "com.renrivan.game.runner.upgradeall":
			itemUpgradeBonus.SetActive(false);
			SaveManager.Instance.bonusUpgradeAll = true;
			
			lineShield.GetComponent<Collider>().enabled = false;
			labelCoinsShield.text = "";
			sprCoinsShield.enabled = false;
			SaveManager.Instance.upgradeShield = listUpShieldSprite.Count;
			foreach(UISprite sprite in listUpShieldSprite){
				sprite.enabled = true;
			}
			
			lineSlow.GetComponent<Collider>().enabled = false;
			labelCoinsSlow.text = "";
			sprCoinsSlow.enabled = false;
			SaveManager.Instance.upgradeSlow = listUpSlowSprite.Count;
			foreach(UISprite sprite in listUpSlowSprite){
				sprite.enabled = true;
			}
			
			lineSquirrel.GetComponent<Collider>().enabled = false;
			labelCoinsSquirrel.text = "";
			sprCoinsSquirrel.enabled = false;
			SaveManager.Instance.upgradeSquirrel = listUpSquirrelSprite.Count;
			foreach(UISprite sprite in listUpSquirrelSprite){
				sprite.enabled = true;
			}
			
			lineFish.GetComponent<Collider>().enabled = false;
			labelCoinsFish.text = "";
			sprCoinsFish.enabled = false;
			SaveManager.Instance.upgradeFish = listUpFishSprite.Count;
			foreach(UISprite sprite in listUpFishSprite){
				sprite.enabled = true;
			}
			
			lineHeart.GetComponent<Collider>().enabled = false;
			labelCoinsHeart.text = "";
			sprCoinsHeart.enabled = false;
			SaveManager.Instance.upgradeHeart = listUpHeartSprite.Count;
			foreach(UISprite sprite in listUpHeartSprite){
				sprite.enabled = true;
			}
			break;
		case "com.renrivan.game.runner.all":
			itemAll.SetActive(false);
			itemUpgradeBonus.SetActive(false);
			itemFish.SetActive(false);
			itemSquirrel.SetActive(false);
			itemSlow.SetActive(false);
			itemShield.SetActive(false);
			itemSecondLuck.SetActive(false);
			
			SaveManager.Instance.bonus2ndLuck = true;
			SaveManager.Instance.bonusShield = true;
			SaveManager.Instance.bonusSlow = true;
			SaveManager.Instance.bonusSquirrel = true;
			SaveManager.Instance.bonusFish = true;
			SaveManager.Instance.bonusUpgradeAll = true;
			SaveManager.Instance.bonusAll = true;
			
			lineShield.GetComponent<Collider>().enabled = false;
			labelCoinsShield.text = "";
			sprCoinsShield.enabled = false;
			SaveManager.Instance.upgradeShield = listUpShieldSprite.Count;
			foreach(UISprite sprite in listUpShieldSprite){
				sprite.enabled = true;
			}
			
			lineSlow.GetComponent<Collider>().enabled = false;
			labelCoinsSlow.text = "";
			sprCoinsSlow.enabled = false;
			SaveManager.Instance.upgradeSlow = listUpSlowSprite.Count;
			foreach(UISprite sprite in listUpSlowSprite){
				sprite.enabled = true;
			}
			
			lineSquirrel.GetComponent<Collider>().enabled = false;
			labelCoinsSquirrel.text = "";
			sprCoinsSquirrel.enabled = false;
			SaveManager.Instance.upgradeSquirrel = listUpSquirrelSprite.Count;
			foreach(UISprite sprite in listUpSquirrelSprite){
				sprite.enabled = true;
			}
			
			lineFish.GetComponent<Collider>().enabled = false;
			labelCoinsFish.text = "";
			sprCoinsFish.enabled = false;
			SaveManager.Instance.upgradeFish = listUpFishSprite.Count;
			foreach(UISprite sprite in listUpFishSprite){
				sprite.enabled = true;
			}
			
			lineHeart.GetComponent<Collider>().enabled = false;
			labelCoinsHeart.text = "";
			sprCoinsHeart.enabled = false;
			SaveManager.Instance.upgradeHeart = listUpHeartSprite.Count;
			foreach(UISprite sprite in listUpHeartSprite){
				sprite.enabled = true;
			}
			break;
		}
		
		grid.repositionNow = true;
		grid.BroadcastMessage("MarkAsChangedLite", SendMessageOptions.DontRequireReceiver);
		
		SaveManager.Instance.noPub = true;
	}
	
	public void OnInAppPrice(string identifier, string price){
		switch (identifier.ToLower()){
		case "com.renrivan.game.runner.2luck":
			priceSecondLuck.text = price;
			break;
		case "com.renrivan.game.runner.shield":
			priceShield.text = price;
			break;
		case "com.renrivan.game.runner.slow":
			priceSlow.text = price;
			break;
		case "com.renrivan.game.runner.squirrel":
			priceSquirrel.text = price;
			break;
		case "com.renrivan.game.runner.fish":
			priceFish.text = price;
			break;
		case "com.renrivan.game.runner.upgradeall":
			priceUpgradeBonus.text = price;
			break;
		case "com.renrivan.game.runner.all":
			priceAll.text = price;
			break;
		}
	}
	
	public void OnUpgradeShield(){
		Debug.Log("Upgrade Shield");
		if (SaveManager.Instance.upgradeShield < listUpShieldSprite.Count){
			int price = Manager.Instance.getPriceUpgrade(TypeBonus.Shield, SaveManager.Instance.upgradeShield);
			if (SaveManager.Instance.currentGold >= price){
				SoundManager.Instance.playSound(SoundType.Click);
				bonusBuying = TypeBonus.Shield;
				MenuManager.Instance.showPopupYesNo( TextManager.translate["res_ask_upgrade"] + " " + TextManager.translate["res_shield"], TextManager.translate["res_yes"], TextManager.translate["res_no"]);
			} else {
				SoundManager.Instance.playSound(SoundType.BadClick);
				bonusBuying = TypeBonus.None;
				MenuManager.Instance.showPopupYesNo( TextManager.translate["res_not_enough"]+ " " + TextManager.translate["res_ask_buy_upgrade"], TextManager.translate["res_yes"], TextManager.translate["res_no"]);
			}
		}
	}
	
	public void OnUpgradeSlow(){
		Debug.Log("Upgrade Slow");
		if (SaveManager.Instance.upgradeSlow < listUpSlowSprite.Count){
			int price = Manager.Instance.getPriceUpgrade(TypeBonus.BulletTime, SaveManager.Instance.upgradeSlow);
			if (SaveManager.Instance.currentGold >= price){
				SoundManager.Instance.playSound(SoundType.Click);
				bonusBuying = TypeBonus.BulletTime;
				MenuManager.Instance.showPopupYesNo( TextManager.translate["res_ask_upgrade"] + " " + TextManager.translate["res_slow"], TextManager.translate["res_yes"], TextManager.translate["res_no"]);
			} else {
				SoundManager.Instance.playSound(SoundType.BadClick);
				bonusBuying = TypeBonus.None;
				MenuManager.Instance.showPopupYesNo( TextManager.translate["res_not_enough"]+ " " + TextManager.translate["res_ask_buy_upgrade"], TextManager.translate["res_yes"], TextManager.translate["res_no"]);
			}
		}
	}
	
	public void OnUpgradeSquirrel(){
		Debug.Log("Upgrade Squirrel");
		if (SaveManager.Instance.upgradeSquirrel < listUpSquirrelSprite.Count){
			int price = Manager.Instance.getPriceUpgrade(TypeBonus.Squirrel, SaveManager.Instance.upgradeSquirrel);
			if (SaveManager.Instance.currentGold >= price){
				SoundManager.Instance.playSound(SoundType.Click);
				bonusBuying = TypeBonus.Squirrel;
				MenuManager.Instance.showPopupYesNo( TextManager.translate["res_ask_upgrade"] + " " + TextManager.translate["res_squirrel"], TextManager.translate["res_yes"], TextManager.translate["res_no"]);
			} else {
				SoundManager.Instance.playSound(SoundType.BadClick);
				bonusBuying = TypeBonus.None;
				MenuManager.Instance.showPopupYesNo( TextManager.translate["res_not_enough"]+ " " + TextManager.translate["res_ask_buy_upgrade"], TextManager.translate["res_yes"], TextManager.translate["res_no"]);
			}
		}
	}
	
	public void OnUpgradeFish(){
		Debug.Log("Upgrade Fish");
		if (SaveManager.Instance.upgradeFish < listUpFishSprite.Count){
			int price = Manager.Instance.getPriceUpgrade(TypeBonus.Bridge, SaveManager.Instance.upgradeFish);
			if (SaveManager.Instance.currentGold >= price){
				SoundManager.Instance.playSound(SoundType.Click);
				bonusBuying = TypeBonus.Bridge;
				MenuManager.Instance.showPopupYesNo( TextManager.translate["res_ask_upgrade"] + " " + TextManager.translate["res_fish"], TextManager.translate["res_yes"], TextManager.translate["res_no"]);
			} else {
				SoundManager.Instance.playSound(SoundType.BadClick);
				bonusBuying = TypeBonus.None;
				MenuManager.Instance.showPopupYesNo( TextManager.translate["res_not_enough"]+ " " + TextManager.translate["res_ask_buy_upgrade"], TextManager.translate["res_yes"], TextManager.translate["res_no"]);
			}
		}
	}
	
	public void OnUpgradeHeart(){
		Debug.Log("Upgrade Heart");
		if (SaveManager.Instance.upgradeHeart < listUpHeartSprite.Count){
			int price = Manager.Instance.getPriceUpgrade(TypeBonus.Heart, SaveManager.Instance.upgradeHeart);
			if (SaveManager.Instance.currentGold >= price){
				SoundManager.Instance.playSound(SoundType.Click);
				bonusBuying = TypeBonus.Heart;
				MenuManager.Instance.showPopupYesNo( TextManager.translate["res_ask_upgrade"] + " " + TextManager.translate["res_heart"], TextManager.translate["res_yes"], TextManager.translate["res_no"]);
			} else {
				SoundManager.Instance.playSound(SoundType.BadClick);
				bonusBuying = TypeBonus.None;
				MenuManager.Instance.showPopupYesNo( TextManager.translate["res_not_enough"]+ " " + TextManager.translate["res_ask_buy_upgrade"], TextManager.translate["res_yes"], TextManager.translate["res_no"]);
			}
		}
	}
	
	void OnAnswer(int answer){
		if (answer != 1){
			return;
		}
		
		switch(bonusBuying){
		case TypeBonus.Shield:
			int price = Manager.Instance.getPriceUpgrade(TypeBonus.Shield, SaveManager.Instance.upgradeShield);
			SaveManager.Instance.currentGold -= price;
			labelCoins.text = "" + SaveManager.Instance.currentGold;
			SaveManager.Instance.upgradeShield ++;
			listUpShieldSprite[SaveManager.Instance.upgradeShield - 1].enabled = true;
			if (SaveManager.Instance.upgradeShield >= listUpShieldSprite.Count){
				lineShield.GetComponent<Collider>().enabled = false;
				labelCoinsShield.text = "";
				sprCoinsShield.enabled = false;
			} else {
				labelCoinsShield.text = "" + Manager.Instance.getPriceUpgrade(TypeBonus.Shield, SaveManager.Instance.upgradeShield);
			}
			break;
			
		case TypeBonus.BulletTime:
			price = Manager.Instance.getPriceUpgrade(TypeBonus.BulletTime, SaveManager.Instance.upgradeSlow);
			SaveManager.Instance.currentGold -= price;
			labelCoins.text = "" + SaveManager.Instance.currentGold;
			SaveManager.Instance.upgradeSlow ++;
			listUpSlowSprite[SaveManager.Instance.upgradeSlow - 1].enabled = true;
			if (SaveManager.Instance.upgradeSlow >= listUpSlowSprite.Count){
				lineSlow.GetComponent<Collider>().enabled = false;
				labelCoinsSlow.text = "";
				sprCoinsSlow.enabled = false;
			} else {
				labelCoinsSlow.text = "" + Manager.Instance.getPriceUpgrade(TypeBonus.BulletTime, SaveManager.Instance.upgradeSlow);
			}
			break;
			
		case TypeBonus.Squirrel:
			price = Manager.Instance.getPriceUpgrade(TypeBonus.Squirrel, SaveManager.Instance.upgradeSquirrel);
			SaveManager.Instance.currentGold -= price;
			labelCoins.text = "" + SaveManager.Instance.currentGold;
			SaveManager.Instance.upgradeSquirrel ++;
			listUpSquirrelSprite[SaveManager.Instance.upgradeSquirrel - 1].enabled = true;
			if (SaveManager.Instance.upgradeSquirrel >= listUpSquirrelSprite.Count){
				lineSquirrel.GetComponent<Collider>().enabled = false;
				labelCoinsSquirrel.text = "";
				sprCoinsSquirrel.enabled = false;
			} else {
				labelCoinsSquirrel.text = "" + Manager.Instance.getPriceUpgrade(TypeBonus.Squirrel, SaveManager.Instance.upgradeSquirrel);
			}
			break;
		
		case TypeBonus.Bridge:
			price = Manager.Instance.getPriceUpgrade(TypeBonus.Bridge, SaveManager.Instance.upgradeFish);
			SaveManager.Instance.currentGold -= price;
			labelCoins.text = "" + SaveManager.Instance.currentGold;
			SaveManager.Instance.upgradeFish ++;
			listUpFishSprite[SaveManager.Instance.upgradeFish - 1].enabled = true;
			if (SaveManager.Instance.upgradeFish >= listUpFishSprite.Count){
				lineFish.GetComponent<Collider>().enabled = false;
				labelCoinsFish.text = "";
				sprCoinsFish.enabled = false;
			} else {
				labelCoinsFish.text = "" + Manager.Instance.getPriceUpgrade(TypeBonus.Bridge, SaveManager.Instance.upgradeFish);
			}
			break;
			
		case TypeBonus.Heart:
			price = Manager.Instance.getPriceUpgrade(TypeBonus.Heart, SaveManager.Instance.upgradeHeart);
			SaveManager.Instance.currentGold -= price;
			labelCoins.text = "" + SaveManager.Instance.currentGold;
			SaveManager.Instance.upgradeHeart ++;
			listUpHeartSprite[SaveManager.Instance.upgradeHeart - 1].enabled = true;
			if (SaveManager.Instance.upgradeHeart >= listUpHeartSprite.Count){
				lineHeart.GetComponent<Collider>().enabled = false;
				labelCoinsHeart.text = "";
				sprCoinsHeart.enabled = false;
			} else {
				labelCoinsHeart.text = "" + Manager.Instance.getPriceUpgrade(TypeBonus.Heart, SaveManager.Instance.upgradeHeart);
			}
			break;
			
		case TypeBonus.None:
			string ID = "com.renrivan.game.Runner.upgradeall";
			string profile = string.Concat("Purchase - ", ID);

			PluginScript.Instance.showBuyFeature(ID, "Upgrade all" , "Upgrade all the bonus", profile);
			break;
		}
	}
	
	public void OnLeft(){
		SoundManager.Instance.playSound(SoundType.Click);
		btnLeft.gameObject.SetActive(false);
		goCoins.SetActive(false);
		
		tweenTitle.Play(false);
		tweenTitle.Reset();
		
		tweenList.Play(false);
		tweenList.Reset();
		
		isHidingTitle = true;
		isHidingList = true;
		
		tweenRestore.Play(true);
		tweenRestore.Reset();
		
		showForge = false;
		
		lineShield.GetComponent<Collider>().enabled = false;
		lineSlow.GetComponent<Collider>().enabled = false;
		lineSquirrel.GetComponent<Collider>().enabled = false;
		lineFish.GetComponent<Collider>().enabled = false;
		lineHeart.GetComponent<Collider>().enabled = false;
		btnBack.GetComponent<Collider>().enabled = false;
		btnHome.GetComponent<Collider>().enabled = false;
		btnNext.GetComponent<Collider>().enabled = false;
	}
	
	public void OnRight(){
		SoundManager.Instance.playSound(SoundType.Click);
		btnRight.gameObject.SetActive(false);
		
		tweenTitle.Play(false);
		tweenTitle.Reset();
		
		tweenList.Play(false);
		tweenList.Reset();
		
		isHidingTitle = true;
		isHidingList = true;
		
		showForge = true;
		
		
		tweenRestore.Play(false);
		tweenRestore.Reset();
		btnRestore.GetComponent<Collider>().enabled = false;
		
		itemSecondLuck.GetComponent<Collider>().enabled = false;
		itemShield.GetComponent<Collider>().enabled = false;
		itemSlow.GetComponent<Collider>().enabled = false;
		itemSquirrel.GetComponent<Collider>().enabled = false;
		itemFish.GetComponent<Collider>().enabled = false;
		itemUpgradeBonus.GetComponent<Collider>().enabled = false;
		itemAll.GetComponent<Collider>().enabled = false;
		
		btnBack.GetComponent<Collider>().enabled = false;
		btnHome.GetComponent<Collider>().enabled = false;
		btnNext.GetComponent<Collider>().enabled = false;
	}
	
	void OnEndMoveTitle(){
		if (!isHiding){
			if (isHidingTitle){
				isHidingTitle = false;
				if (showForge){
					labelTitle.text = TextManager.translate["res_forge"];
				} else {
					labelTitle.text = TextManager.translate["res_shop"];
				}
				
				tweenTitle.Play(true);
				tweenTitle.Reset();
			} else {
				if (showForge){
					btnLeft.gameObject.SetActive(true);
					goCoins.SetActive(true);
					
				} else {
					btnRight.gameObject.SetActive(true);
					btnRestore.GetComponent<Collider>().enabled = true;
				}
			}
		}
	}
	
	void OnEndScaleList(){
		if (!isHiding){
			if (isHidingList){
				isHidingList = false;
				if (showForge){
					goForge.gameObject.SetActive(true);
					goShop.gameObject.SetActive(false);
					goForge.gameObject.transform.localPosition = new Vector3(0, goForge.transform.localPosition.y, goForge.transform.localPosition.z);
					goShop.gameObject.transform.localPosition = new Vector3(2000, goShop.transform.localPosition.y, goShop.transform.localPosition.z);
				} else {
					goForge.gameObject.SetActive(false);
					goShop.gameObject.SetActive(true);
					goForge.gameObject.transform.localPosition = new Vector3(2000, goForge.transform.localPosition.y, goForge.transform.localPosition.z);
					goShop.gameObject.transform.localPosition = new Vector3(0, goShop.transform.localPosition.y, goShop.transform.localPosition.z);
				}
				
				verifButtons();
				tweenList.Play(true);
				tweenList.Reset();
				 
			} else {
				if (showForge){
					lineShield.GetComponent<Collider>().enabled = true;
					lineSlow.GetComponent<Collider>().enabled = true;
					lineSquirrel.GetComponent<Collider>().enabled = true;
					lineFish.GetComponent<Collider>().enabled = true;
					lineHeart.GetComponent<Collider>().enabled = true;
				} else {
					itemSecondLuck.GetComponent<Collider>().enabled = true;
					itemShield.GetComponent<Collider>().enabled = true;
					itemSlow.GetComponent<Collider>().enabled = true;
					itemSquirrel.GetComponent<Collider>().enabled = true;
					itemFish.GetComponent<Collider>().enabled = true;
					itemUpgradeBonus.GetComponent<Collider>().enabled = true;
					itemAll.GetComponent<Collider>().enabled = true;
				}
				btnBack.GetComponent<Collider>().enabled = true;
				btnHome.GetComponent<Collider>().enabled = true;
				btnNext.GetComponent<Collider>().enabled = true;
			}
		}
	}
	
	void OnRestore(){
		SoundManager.Instance.playSound(SoundType.Click);
		PluginScript.Instance.restorePurchases();
	}
	
	void OnHome(){
		SoundManager.Instance.playSound(SoundType.Click);
		
		MenuManager.Instance.showHome();
	}
	
	void OnNext(){
		PluginScript.Instance.hidePub(0);
		
		SoundManager.Instance.playSound(SoundType.Click);
		
		Manager.Instance.transition = Manager.TypeTransition.ToGame;
		Application.LoadLevel("Loading");
	}
	#endregion
	
	public void OnDestroy(){
		PluginScript.Instance.InAppTransaction -= onInApp;
		PluginScript.Instance.InAppPrice -= OnInAppPrice;
	}
	
	#region UP DOWN
	
	int pressedUpDown = 0;
	
	public UIImageButton btnUp;
	public UIImageButton btnDown;
	
	void OnPressUp(){
		pressedUpDown = 1;
	}
	
	void OnReleaseUp(){
		pressedUpDown = 0;
	}
	
	void OnPressDown(){
		pressedUpDown = -1;
	}
	
	void OnReleaseDown(){
		pressedUpDown = 0;
	}
	
	void OnDragFinished(){
		verifButtons();
	}
	
	
	#endregion
	
	private void verifButtons(){
		Vector3 constr;
		if (showForge){
			constr = goForge.panel.CalculateConstrainOffset(goForge.bounds.min, goForge.bounds.max);
		} else {
			constr = goShop.panel.CalculateConstrainOffset(goShop.bounds.min, goShop.bounds.max);
		}
		if (constr.y < -0.001f){
				if (btnDown.gameObject.activeSelf){
					btnDown.gameObject.SetActive(false);
				}
				if (!btnUp.gameObject.activeSelf){
					btnUp.gameObject.SetActive(true);
				}
			} else if (constr.y > 0.001f){
				if (btnUp.gameObject.activeSelf){
					btnUp.gameObject.SetActive(false);
				}
				if (!btnDown.gameObject.activeSelf){
					btnDown.gameObject.SetActive(true);
				}
			} else {
				if (!btnDown.gameObject.activeSelf){
					btnDown.gameObject.SetActive(true);
				}
				if (!btnUp.gameObject.activeSelf){
					btnUp.gameObject.SetActive(true);
				}
			}
	}
}

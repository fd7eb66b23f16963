/*
 * Drives the menu scenes with the button messages and keys a player would send, after seeding the
 * save with Saved. Each test then checks which panel is shown, which scene Engine holds, what
 * Manager keeps for the next game, and which plugin calls reach the output. Panels swap on tweens,
 * so most steps wait 1.5 s. Scene changes pass through Loading. The Menu, Levels and Shop helpers
 * chain: Menu sets up home, and the others walk to a panel and return its component.
 */
using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

/// <summary>The menu side, from the host's Menu scene, driven by button messages and keys.</summary>
public class MenuTests : GameTest {
	/// <summary>
	/// Seeds the saved keys, starts Menu and waits a second so home has finished appearing before
	/// anything is sent.
	/// </summary>
	void Menu(params (string, int)[] saved) {
		Saved(saved);
		Start("Menu");
		Wait(1f);
	}

	[Fact]
	public void BootWakesTheManagersOnceTracksHomeOnceAndPlaysMenuMusic() {
		Menu();
		SaveManager save = SaveManager.Instance;
		Assert.True(Shown("MenuHome"));
		Assert.Equal(1, Count("[plugin] track /home"));
		AudioSource music = SoundManager.Instance.listAudio[0];
		Assert.True(music.isPlaying);
		Assert.Equal("Music_Menu", music.clip.name);

		// A later scene must reuse the singletons: the same SaveManager, one Manager, one
		// SoundManager, and still only one /home tracking line.
		Engine.LoadScene("Loading");
		Wait(0.1f);
		Assert.Same(save, SaveManager.Instance);
		Assert.Single(Object.FindObjectsOfType(typeof(Manager)));
		Assert.Single(Object.FindObjectsOfType(typeof(SoundManager)));
		Assert.Equal(1, Count("[plugin] track /home"));
	}

	[Fact]
	public void FirstPlayGoesThroughLoadingToTheStoryIntroAtLevelZero() {
		Menu();
		// Without noFirstGame, Play skips the solo panel and starts story level 0, marking the
		// first game done; Loading hands over to Intro within half a second.
		Send("MenuHome", "OnPlay");
		Wait(0.1f);
		Assert.Equal("Loading", Engine.scene);
		Assert.Equal(Mode.Story, Manager.Instance.modeGame);
		Assert.Equal(0, Manager.Instance.level);
		Assert.True(SaveManager.Instance.noFirstGame);
		Wait(0.5f);
		Assert.Equal("Intro", Engine.scene);
	}

	[Fact]
	public void LaterPlayShowsSoloAndBackHidesItThroughTheTweenChain() {
		// With noFirstGame saved, Play opens the solo panel instead, and Back runs the tween chain
		// in reverse.
		Menu(("noFirstGame", 1));
		Send("MenuHome", "OnPlay");
		Wait(1.5f);
		Assert.False(Shown("MenuHome"));
		Assert.True(Shown("MenuSolo"));
		Send("MenuSolo", "OnBack");
		Wait(1.5f);
		Assert.False(Shown("MenuSolo"));
		Assert.True(Shown("MenuHome"));
	}

	[Fact]
	public void HomeButtonsOpenShopAndSettingsAndReachThePlugin() {
		Menu();
		// These buttons only forward to the plugin, once each; share passes the translated
		// res_share_txt text.
		Send("MenuHome", "OnMoreGames");
		Send("MenuHome", "OnFacebook");
		Send("MenuHome", "OnShare");
		Assert.Equal(1, Count("[plugin] showMoreGames"));
		Assert.Equal(1, Count("[plugin] showFacebook YOUR_FACEBOOK_PAGE_ID"));
		Assert.Contains("[plugin] share " + TextManager.translate["res_share_txt"], output.ToString());
		Send("MenuHome", "OnShop");
		Wait(1.5f);
		Assert.True(Shown("MenuShop"));
		Send("MenuShop", "OnBack");
		Wait(1.5f);
		Send("MenuHome", "OnSettings");
		Wait(1.5f);
		Assert.True(Shown("MenuSettings"));
	}

	[Fact]
	public void ServicesPopupOpensSignedOutWithAchievementsAndLeaderboardsOff() {
		Menu();
		// Signed out, the popup shows the sign-in label, dims achievements to half alpha and
		// disables the leaderboard collider so it takes no taps.
		Send("MenuHome", "OnGooglePlayServices");
		Wait(1f);
		PopupGPS gps = Find("PopupGPS").GetComponent<PopupGPS>();
		Assert.True(gps.gameObject.activeSelf);
		Assert.Equal(TextManager.translate["res_sign_in"], gps.labelGooglePlus.text);
		Assert.Equal(0.5f, gps.boxAchievement.alpha);
		Assert.False(gps.boxLeaderboard.GetComponent<Collider>().enabled);
	}

	[Fact]
	public void EscapeAsksToQuitNoReturnsAndYesQuitsWhileEscapeInThePopupAnswersNo() {
		Menu();
		// Escape on home asks the quit question; Escape again while the popup is open closes it
		// without quitting.
		Runner.Key(KeyCode.Escape, 0.1f);
		Wait(1f);
		PopupMenu popup = Find("Popup").GetComponent<PopupMenu>();
		Assert.True(popup.gameObject.activeSelf);
		Assert.Equal(TextManager.translate["res_quit"], popup.labelQuestion.text);
		Runner.Key(KeyCode.Escape, 0.1f);
		Wait(1f);
		Assert.False(popup.gameObject.activeSelf);
		Assert.False(Engine.quit);
		Assert.True(Shown("MenuHome"));
		// Yes on a popup with a different question does not quit; only the quit question raised by
		// Escape does, as the final step shows.
		MenuManager.Instance.showPopupYesNo("?", "yes", "no");
		Wait(1f);
		Send("Popup", "OnYes");
		Wait(1f);
		Assert.False(Engine.quit);
		Assert.Equal(1, Count("[plugin] showAchievements"));

		Runner.Key(KeyCode.Escape, 0.1f);
		Wait(1f);
		Send("Popup", "OnYes");
		Wait(1f);
		Assert.True(Engine.quit);
	}

	[Fact]
	public void SurvivalGoesThroughLoadingInSurvivalMode() {
		Menu(("noFirstGame", 1));
		Send("MenuHome", "OnPlay");
		Wait(1.5f);
		// Survival goes straight from the solo panel to Loading with a ToGame transition.
		Send("MenuSolo", "OnSurvival");
		Wait(0.1f);
		Assert.Equal("Loading", Engine.scene);
		Assert.Equal(Mode.Survival, Manager.Instance.modeGame);
		Assert.Equal(Manager.TypeTransition.ToGame, Manager.Instance.transition);
	}

	MenuSelectLevel Levels() {
		Send("MenuHome", "OnPlay");
		Wait(1.5f);
		Send("MenuSolo", "OnStory");
		Wait(1.5f);
		return Find("MenuSelectLevel").GetComponent<MenuSelectLevel>();
	}

	[Fact]
	public void LevelTilesFollowTheSaveAndALockedTileDoesNothing() {
		// levelUnlock 21 marks world 1's tile 19 finished; on world 2, tile 0 is finished, tile 1
		// open and tile 2 locked.
		Menu(("noFirstGame", 1), ("levelUnlock", 21));
		MenuSelectLevel select = Levels();
		Assert.True(select.listSelectorLevels[19].finished);
		Send("MenuSelectLevel", "OnRight");
		Wait(2f);
		Assert.Equal("World 2", select.txtWorld.text);
		Assert.True(select.listSelectorLevels[0].finished);
		Assert.False(select.listSelectorLevels[1].locked);
		Assert.True(select.listSelectorLevels[2].locked);

		// Locked Level3 leaves Menu loaded; Level2 on world 2 starts level 21 with ToGame.
		Send("Level3", "OnClick");
		Wait(0.1f);
		Assert.Equal("Menu", Engine.scene);
		Send("Level2", "OnClick");
		Wait(0.1f);
		Assert.Equal("Loading", Engine.scene);
		Assert.Equal(21, Manager.Instance.level);
		Assert.Equal(Manager.TypeTransition.ToGame, Manager.Instance.transition);
	}

	[Fact]
	public void TheFirstLevelOfAWorldGoesThroughTheIntro() {
		Menu(("noFirstGame", 1));
		Levels();
		Send("Level1", "OnClick");
		Wait(0.1f);
		// The first tile of the first world uses ToStory, so the intro plays before level 0.
		Assert.Equal(Manager.TypeTransition.ToStory, Manager.Instance.transition);
		Assert.Equal(0, Manager.Instance.level);
	}

	[Fact]
	public void SettingsToggleShowAndSaveTheirStateAndMusicOffStopsTheMusic() {
		Menu();
		Send("MenuHome", "OnSettings");
		Wait(1.5f);
		MenuSettings settings = Find("MenuSettings").GetComponent<MenuSettings>();
		// Each toggle switches its sprite to Off at once, and music off also stops listAudio[0].
		Send("MenuSettings", "OnSound");
		Send("MenuSettings", "OnMusic");
		Send("MenuSettings", "OnVibration");
		Assert.Equal("Picto_Sfx_Off", settings.btnSound.spriteName);
		Assert.Equal("Picto_Music_Off", settings.btnMusic.spriteName);
		Assert.Equal("Picto_Vibration_Off", settings.btnVibration.spriteName);
		Assert.False(SoundManager.Instance.listAudio[0].isPlaying);

		// Restart reloads from the save, so the false flags show the toggles were stored, not only
		// drawn.
		Restart("Menu");
		Assert.False(SaveManager.Instance.sound);
		Assert.False(SaveManager.Instance.music);
		Assert.False(SaveManager.Instance.vibration);
	}

	MenuShop Shop() {
		Send("MenuHome", "OnShop");
		Wait(1.5f);
		return Find("MenuShop").GetComponent<MenuShop>();
	}

	[Fact]
	public void ForgeUpgradeTakesThePriceAndRaisesTheLevel() {
		// From 800 gold the first shield upgrade leaves 300, a cost of 500; upgradeShield becomes
		// 1 and only its first level sprite is lit.
		Menu(("currentGold", 800));
		MenuShop shop = Shop();
		Send("MenuShop", "OnUpgradeShield");
		Wait(1f);
		Send("Popup", "OnYes");
		Wait(1f);
		Assert.Equal(300, SaveManager.Instance.currentGold);
		Assert.Equal(1, SaveManager.Instance.upgradeShield);
		Assert.True(shop.listUpShieldSprite[0].enabled);
		Assert.False(shop.listUpShieldSprite[1].enabled);
	}

	[Fact]
	public void ForgeWithoutEnoughCoinsOffersTheUpgradeAllPurchaseWhichStaysUnpaid() {
		// With 100 gold the popup opens with the not-enough text, and Yes asks the plugin for the
		// upgrade-all purchase. No purchase answer comes, so gold, upgradeShield and
		// bonusUpgradeAll stay unchanged.
		Menu(("currentGold", 100));
		Shop();
		Send("MenuShop", "OnUpgradeShield");
		Wait(1f);
		Assert.StartsWith(TextManager.translate["res_not_enough"], Find("Popup").GetComponent<PopupMenu>().labelQuestion.text);
		Send("Popup", "OnYes");
		Wait(1f);
		Assert.Equal(1, Count("[plugin] showBuyFeature com.renrivan.game.Runner.upgradeall"));
		Assert.Equal(100, SaveManager.Instance.currentGold);
		Assert.Equal(0, SaveManager.Instance.upgradeShield);
		Assert.False(SaveManager.Instance.bonusUpgradeAll);
	}

	[Fact]
	public void BonusPurchasesAndRestoreAreAnsweredUnpaid() {
		Menu();
		MenuShop shop = Shop();
		// Buy and restore only reach the plugin; nothing is granted and the shield item stays
		// offered.
		Send("MenuShop", "OnBuyShield");
		Send("MenuShop", "OnRestore");
		Assert.Equal(1, Count("[plugin] showBuyFeature com.renrivan.game.Runner.shield"));
		Assert.Equal(1, Count("[plugin] restorePurchases"));
		Assert.False(SaveManager.Instance.bonusShield);
		Assert.False(SaveManager.Instance.noPub);
		Assert.True(shop.itemShield.activeSelf);
	}

	[Fact]
	public void ShopPagesToTheForgeAndBackReturns() {
		Menu();
		MenuShop shop = Shop();
		// The first page shows only the right arrow; the forge page adds the coin counter and
		// swaps the arrows.
		Assert.True(shop.btnRight.gameObject.activeInHierarchy);
		Assert.False(shop.btnLeft.gameObject.activeInHierarchy);
		Send("MenuShop", "OnRight");
		Wait(1.5f);
		Assert.Equal(TextManager.translate["res_forge"], shop.labelTitle.text);
		Assert.True(shop.goCoins.activeSelf);
		Assert.True(shop.btnLeft.gameObject.activeSelf);
		Assert.False(shop.btnRight.gameObject.activeSelf);
		Send("MenuShop", "OnLeft");
		Wait(1.5f);
		Assert.Equal(TextManager.translate["res_shop"], shop.labelTitle.text);
		Assert.True(shop.btnRight.gameObject.activeSelf);
		Assert.False(shop.btnLeft.gameObject.activeSelf);
		List<AudioClip> played = SoundManager.Instance.effect.played;
		// Click sounds are counted so the later check proves Escape played exactly one click while
		// returning home.
		int clicks = played.FindAll(c => c.name == "Click").Count;
		Runner.Key(KeyCode.Escape, 0.3f);
		Wait(1.5f);
		Assert.Equal(clicks + 1, played.FindAll(c => c.name == "Click").Count);
		Assert.True(Shown("MenuHome"));
		Assert.False(Shown("MenuShop"));
	}

	[Fact]
	public void ShopScrollArrowsMoveTheListUntilItsEnds() {
		Menu();
		MenuShop shop = Shop();
		// Holding down scrolls the list up more than 100 units in a second. It then stops at its
		// end, hides the down arrow and shows the up one.
		Vector3 top = shop.goShop.transform.localPosition;
		Assert.True(shop.btnDown.gameObject.activeSelf);
		Send("MenuShop", "OnPressDown");
		Wait(1f);
		Assert.True(shop.goShop.transform.localPosition.y > top.y + 100f);
		Wait(3f);
		float end = shop.goShop.transform.localPosition.y;
		Assert.False(shop.btnDown.gameObject.activeSelf);
		Assert.True(shop.btnUp.gameObject.activeSelf);
		Wait(0.5f);
		Assert.Equal(end, shop.goShop.transform.localPosition.y);
		Send("MenuShop", "OnReleaseDown");
		// Holding up for five seconds brings the list back to within 20 units below and 1 above
		// its start, and hides the up arrow.
		Send("MenuShop", "OnPressUp");
		Wait(5f);
		Assert.False(shop.btnUp.gameObject.activeSelf);
		Assert.InRange(shop.goShop.transform.localPosition.y, top.y - 20f, top.y + 1f);
	}

	[Fact]
	public void SoloMultiAndLobbyShowAndBackReturns() {
		Menu();
		Send("MenuManager", "showSoloMulti");
		Wait(1.5f);
		Assert.True(Shown("MenuSoloMulti"));
		Send("MenuSoloMulti", "OnMulti");
		Wait(1.5f);
		Assert.True(Shown("MenuLobby"));
		Send("MenuLobby", "OnBack");
		Wait(1.5f);
		Assert.True(Shown("MenuSoloMulti"));
		Send("MenuSoloMulti", "OnBack");
		Wait(1.5f);
		Assert.True(Shown("MenuHome"));
	}

	[Fact]
	public void IntroWalksItsPointsThenGoesToTheGameAndEscapeSkips() {
		// Within two seconds the story camera has zoomed below size 2 and moved over half a unit.
		// After its run the intro sets ToGame, and Escape skips straight to Loading.
		Start("Intro");
		Camera cam = Find("TellUsStory").GetComponent<TellUsStory>().camera;
		Vector3 start = cam.transform.position;
		Wait(2f);
		Assert.Equal("Intro", Engine.scene);
		Assert.True(cam.orthographicSize < 2f);
		Assert.True((cam.transform.position - start).magnitude > 0.5f);
		Wait(20f);
		Assert.Equal(Manager.TypeTransition.ToGame, Manager.Instance.transition);

		Start("Intro");
		Runner.Key(KeyCode.Escape, 0.1f);
		Assert.Equal("Loading", Engine.scene);
	}

	[Fact]
	public void ConcluFadesAndReturnsToTheMenu() {
		// Conclu holds past 5.5 s, sets ToMenu by 11.5 s and reaches Menu by 12.5 s.
		Start("Conclu");
		Wait(5.5f);
		Assert.Equal("Conclu", Engine.scene);
		Wait(6f);
		Assert.Equal(Manager.TypeTransition.ToMenu, Manager.Instance.transition);
		Wait(1f);
		Assert.Equal("Menu", Engine.scene);
	}
}

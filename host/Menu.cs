/*
 * Builds the Menu scene: the managers, a UI panel, three worlds under "Worlds", each menu screen
 * and the running fox. Panel and Settings here also serve the Game scene. Each screen is a
 * component on an object named after its type, and MenuManager keeps a field for each. Some
 * MenuShop and settings fields are filled by reflection on their names, so renaming them throws a
 * NullReferenceException.
 */
using UnityEngine;

namespace Host {

public static partial class Scenes {
	static T Panel<T>(Transform parent) where T : MonoBehaviour {
		// The object takes the type's name, so Panel<MenuShop> makes "MenuShop".
		return Obj(typeof(T).Name, parent).AddComponent<T>();
	}

	/// <summary>A sound, music and vibration panel (menu or in game): its toggles show their "on" sprites.</summary>
	static void Settings(MonoBehaviour settings) {
		Wire(settings, "OnFinishScaleBtn", "tweenAlphaBG=OnFinishAlphaBG");
		// Each row pairs a UISprite field name with the sprite it shows; every field must exist on
		// the settings type and hold a sprite.
		string[,] toggles = { { "btnSound", "Picto_Sfx" }, { "btnMusic", "Picto_Music" }, { "btnVibration", "Picto_Vibration" } };
		for (int i = 0; i < toggles.GetLength(0); i++)
			((UISprite)settings.GetType().GetField(toggles[i, 0]).GetValue(settings)).spriteName = toggles[i, 1];
	}

	static void Menu() {
		Managers();
		Transform panel = Child<UIPanel>(UI(), "Panel").transform;

		MenuManager menu = Obj("MenuManager").AddComponent<MenuManager>();
		// The three menu worlds are kept as prefabs on the menu; "Worlds" is their parent object.
		menu.parentWorld = Obj("Worlds", panel);
		for (int i = 0; i < 3; i++) menu.listPfWorld.Add(World(i));

		MenuHome home = menu.menuHome = Panel<MenuHome>(panel);
		home.menuMoveBtn = MoveBtn(home.transform);
		PopupGPS gps = home.popupGPS = Panel<PopupGPS>(panel);
		Wire(home, "OnFinishScaleBtn", "tweenBg=OnFinishAlpha", "tweenLogo=");
		home.btnAppOfDay.GetComponent<Collider>().enabled = false; // off until OnShowAppOfDay, as Start collapses it
		Obj("Logo", home.transform);

		// The GPS popup sends OnEndPopupGPS to the home screen.
		gps.menuHome = home;
		gps.target = home.gameObject;
		gps.callback = "OnEndPopupGPS";
		Wire(gps, "", "tweenBG=OnEndMove");

		MenuSolo solo = menu.menuSolo = Panel<MenuSolo>(panel);
		solo.menuMoveBtn = MoveBtn(solo.transform);
		Wire(solo, "OnFinishScaleBtn", "tweenAlphaBG=OnFinishAlphaBG");

		MenuSoloMulti soloMulti = menu.menuSoloMulti = Panel<MenuSoloMulti>(panel);
		soloMulti.menuMoveBtn = MoveBtn(soloMulti.transform);
		Wire(soloMulti, "OnFinishScaleBtn", "tweenAlphaBG=OnFinishAlphaBG");

		Obj("ManagerLobby").AddComponent<ManagerLobby>();
		MenuLobby lobby = menu.menuLobby = Panel<MenuLobby>(panel);
		Wire(lobby, "", "tweenBG=OnFinishAlphaBG");

		MenuSelectLevel select = menu.menuSelectLevel = Panel<MenuSelectLevel>(panel);
		select.menuMoveBtn = Child<MenuMoveBtn>(select.transform, "MenuMoveBtn");
		select.listLevels = Obj("Levels", select.transform);
		// Tiles run Level1 to Level20; each icon's rotate and scale tweens name OnFinishRot and
		// OnFinishScale on the move-button object, and each tile sends OnLevel to the select
		// screen.
		for (int i = 0; i < 20; i++) {
			SelectorLevel tile = Child<SelectorLevel>(select.listLevels.transform, "Level" + (i + 1));
			tile.gameObject.AddComponent<BoxCollider>();
			GameObject icon = Obj("Icon", Obj("Button", tile.transform).transform);
			Tween<TweenRotation>(icon, select.menuMoveBtn.gameObject, "OnFinishRot");
			Tween<TweenScale>(icon, select.menuMoveBtn.gameObject, "OnFinishScale");
			tile.txtLevel = Label(tile.transform, "Number");
			tile.lockSprite = Sprite(tile.transform, "Lock", "Lock");
			tile.finishSprite = Sprite(tile.transform, "Finish", "Finish");
			tile.tween = Tween<TweenScale>(tile.gameObject, null, "");
			tile.target = select.gameObject;
			tile.callback = "OnLevel";
		}
		Wire(select, "", "tweenTitle=OnEndMoveTitle", "tweenBG=OnEndAlpha");

		MenuSettings settings = menu.menuSettings = Panel<MenuSettings>(panel);
		settings.menuMoveBtn = MoveBtn(settings.transform);
		Settings(settings);

		MenuShop shop = menu.menuShop = Panel<MenuShop>(panel);
		shop.menuMoveBtn = MoveBtn(shop.transform);
		// The bonus list and the forge scroll in clipped panels, a window of 600 x 500 on content taller than it.
		shop.goShop = Child<UIDraggablePanel>(shop.transform, "goShop");
		shop.goForge = Child<UIDraggablePanel>(shop.transform, "goForge");
		// MenuShop keeps the hidden page at x = 2000.
		shop.goForge.transform.localPosition = new Vector3(2000f, 0f, 0f);
		foreach (UIDraggablePanel p in new[] { shop.goShop, shop.goForge }) {
			UIPanel clip = p.gameObject.AddComponent<UIPanel>();
			clip.clipping = UIDrawCall.Clipping.SoftClip;
			clip.clipRange = new Vector4(0f, 0f, 600f, 500f);
		}
		shop.grid = Child<UIGrid>(shop.goShop.transform, "grid");
		// Grid rows are 160 apart, starting at y = 175.
		shop.grid.cellHeight = 160f;
		shop.grid.transform.localPosition = new Vector3(0f, 175f, 0f);
		// Each item needs both an item and a price field on MenuShop, such as itemShield and
		// priceShield.
		foreach (string item in new[] { "SecondLuck", "Shield", "Slow", "Squirrel", "Fish", "UpgradeBonus", "All" }) {
			GameObject go = Obj("item" + item, shop.grid.transform);
			go.AddComponent<BoxCollider>();
			Sprite(go.transform, "box", "Item_" + item).transform.localScale = new Vector3(500f, 150f, 1f);
			typeof(MenuShop).GetField("item" + item).SetValue(shop, go);
			typeof(MenuShop).GetField("price" + item).SetValue(shop, Label(go.transform, "price" + item));
		}
		// Forge lines step down 160 from 175: 175, 15, -145, -305 and -465. Each line adds three
		// Upgrade sprites to its listUp…Sprite list, which must already exist on MenuShop.
		float lineY = 175f;
		foreach (string up in new[] { "Shield", "Slow", "Squirrel", "Fish", "Heart" }) {
			GameObject line = Obj("line" + up, shop.goForge.transform);
			line.transform.localPosition = new Vector3(0f, lineY, 0f);
			lineY -= 160f;
			Sprite(line.transform, "box", "Forge_" + up).transform.localScale = new Vector3(500f, 150f, 1f);
			line.AddComponent<BoxCollider>();
			typeof(MenuShop).GetField("line" + up).SetValue(shop, line);
			System.Collections.Generic.List<UISprite> sprites = (System.Collections.Generic.List<UISprite>)typeof(MenuShop).GetField("listUp" + up + "Sprite").GetValue(shop);
			for (int i = 0; i < 3; i++) sprites.Add(Sprite(line.transform, "Up" + up + i, "Upgrade"));
		}
		Wire(shop, "OnFinishScaleBtn", "tweenRestore=", "tweenAlphaBG=OnFinishAlphaBG", "tweenTitle=OnEndMoveTitle", "tweenList=OnEndScaleList");

		FoxMenu fox = Obj("FoxMenu", panel).AddComponent<FoxMenu>();
		// The menu fox uses four animations: run, jump and both slide halves.
		fox.spriteAnim = Anim(fox.transform, "Fox", Atlas("FoxAtlas", "Run", "Jump", "Slide_Begin", "Slide_End"));

		PopupMenu popup = menu.popup = Panel<PopupMenu>(panel);
		// The popup object is renamed from "PopupMenu" to "Popup".
		popup.name = "Popup";
		Wire(popup, "", "tweenBG=OnEndMove");
	}
}
}

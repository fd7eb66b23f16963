// Stand-in for the platform plugins (ads, billing, sign-in, cloud save, analytics; global namespace).
// None of those services is rebuilt: each call prints one "[plugin] <call> <arguments>" line.
// Billing answers unpaid, sign-in always fails, cloud save delivers nothing: only a test's own call
// (AnswerTransaction, DeliverCloudData) raises anything else.
using System;
using UnityEngine;

public class PluginScript : MonoBehaviour {
	static PluginScript instance;
	/// <summary>Made on first use; it survives scene loads.</summary>
	public static PluginScript Instance {
		get {
			if (instance == null) {
				GameObject go = new GameObject("PluginScript");
				instance = go.AddComponent<PluginScript>();
				DontDestroyOnLoad(go);
			}
			return instance;
		}
	}

	public delegate void PluginDataCloudDelegate(byte[] data);
	public event PluginDataCloudDelegate CloudData;
	public event Action<bool, PluginProps.InAppType, string> InAppTransaction;
	public event Action<string, string> InAppPrice;

	static void Print(string call, params object[] args) {
		Console.WriteLine(("[plugin] " + call + " " + string.Join(" ", Array.ConvertAll(args, a => Convert.ToString(a)))).TrimEnd());
	}

	/// <summary>For a test's own call only: the store's answer to a purchase.</summary>
	public void AnswerTransaction(bool buy, PluginProps.InAppType type, string id) {
		if (InAppTransaction != null) InAppTransaction(buy, type, id);
	}
	/// <summary>For a test's own call only: the cloud hands back a saved blob.</summary>
	public void DeliverCloudData(byte[] data) {
		if (CloudData != null) CloudData(data);
	}

	public void track(string page) { Print("track", page); }
	public void submitAchievementIncrement(int id, int percent) { Print("submitAchievementIncrement", id, percent); }
	public void submitScore(int id, int score) { Print("submitScore", id, score); }
	public void hidePub(int id) { Print("hidePub", id); }
	public void showPub(int a, int b, int c) { Print("showPub", a, b, c); }
	/// <summary>Billing is not rebuilt: every purchase fails.</summary>
	public void showBuyFeature(string id, string title, string description, string profile) {
		Print("showBuyFeature", id);
		AnswerTransaction(false, PluginProps.InAppType.InAppFailed, id);
	}
	public void restorePurchases() {
		Print("restorePurchases");
		AnswerTransaction(false, PluginProps.InAppType.InAppRestoredFailed, "");
	}
	public void saveIntForCloudIOS(string key, int value) { Print("saveIntForCloudIOS", key, value); }
	public void saveBoolForCloudIOS(string key, bool value) { Print("saveBoolForCloudIOS", key, value); }
	public void saveDataForCloud(byte[] data) { Print("saveDataForCloud", BitConverter.ToString(data ?? new byte[0])); }
	public void initCloud() { Print("initCloud"); }
	public bool isSignedIn() { return false; }
	/// <summary>Sign-in is not rebuilt: it always fails.</summary>
	public void GPGSLogin() { Print("GPGSLogin"); CollectionEventManager.SignInFailed(); }
	public void GPGSLogout() { Print("GPGSLogout"); }
	public void showLeaderboards() { Print("showLeaderboards"); }
	public void showAchievements() { Print("showAchievements"); }
	public void showLeaderboardAchievements() { Print("showLeaderboardAchievements"); }
	public void startAsk4Rate() { Print("startAsk4Rate"); }
	public void showAsk4Rate() { Print("showAsk4Rate"); }
	public void showPromo() { Print("showPromo"); }
	public void showOtherGames() { Print("showOtherGames"); }
	public void showMoreGames() { Print("showMoreGames"); }
	public void showFacebook(string pageId) { Print("showFacebook", pageId); }
	public void share(string text, string subject, string title, string url) { Print("share", text, subject, title, url); }
}

public static class CollectionEventManager {
	public static event Action eventGameServices_onSignInSucceeded;
	public static event Action eventGameServices_onSignInFailed;
	public static event Action eventGameServices_onSignInCanceled;
	internal static void SignInFailed() { if (eventGameServices_onSignInFailed != null) eventGameServices_onSignInFailed(); }
}

public static class AndroidPlugin {
	public static class Core { public static bool IsAmazon() { return false; } }
	public static class Inapp { public static void loadProductDetails() { Console.WriteLine("[plugin] loadProductDetails"); } }
}

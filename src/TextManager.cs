/*
 * Holds the game's fixed English strings in one static table keyed by resource name. Some values
 * are sentence pieces rather than whole sentences, such as "res_ask_upgrade" with no ending and
 * item words ending in "?".
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's texts by resource key, in English.
/// </summary>
public class TextManager {
	/// <summary>
	/// A duplicate key in this initializer would throw when the type first loads. Indexing with an
	/// absent key throws KeyNotFoundException.
	/// </summary>
	public static Dictionary<string, string> translate = new Dictionary<string, string>() {
		{ "res_ask_buy_upgrade", "Do you want to buy all the upgrades?" },
		{ "res_ask_upgrade", "Do you want to upgrade the" },
		{ "res_buy", "Buy" },
		{ "res_fish", "fish?" },
		{ "res_forge", "Forge" },
		{ "res_heart", "heart?" },
		{ "res_no", "No" },
		{ "res_not_enough", "Not enough coins!" },
		{ "res_quit", "Do you really want to quit?" },
		{ "res_share_txt", "I'm running through the forest, come and play with me!" },
		{ "res_shield", "shield?" },
		{ "res_shop", "Shop" },
		{ "res_sign_in", "Sign in" },
		{ "res_sign_out", "Sign out" },
		{ "res_slow", "slow motion?" },
		{ "res_squirrel", "squirrel?" },
		{ "res_world", "World" },
		{ "res_yes", "Yes" },
	};
}

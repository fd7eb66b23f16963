/*
 * Checks that Manager looks up prices and bonus times in the listPriceUpgrade row whose upgrade
 * matches, indexed by level, and gives zero for a bonus with no row.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ManagerTests : GameTest {
	[Fact]
	public void PriceAndDurationComeFromTheBonusRowAndAMissingBonusGivesZero() {
		Manager manager = new GameObject("Manager").AddComponent<Manager>();
		manager.listPriceUpgrade = new List<PriceUpgrade> {
			new PriceUpgrade { upgrade = TypeBonus.Shield, listPrice = new[] { 100, 200, 300 }, listTime = new[] { 3f, 4f, 5f, 6f } },
			new PriceUpgrade { upgrade = TypeBonus.Squirrel, listPrice = new[] { 150, 250, 350 }, listTime = new[] { 1f, 2f, 3f, 4f } },
		};
		// The Shield row {100, 200, 300} at index 1 gives 200, and its four-entry listTime at
		// index 3 gives 6.
		Assert.Equal(200, manager.getPriceUpgrade(TypeBonus.Shield, 1));
		Assert.Equal(350, manager.getPriceUpgrade(TypeBonus.Squirrel, 2));
		Assert.Equal(6f, manager.getTimeBonus(TypeBonus.Shield, 3));
		Assert.Equal(0, manager.getPriceUpgrade(TypeBonus.Heart, 0));
		Assert.Equal(0f, manager.getTimeBonus(TypeBonus.Bridge, 0));
	}
}

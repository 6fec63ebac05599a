/*
 * Checks in-app purchases through OpenIAB. While payments are refused, a purchase delivers
 * nothing; once they are accepted, it delivers exactly once. Reopening the shop or the menu never
 * delivers the same purchase a second time.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
	[Fact]
	public void InAppPurchaseIsDeliveredOnlyOncePaid()
	{
		Play.Menu(inApp: true);
		Play.Click("texShop");
		Play.Click("2 €", 1);
		Assert.Equal(0, Play.Pref("EnergyStore"));
		Assert.True(Play.Shows("Energy package small"));

		OpenIAB.AcceptPaymentsForTest(true);
		Play.Click("2 €", 1);
		Assert.True(Play.Shows("Your purchase has completed successfully."));
		Assert.Equal(20000, Play.Pref("EnergyStore"));

		Play.Click("texShop");
		Play.Wait(1);
		Assert.Equal(20000, Play.Pref("EnergyStore"));
		OpenIAB.AcceptPaymentsForTest(false);
	}

	[Fact]
	public void StoredPurchaseIsDeliveredAgainOnlyToAGameThatLacksIt()
	{
		Play.Menu(inApp: true);
		OpenIAB.AcceptPaymentsForTest(true);
		Play.Click("texShop");
		Play.Click("8 €");
		Assert.Equal(1, Play.Pref("ShipStatus"));
		Assert.Equal(100000, Play.Pref("EnergyStore"));

		Play.Click("texShop");
		Assert.Equal(100000, Play.Pref("EnergyStore"));

		// On a fresh menu, the stored purchase is reported as completed, yet ship status and
		// energy stay at their single delivery.
		Play.Menu(inApp: true);
		Play.Click("texShop");
		Assert.True(Play.Shows("Your purchase has completed successfully."));
		Assert.Equal(1, Play.Pref("ShipStatus"));
		Assert.Equal(100000, Play.Pref("EnergyStore"));
		OpenIAB.AcceptPaymentsForTest(false);
	}
}

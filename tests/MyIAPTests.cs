/*
 * Tests MyIAP over the Store double and an IAPServer double. The Store double starts on the frame
 * after UnityPurchasing.Initialize and processes a Store.Buy at once. Server-side buys go through
 * AndroidBilling, which must be paid first for the Purchase helper to deliver anything. Checks
 * cover the registered catalogue, delivery happening once per payment, recording and reissuing of
 * store purchases, and price info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StandIns;
using UnityEngine.UI;
using Xunit;

public class MyIAPTests
{
	/// <summary>A fresh game whose store has started, with IAPHelper created anew against the server.</summary>
	static MyPlayer Start(IAPServer server)
	{
		MyPlayer player = World.Fresh();
		// Settle lets the deferred OnInitialized arrive. Nulling IAPHelper.inst makes the helper
		// be created again against this server's host.
		World.Settle();
		BuildSettings.IAPHost = server.Host;
		IAPHelper.inst = null;
		AndroidBilling.Requests.Clear();
		return player;
	}

	static void Purchase(string productId)
	{
		// Paying before Buy marks the product as paid. The helper's request is then awaited and
		// the remaining frames are settled.
		AndroidBilling.Pay(productId);
		MyIAP.instance.Buy(productId);
		World.RunFramesUntil(() => IAPHelper.inst.currentRequest == null);
		World.Settle();
	}

	[Fact]
	public void InitRegistersTheRealCatalogue()
	{
		World.Fresh();
		World.Settle();
		Assert.True(MyIAP.instance.isInitialize);
		string[] expected = { "starter_pack", "card_pack", "vip_week", "auto_pack_1", "gold_1", "eggs_1", "noads", "pixelarkmode" };
		Assert.Equal(expected.OrderBy(id => id), Store.Controller.products.all.Select(p => p.definition.id).OrderBy(id => id));
	}

	[Fact]
	public void BuyAsksTheServerThenBillingAndUnpaidGivesNothing()
	{
		using (IAPServer server = new IAPServer { AllowIAP = 0 })
		{
			Start(server);
			MyIAP.instance.Buy("gold_1");
			World.RunFramesUntil(() => IAPHelper.inst.currentRequest == null);
			World.Settle();
			Assert.Equal(new[] { "gold_1" }, AndroidBilling.Requests);
			Assert.False(IAPHelper.inst.AllowIAP);
			Assert.Equal(0, Balance.golds);
			// The server's flag is now false, so a second Buy makes no billing request.
			MyIAP.instance.Buy("gold_1");
			Assert.Single(AndroidBilling.Requests);
		}
	}

	[Fact]
	public void PaidProductsAreDeliveredOnce()
	{
		using (IAPServer server = new IAPServer())
		{
			MyPlayer player = Start(server);
			World.SignIn();
			Purchase("gold_1");
			Assert.Equal(150, Balance.golds);
			Assert.Equal(1, GPGSLogin.BuyItem);
			Assert.Equal(100, World.Progress("CgkI3Lj26q8UEAIQDA"));
			// Buying again without a fresh payment delivers nothing more.
			MyIAP.instance.Buy("gold_1");
			World.Settle();
			Assert.Equal(150, Balance.golds);
			Purchase("gold_1");
			Assert.Equal(300, Balance.golds);

			Purchase("starter_pack");
			Assert.Equal(1, player.Count("StoneAxe"));
			Assert.Equal(2, player.Count("Rope"));
			Assert.Equal(350, Balance.golds);
			Purchase("card_pack");
			Assert.Equal(1, player.Count("Bow"));
			Assert.False(Balance.noAds);
			Purchase("noads");
			Assert.True(Balance.noAds);
			Assert.Equal(5, GPGSLogin.BuyItem);
		}
	}

	[Fact]
	public void StorePurchaseIsRecordedAndIssuedAgain()
	{
		World.Fresh();
		World.Settle();
		List<string> issued = new List<string>();
		WorldEvents.OnBuyItem += issued.Add;
		Assert.False(MyIAP.GetInappStatus("eggs_1"));
		Store.Buy("eggs_1");
		Assert.True(MyIAP.GetInappStatus("eggs_1"));
		Assert.Equal(new[] { "eggs_1" }, issued);
		issued.Clear();
		// This reissue is expected to report eggs_1 twice.
		MyIAP.instance.UpdateIssuePurchase();
		Assert.Equal(2, issued.Count(name => name == "eggs_1"));
	}

	[Fact]
	public void InfoIsGivenForPricedProductsOnly()
	{
		World.Fresh();
		World.Settle();
		Store.SetPrice("vip_week", 1.99m);
		Assert.Equal(1.99m, MyIAP.instance.GetInfo("vip_week").localizedPrice);
		// No price was set for auto_pack_1, so its localizedPrice stays 0 and GetInfo returns
		// null.
		Assert.Null(MyIAP.instance.GetInfo("auto_pack_1"));
	}
}

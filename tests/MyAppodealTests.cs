/*
 * Tests MyAppodeal's interstitial and rewarded-video calls by the balance, player stats, pet and
 * items they leave behind, one rewarded placement per call.
 */
using Survival.Incendent;
using Survival.Interface.Game.Offer;
using Xunit;

public class MyAppodealTests
{
	[Fact]
	public void InterstitialPaysGoldUnlessNoAds()
	{
		World.Fresh();
		Assert.True(MyAppodeal.statusInterstitial());
		Assert.True(MyAppodeal.showInterstitial("Menu"));
		// Only the "Menu" interstitial pays 10 gold. A call without a placement pays nothing, and
		// neither does any call once noAds is set.
		Assert.Equal(10, Balance.golds);
		Assert.True(MyAppodeal.showInterstitial());
		Assert.Equal(10, Balance.golds);
		Balance.noAds = true;
		Assert.True(MyAppodeal.showInterstitial("Menu"));
		Assert.Equal(10, Balance.golds);
	}

	[Fact]
	public void RewardedVideoRewardsItsPlacementOnce()
	{
		MyPlayer player = World.Fresh();
		player.stats.SetStatValue(StatEnum.FOOD, 10);
		player.pet = new PlayerPet { template = ParseObjects.instance.npcs.GetTemplateByName("Lion"), hp = 1 };
		// The 90 points of damage and the low food and pet hp let each reward be seen in the
		// expected values that follow.
		player.AddHP(-90);
		MyAppodeal.showRewardedVideo("Add_HP");
		MyAppodeal.showRewardedVideo("Add_Food");
		MyAppodeal.showRewardedVideo("Add_Dino_HP");
		Assert.Equal(100, player.stats.GetStatValue(StatEnum.HP));
		Assert.Equal(100, player.stats.GetStatValue(StatEnum.FOOD));
		Assert.Equal(120, player.pet.hp);

		player.AddHP(-100);
		// The quest menu is hidden so that the test can see Resurrect show it again.
		SceneQuest.Instance.MenuQuest.gameObject.SetActive(false);
		MyAppodeal.showRewardedVideo("Resurrect");
		Assert.Equal(100, player.stats.GetStatValue(StatEnum.HP));
		Assert.Equal(0, UserControlPerson.instance.m_Character.deathAnim);
		Assert.True(SceneQuest.Instance.MenuQuest.gameObject.activeSelf);

		MyAppodeal.showRewardedVideo("ParachuteRewardVideo");
		World.Settle();
		Assert.Equal(3, player.Count("Meat"));
		Assert.Equal(50, Balance.golds);

		ValuableRewards[] variants = { new ValuableRewards(), new ValuableRewards { Items = new[] { new ShopTemplateActionsItems { name = "Rock", amount = 2 } } } };
		// The index 1 in the tuple picks the second variant, the one holding 2 Rock.
		OfferChecker.Instance.SelectedOffer = (new Offer { Name = "card_offer", Card = new Card { Variants = variants } }, 1);
		MyAppodeal.showRewardedVideo("OfferVideo");
		Assert.Equal(2, player.Count("Rock"));
	}
}

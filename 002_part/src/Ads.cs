using System;
using AppodealAds.Unity.Api;
using Survival.Incendent;

public enum eMyAdsTypes { Interstitial, RewardVideo }

public class MyAdsManager
{
	public static readonly MyAdsManager Instance = new MyAdsManager();
	Action<eMyAdsTypes, bool> callback;

	public void SetCallback(Action<eMyAdsTypes, bool> callback)
	{
		this.callback = callback;
	}

	/// <summary>Shows the ad through Appodeal and tells the callback whether it was shown.</summary>
	public void ShowAds(eMyAdsTypes type)
	{
		// Appodeal.show reports whether the ad could be shown. RewardVideo maps to REWARDED_VIDEO
		// and every other type to INTERSTITIAL.
		bool shown = Appodeal.show(type == eMyAdsTypes.RewardVideo ? Appodeal.REWARDED_VIDEO : Appodeal.INTERSTITIAL);
		// SetCallback replaces rather than adds, so only one listener hears the result. With none
		// set, the result is dropped.
		if (callback != null)
			callback(type, shown);
	}
}

/// <summary>
/// The stat sliders' rewards for a watched video: each fills its stat up to the maximum.
/// </summary>
public class SlidersController
{
	public static readonly SlidersController Instance = new SlidersController();

	public void RewardVideoAddHp() { MyPlayer.instance.AddHP(MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_HP)); }
	public void RewardVideoAddFood() { MyPlayer.instance.AddFood(MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_FOOD)); }
	/// <summary>
	/// AddHP clamps to the template's hp, so adding the full hp fills the pet exactly.
	/// </summary>
	public void RewardVideoAddDinoHp() { MyPlayer.instance.pet.AddHP(MyPlayer.instance.pet.template.hp); }
}

namespace Survival.Interface.RewardedChest
{
	public class RewardedVideoChecker
	{
		public static readonly RewardedVideoChecker Instance = new RewardedVideoChecker();

		/// <summary>The video for the parachute chest has been watched: the chest gives its rewards.</summary>
		public void VideoHasShown()
		{
			ShopTemplate chest = ParseObjects.instance.parachuteChest;
			RewardPanel.Instance.Show(chest.items, chest.money, chest.pet, chest.currency, new ActionEntityWhereFromTake { Name = "ParachuteChest" });
		}
	}
}

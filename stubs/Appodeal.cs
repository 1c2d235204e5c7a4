// Stand-in for the Appodeal ads plugin (AppodealAds.Unity): an ad type is loaded once it is
// initialised, and a shown ad plays to its end, telling the registered listener as it goes.
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
	public interface IInterstitialAdListener
	{
		void onInterstitialLoaded(bool isPrecache);
		void onInterstitialFailedToLoad();
		void onInterstitialShown();
		void onInterstitialClicked();
		void onInterstitialClosed();
	}

	public interface IRewardedVideoAdListener
	{
		void onRewardedVideoLoaded(bool isPrecache);
		void onRewardedVideoFailedToLoad();
		void onRewardedVideoShown();
		void onRewardedVideoClosed(bool finished);
		void onRewardedVideoFinished(double amount, string name);
	}

	public interface IPermissionGrantedListener
	{
		void writeExternalStorageResponse(int result);
		void accessCoarseLocationResponse(int result);
	}
}

namespace AppodealAds.Unity.Api
{
	public static class Appodeal
	{
		public const int INTERSTITIAL = 3;
		public const int REWARDED_VIDEO = 128;
		static int initialized;
		static IInterstitialAdListener interstitialListener;
		static IRewardedVideoAdListener rewardedVideoListener;

		public static void initialize(string appKey, int adTypes) { initialized |= adTypes; }
		public static void setInterstitialCallbacks(IInterstitialAdListener listener) { interstitialListener = listener; }
		public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { rewardedVideoListener = listener; }
		/// <summary>
		/// Here an ad type counts as loaded as soon as it is initialised, and no loaded callback is
		/// ever made; the real SDK loads ads over the network first.
		/// </summary>
		public static bool isLoaded(int adType) { return (initialized & adType) == adType; }
		public static void onResume() { }

		/// <summary>
		/// Listeners are called at once inside show; the real SDK calls them later, as the ad
		/// plays.
		/// </summary>
		public static bool show(int adType, string placement = "default")
		{
			if (!isLoaded(adType))
				return false;
			if (adType == INTERSTITIAL && interstitialListener != null)
			{
				interstitialListener.onInterstitialShown();
				interstitialListener.onInterstitialClosed();
			}
			else if (adType == REWARDED_VIDEO && rewardedVideoListener != null)
			{
				rewardedVideoListener.onRewardedVideoShown();
				rewardedVideoListener.onRewardedVideoFinished(1, placement);
				rewardedVideoListener.onRewardedVideoClosed(true);
			}
			return true;
		}
	}
}

/*
 * Static hubs that the game calls through. WorldEvents and SystemEvents turn each raise method
 * into an invoke of a static event. MyDebug and Analytics only write to the Unity log, and
 * Localization looks texts up in the game data. PlayerSound only records the name of the last
 * sound asked for, and the remaining classes hold static flags or give the clock. Because the
 * events are static, handlers stay attached until they unsubscribe, whatever object added them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world's events. Each member raises a static event of its own with its arguments.
/// </summary>
public static class WorldEvents
{
	/// <summary>
	/// These are field-like events, so code outside this class can only subscribe or unsubscribe;
	/// raising them has to go through the methods below.
	/// </summary>
	public static event Action OnSaveToDiskError, OnEventOfferBuy, OnBuyItemEnd, OnEventStartLoading, OnTutorialNextStep,
		OnUpdateHP, OnUpdateFood, OnUpdateOxygen, OnUpdateSpeedBtn, OnPlayerDie;
	public static event Action<string> OnBuyItem, OnSystemMsg;
	public static event Action<bool> OnPlayerRotate;
	public static event Action<List<SavePlayerItems>> OnPlayerDropItem;
	public static event Action<PlayerItemsTemplate> OnItemEqipNoAnimation;
	/// <summary>
	/// One delegate type serves three events: the first gets the target being attacked, the other
	/// two get the attacker.
	/// </summary>
	public static event Action<UniqueObject> OnAttackUniqueObject, OnPlayerAttacked, OnPetAttacked;

	/// <summary>
	/// With ?. each raise does nothing while nobody is subscribed, and the delegate is read once,
	/// so a handler removed between the check and the call cannot cause a null dereference.
	/// </summary>
	public static void SaveToDiskError() { OnSaveToDiskError?.Invoke(); }
	public static void BuyItem(string productName) { OnBuyItem?.Invoke(productName); }
	public static void EventOfferBuy() { OnEventOfferBuy?.Invoke(); }
	public static void BuyItemEnd() { OnBuyItemEnd?.Invoke(); }
	public static void EventStartLoading() { OnEventStartLoading?.Invoke(); }
	public static void PlayerRotate(bool value) { OnPlayerRotate?.Invoke(value); }
	public static void PlayerDropItem(List<SavePlayerItems> items) { OnPlayerDropItem?.Invoke(items); }
	public static void SystemMsg(string message) { OnSystemMsg?.Invoke(message); }
	public static void TutorialNextStep() { OnTutorialNextStep?.Invoke(); }
	public static void ItemEqipNoAnimation(PlayerItemsTemplate item) { OnItemEqipNoAnimation?.Invoke(item); }
	public static void UpdateHP() { OnUpdateHP?.Invoke(); }
	public static void UpdateFood() { OnUpdateFood?.Invoke(); }
	public static void UpdateOxygen() { OnUpdateOxygen?.Invoke(); }
	public static void UpdateSpeedBtn() { OnUpdateSpeedBtn?.Invoke(); }
	public static void AttackUniqueObject(UniqueObject target) { OnAttackUniqueObject?.Invoke(target); }
	public static void PlayerAttacked(UniqueObject attacker) { OnPlayerAttacked?.Invoke(attacker); }
	public static void PetAttacked(UniqueObject attacker) { OnPetAttacked?.Invoke(attacker); }
	public static void PlayerDie() { OnPlayerDie?.Invoke(); }
}

public static class SystemEvents
{
	public static event Action<bool> OnGPGSLogin;
	public static void GPGSLogin(bool authenticated) { OnGPGSLogin?.Invoke(authenticated); }
}

public static class MyDebug
{
	public static void Log(string message) { Debug.Log(message); }
	public static void LogError(string message) { Debug.LogError(message); }
}

/// <summary>
/// The game's analytics: each event is logged.
/// </summary>
public static class Analytics
{
	public static void ShowAds(string type, string placement) { Debug.Log("Analytics ShowAds " + type + " " + placement); }
	public static void BuyOffer(string offer) { Debug.Log("Analytics BuyOffer " + offer); }
	public static void OfferStatistic(string action, string offer) { Debug.Log("Analytics OfferStatistic " + action + " " + offer); }
	public static void Purchase(string item, string detail) { Debug.Log("Analytics Purchase " + item + " " + detail); }
}

public static class Localization
{
	/// <summary>The text for a key from the game data; a missing key gives the key itself.</summary>
	public static string GetText(string key)
	{
		string text;
		// TryGetValue keeps a missing key from throwing, and returning the key puts it on screen
		// in place of the text; a null key throws ArgumentNullException.
		return ParseObjects.instance.texts.TryGetValue(key, out text) ? text : key;
	}
}

public static class PlayerSound
{
	/// <summary>
	/// Nothing is played here: each method below only overwrites this with its own name, so it
	/// holds the latest request and earlier ones are lost.
	/// </summary>
	public static string lastSound;
	public static void EatItem() { lastSound = "EatItem"; }
	public static void EatingDino() { lastSound = "EatingDino"; }
	public static void GetDamage() { lastSound = "GetDamage"; }
	public static void PlayerDeath() { lastSound = "PlayerDeath"; }
	public static void SetBuilding() { lastSound = "SetBuilding"; }
}

public class PanelAdmin
{
	public static bool InfinityStat;
}

public class QualityManager
{
	public static bool isLow;
}

public class MyNetworkTime
{
	public static readonly MyNetworkTime Instance = new MyNetworkTime();
	/// <summary>
	/// This is the device clock in UTC, not a time fetched from a network.
	/// </summary>
	public DateTime GetTimeUTC() { return DateTime.UtcNow; }
}

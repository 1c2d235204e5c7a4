using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Survival.Incendent;
using Survival.Interface.Game.Offer;

public enum Currency { REAL, GOLD, CRYSTAL_EGG }

/// <summary>
/// The player's money and the no-ads purchase, kept in PlayerPrefs.
/// </summary>
public static class Balance
{
	/// <summary>
	/// The key is "Balance" plus the enum name, e.g. "BalanceGOLD"; a currency never set reads 0.
	/// </summary>
	public static int Get(Currency currency) { return PlayerPrefs.GetInt("Balance" + currency, 0); }

	public static void Add(Currency currency, int amount)
	{
		// A negative amount takes money away; each call saves PlayerPrefs at once.
		PlayerPrefs.SetInt("Balance" + currency, Get(currency) + amount);
		PlayerPrefs.Save();
	}

	public static int golds
	{
		get { return Get(Currency.GOLD); }
		// Assignment becomes a difference: with 30 gold, golds = 50 adds 20 and golds = 10 adds
		// -20.
		set { Add(Currency.GOLD, value - golds); }
	}

	public static bool noAds
	{
		get { return PlayerPrefs.GetInt("NoAds", 0) == 1; }
		set { PlayerPrefs.SetInt("NoAds", value ? 1 : 0); PlayerPrefs.Save(); }
	}

	public static bool showAds { get { return !noAds; } }

	public static void AddCoinInterstitial()
	{
		// The reward per interstitial comes from the game data in ParseObjects.
		Add(Currency.GOLD, ParseObjects.instance.interstitialGold);
	}
}

[Serializable]
public class ShopTemplate
{
	public string name;
	/// <summary>What the player pays with.</summary>
	public Currency currency;
	public bool isNoAds;
	public ShopTemplateActionsItems[] items = new ShopTemplateActionsItems[0];
	public ShopTemplateActionsMoney[] money = new ShopTemplateActionsMoney[0];
	public ShopTemplateActionsPet[] pet = new ShopTemplateActionsPet[0];
}

/// <summary>
/// A purchase the store reports, by product name.
/// </summary>
public class EventBuyItem
{
	public string name;

	public EventBuyItem(string name)
	{
		this.name = name;
	}
}

public static class CastHelper
{
	public static bool Cast<T>(object value, out T result)
	{
		// A null value never fits, even for a reference type T, so it gives false and default.
		bool fits = value is T;
		result = fits ? (T)value : default(T);
		return fits;
	}
}

/// <summary>
/// The offers panel; after an offer is bought it shows the offers again.
/// </summary>
public class PanelOfferBuy
{
	public static readonly PanelOfferBuy Instance = new PanelOfferBuy();
	public int updates;

	public void UpdateBuyOffer()
	{
		updates++;
	}
}

public enum EssenceSourceEnum { shop, offers, dino }

public class EssencesBonusManager
{
	public static readonly EssencesBonusManager Instance = new EssencesBonusManager();

	/// <summary>The active essence bonuses: the factor by which each source's rewards are raised.</summary>
	public Dictionary<EssenceSourceEnum, float> activeBonuses = new Dictionary<EssenceSourceEnum, float>();

	/// <summary>The rewards, raised by the bonus active for their source; unchanged when none is.</summary>
	public ShopTemplate CheckForBonus(ShopTemplateActionsItems[] items, ShopTemplateActionsMoney[] money, ShopTemplateActionsPet[] pet, EssenceSourceEnum source)
	{
		float k;
		// No bonus for the source means a factor of 1, so amounts come back unchanged, in new
		// objects.
		if (!activeBonuses.TryGetValue(source, out k))
			k = 1f;
		// items and money must not be null, as Select throws on them; only pet may be null, and
		// pets are not scaled.
		return new ShopTemplate
		{
			items = items.Select(i => new ShopTemplateActionsItems { name = i.name, amount = Mathf.FloorToInt(i.amount * k) }).ToArray(),
			money = money.Select(m => new ShopTemplateActionsMoney { currency = m.currency, name = m.name, amount = Mathf.FloorToInt(m.amount * k) }).ToArray(),
			pet = pet ?? new ShopTemplateActionsPet[0]
		};
	}
}

/// <summary>
/// Shows the player what he got, and gives it: items to the inventory, money to the balance, pets to
/// the collection. Items and money go into the action log as got from where they came.
/// </summary>
public class RewardPanel
{
	public static readonly RewardPanel Instance = new RewardPanel();
	public bool shown;

	public void Show(ShopTemplateActionsItems[] items, ShopTemplateActionsMoney[] money, ShopTemplateActionsPet[] pet, Currency currency, ActionEntity from)
	{
		shown = true;
		MyPlayer.instance.AddItem(items);
		foreach (ShopTemplateActionsItems item in items)
			Log(new ActionEntityWhatItem { Name = item.name, Subtype = item.itemInfo.type, Amount = item.amount }, from);
		foreach (ShopTemplateActionsMoney m in money)
		{
			// Every money entry is added and saved on its own, even two of the same currency.
			Balance.Add(m.currency, m.amount);
			Log(new ActionEntityWhatCurrency { Name = m.name, Amount = m.amount }, from);
		}
		foreach (ShopTemplateActionsPet p in pet)
			MyPlayer.instance.petCollection.BuyPet(ParseObjects.instance.npcs.GetTemplateByName(p.name), NPCColorEnum.NORMAL);
	}

	static void Log(ActionEntity what, ActionEntity from)
	{
		// Only X and Z of the player's position are logged; the height is dropped.
		Vector3 position = SceneIsland.instance.player.position;
		AtomicActionChecker.AddAction(new AtomicGet { Position = new Coordinate { X = position.x, Z = position.z }, Time = MyNetworkTime.Instance.GetTimeUTC(), What = what, From = from });
	}
}

namespace Survival.Interface.Game.Offer
{
	[Serializable]
	public class ValuableRewards
	{
		public ShopTemplateActionsItems[] Items = new ShopTemplateActionsItems[0];
		public ShopTemplateActionsMoney[] Money = new ShopTemplateActionsMoney[0];
		public ShopTemplateActionsPet[] Pet = new ShopTemplateActionsPet[0];
	}

	/// <summary>A card offer: the player picks one of its reward variants.</summary>
	[Serializable]
	public class Card
	{
		public ValuableRewards[] Variants;
	}

	[Serializable]
	public class Offer
	{
		public string Name;
		public Currency Currency;
		public bool IsNoAds;
		public Card Card;
		public ValuableRewards ValuableRewards = new ValuableRewards();
	}

	public class TimedOffer : Offer { }
	public class Subscription : Offer { }
	public class AutoOffer : Offer { }

	[Serializable]
	public class OffersCollections
	{
		public List<TimedOffer> CommonDateOffers = new List<TimedOffer>();
		public List<Subscription> Subscriptions = new List<Subscription>();
		public List<IndividualOffersCollection> AutoOfferLists = new List<IndividualOffersCollection>();
	}

	[Serializable]
	public class IndividualOffersCollection
	{
		public List<AutoOffer> IndividualAutoOffers = new List<AutoOffer>();
	}

	public class OfferChecker
	{
		public static readonly OfferChecker Instance = new OfferChecker();

		/// <summary>The offer of that name from any of the game data's offer lists; null when there is none.</summary>
		public Offer GetOffer(string name)
		{
			OffersCollections offers = ParseObjects.instance.Offers;
			// Lists are searched in this order: date offers, subscriptions, then every auto-offer
			// list; with duplicate names the first wins. Cast makes the element type Offer so the
			// other lists can be appended.
			return offers.CommonDateOffers.Cast<Offer>().Concat(offers.Subscriptions).Concat(offers.AutoOfferLists.SelectMany(l => l.IndividualAutoOffers))
				.FirstOrDefault(o => o.Name == name);
		}

		/// <summary>The offer the player picked to get for watching a video, with the card variant he picked.</summary>
		public (Offer offer, int card)? SelectedOffer;

		/// <summary>The video has been watched: the selected offer's rewards are given.</summary>
		public void OnAdsShow((Offer offer, int card) selected)
		{
			// Without a card the offer's plain rewards are given; with one, card must index one of
			// its variants.
			ValuableRewards rewards = selected.offer.Card == null ? selected.offer.ValuableRewards : selected.offer.Card.Variants[selected.card];
			RewardPanel.Instance.Show(rewards.Items, rewards.Money, rewards.Pet, selected.offer.Currency, new ActionEntityWhereFromShop { Name = "Ads" });
		}

		public void CheckCard(Offer offer, int variant, out ShopTemplateActionsItems[] items, out ShopTemplateActionsMoney[] money, out ShopTemplateActionsPet[] pet)
		{
			// The offer must have a card, and variant must lie within its variants.
			ValuableRewards rewards = offer.Card.Variants[variant];
			items = rewards.Items;
			money = rewards.Money;
			pet = rewards.Pet;
		}
	}
}

namespace Survival.Interface.Game.Sales
{
	public enum ShopCategory { GOLD, CRYSTAL_EGG }

	[Serializable]
	public class CategoryBonusSaleParams
	{
		public ShopCategory SaleCategory;
		public float SaleQuantityCoef;
	}

	/// <summary>A sale that raises what the shop's categories give, between its dates.</summary>
	[Serializable]
	public class CategoryBonusSale
	{
		public string Name;
		public DateTime Start;
		public DateTime End;
		public List<CategoryBonusSaleParams> CategoriesSale = new List<CategoryBonusSaleParams>();
	}

	public class RunningSale
	{
		public object ActiveSale;
	}

	public class SalesChecker
	{
		public static readonly SalesChecker Instance = new SalesChecker();

		/// <summary>The sale running now, by the game data's dates; null when none runs.</summary>
		public RunningSale CurrentSale
		{
			get
			{
				DateTime now = MyNetworkTime.Instance.GetTimeUTC();
				// Start is inclusive and End exclusive; when sales overlap, the first in the list
				// wins.
				CategoryBonusSale sale = ParseObjects.instance.sales.Find(s => s.Start <= now && now < s.End);
				return sale == null ? null : new RunningSale { ActiveSale = sale };
			}
		}

		public void SaveAllSales()
		{
			SaveController.Write("Sales.json", ParseObjects.instance.sales);
		}
	}
}

namespace Survival.Creature { }

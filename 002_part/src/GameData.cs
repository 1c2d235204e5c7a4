using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Sales;

/// <summary>
/// The game data, read once from GameData.json, which ships inside the game's assembly.
/// </summary>
[Serializable]
public class ParseObjects
{
	static ParseObjects _instance;

	public static ParseObjects instance
	{
		get
		{
			// Read on first access only and kept after that. A missing GameData.json resource
			// gives a null stream, and the StreamReader then throws.
			if (_instance == null)
				using (StreamReader reader = new StreamReader(typeof(ParseObjects).Assembly.GetManifestResourceStream("GameData.json")))
					_instance = JsonUtility.FromJson<ParseObjects>(reader.ReadToEnd());
			return _instance;
		}
	}

	public ItemsData items;
	public NpcsData npcs;
	public ShopData shop;
	public OffersCollections Offers;
	public List<CategoryBonusSale> sales;
	public List<ResourcesTemplate> resources;
	public List<RecipeTemplate> recipes;
	public Dictionary<string, string> texts;
	/// <summary>The gold an interstitial ad pays.</summary>
	public int interstitialGold;
	/// <summary>What the parachute chest holds, opened by a rewarded video.</summary>
	public ShopTemplate parachuteChest;
}

[Serializable]
public class ItemsData
{
	public List<ItemTemplate> templates;
	public ItemProperties Properties;

	/// <summary>
	/// Find gives null when nothing matches. With duplicate ids or names, the first template in the
	/// list wins.
	/// </summary>
	public ItemTemplate GetTemplate(int itemId) { return templates.Find(t => t.itemId == itemId); }
	public ItemTemplate GetTemplate(string itemName) { return templates.Find(t => t.itemName == itemName); }
}

/// <summary>
/// Which item types count as armour and as weapons, and the factor each list carries.
/// </summary>
[Serializable]
public class ItemProperties
{
	public List<ItemPropertiesList> lists;

	public bool ContainsInList(ItemGlobalPropertiesListType list, WeaponType type) { return lists.Exists(l => l.list == list && l.types.Contains(type)); }
	/// <summary>
	/// Every list type asked for needs an entry. With none, Find gives null and reading k throws.
	/// </summary>
	public float GetK(ItemGlobalPropertiesListType list) { return lists.Find(l => l.list == list).k; }
}

[Serializable]
public class ItemPropertiesList
{
	public ItemGlobalPropertiesListType list;
	public List<WeaponType> types;
	public float k;
}

[Serializable]
public class NpcsData
{
	public List<NPCTemplate> templates;

	public NPCTemplate GetTemplateByName(string name) { return templates.Find(t => t.name == name); }
}

[Serializable]
public class ShopData
{
	public List<ShopTemplate> templates;

	/// <summary>
	/// This is lazy: the filter runs each time the result is enumerated, against the list as it is
	/// then.
	/// </summary>
	public IEnumerable<ShopTemplate> GetTemplatesFrom(Currency currency) { return templates.Where(t => t.currency == currency); }

	/// <summary>A copy, so that what a buyer changes in it stays out of the game data; null for an unknown name.</summary>
	public ShopTemplate GetTemplate(string name)
	{
		ShopTemplate template = templates.Find(t => t.name == name);
		// The JSON round trip gives a separate object, so changes to the copy never reach the
		// stored template. Fields JsonUtility skips come back as defaults.
		return template == null ? null : JsonUtility.FromJson<ShopTemplate>(JsonUtility.ToJson(template));
	}
}

/*
 * Item data and the player's inventory. Templates from the game data describe each item type.
 * PlayerItemsTemplate is one inventory stack that refers to its template by id and looks it up
 * again on every itemInfo read. PlayerItemsColection keeps the stacks and answers slot and name
 * queries. Through the ItemFoSave overloads it turns stacks, names or ids into SavePlayerItems
 * records. Recipe, roulette and shop-action classes carry item names and amounts, which are
 * resolved to templates the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// This is the item's kind throughout, not only for weapons: resources, food, armour and buildings
/// are among its values.
/// </summary>
public enum WeaponType { Hand, Resource, Food, Axe, Pickaxe, Sword, Bow, Arrow, Armor, Building }

/// <summary>
/// BothArm is the slot of two-hand items. GetItemInMainArm checks RightArm before it, and
/// ShootingWeaponIsEqiped looks only here.
/// </summary>
public enum EquipedSlot { None, LeftArm, RightArm, BothArm, Head, Head2, Body, HightLeg, BottomLeg, Quiver }

/// <summary>
/// Each current stat has a MAX_ counterpart; PlayerStats starts these six at 100 and DEFENSE and
/// ATTACK at 0.
/// </summary>
public enum StatEnum { HP, MAX_HP, FOOD, MAX_FOOD, OXYGEN, MAX_OXYGEN, DEFENSE, ATTACK }

public enum ItemGlobalPropertiesListType { armor, weapon }

[Serializable]
public class ItemTemplate
{
	public int itemId;
	public string itemName;
	public int max_stack = 1;
	public WeaponType type;
	public EquipedSlot slot;
	public bool is_for_equip;
	public bool forShooting;
	/// <summary>0 or less: the item never breaks.</summary>
	public int durability;
	public ItemUseProperties properties = new ItemUseProperties();
	/// <summary>What using (eating) the item does.</summary>
	public List<ItemActions> actions = new List<ItemActions>();
	/// <summary>What the item adds to the player's stats while equipped.</summary>
	public List<ItemActions> stats = new List<ItemActions>();

	public float getStatValue(StatEnum stat)
	{
		// This sums every entry for the stat, so two entries of DEFENSE 5 give 10; a stat the item
		// has no entry for gives 0.
		return stats.Where(s => s.stat == stat).Sum(s => s.value);
	}
}

[Serializable]
public class ItemUseProperties
{
	public bool is_for_use;
}

[Serializable]
public class ItemActions
{
	public StatEnum stat;
	public float value;
}

/// <summary>
/// One stack in the player's inventory.
/// </summary>
[Serializable]
public class PlayerItemsTemplate
{
	public int itemObjectId;
	public int itemTemplateId;
	public int itemCount;
	public int itemDurability;
	public bool isEquipped;

	/// <summary>
	/// The template is found by a linear search of the game data on every read; an id missing from
	/// the data gives null.
	/// </summary>
	public ItemTemplate itemInfo { get { return ParseObjects.instance.items.GetTemplate(itemTemplateId); } }

	/// <summary>The order in which stacks are used up: unequipped before equipped, then smaller stacks first.</summary>
	public int CompareTo(PlayerItemsTemplate other)
	{
		// false sorts before true, so an unequipped stack of 5 comes before an equipped stack of
		// 1, and unequipped stacks of 3 and 7 order 3 first. The class implements no interface, so
		// sorting needs this method passed as a comparison delegate.
		return isEquipped != other.isEquipped ? isEquipped.CompareTo(other.isEquipped) : itemCount.CompareTo(other.itemCount);
	}
}

/// <summary>
/// Items as they are dropped, stored in boxes and handed between inventories.
/// </summary>
[Serializable]
public class SavePlayerItems
{
	public int itemTemplateId;
	public string itemName;
	public int itemCount;
	public int itemDurability;

	public ItemTemplate itemInfo { get { return ParseObjects.instance.items.GetTemplate(itemTemplateId); } }
}

public class ResourceAddItem
{
	public string name;
	public int count;

	public ResourceAddItem(string name, int count)
	{
		this.name = name;
		this.count = count;
	}
}

public class PlayerItemsColection
{
	public List<PlayerItemsTemplate> Items = new List<PlayerItemsTemplate>();

	public List<PlayerItemsTemplate> GetItemsWithName(string name)
	{
		// This matches on the template's name, resolving the template again for every stack.
		return Items.FindAll(i => i.itemInfo.itemName == name);
	}

	public PlayerItemsTemplate GetItemWithName(string name)
	{
		// Gives the first match in list order, or null when no stack has the name.
		return Items.Find(i => i.itemInfo.itemName == name);
	}

	public void UpdateItemCount(PlayerItemsTemplate item, int count)
	{
		item.itemCount = count;
	}

	public PlayerItemsTemplate AddItem(int objectId, int templateId, int count)
	{
		PlayerItemsTemplate item = new PlayerItemsTemplate { itemObjectId = objectId, itemTemplateId = templateId, itemCount = count };
		// Each call adds a separate stack, even when a stack of the same template exists, and the
		// new stack starts at the template's durability.
		item.itemDurability = item.itemInfo.durability;
		Items.Add(item);
		return item;
	}

	public void UpdateItem(PlayerItemsTemplate item, int count, int durability, bool equipped)
	{
		item.itemCount = count;
		item.itemDurability = durability;
		item.isEquipped = equipped;
	}

	public void UpdateItem(int itemObjectId, int count, int durability, bool equipped)
	{
		// For an unknown id, Find gives null and the overload above then throws
		// NullReferenceException.
		UpdateItem(Items.Find(i => i.itemObjectId == itemObjectId), count, durability, equipped);
	}

	public void UpdateItemEquipped(PlayerItemsTemplate item, bool equipped)
	{
		item.isEquipped = equipped;
	}

	public void UpdateItemDurability(PlayerItemsTemplate item, int durability)
	{
		item.itemDurability = durability;
	}

	public void DeleteItem(PlayerItemsTemplate item)
	{
		// Remove compares by reference, so only this instance is taken out, never another stack
		// with the same values.
		Items.Remove(item);
	}

	public void Clear()
	{
		Items.Clear();
	}

	public void DeleteNotEqip()
	{
		Items.RemoveAll(i => !i.isEquipped);
	}

	public List<SavePlayerItems> GetListForSave()
	{
		return ItemFoSave(Items);
	}

	public List<PlayerItemsTemplate> GetItemsUneqip()
	{
		return Items.FindAll(i => !i.isEquipped);
	}

	/// <summary>The equipped items, in the given slots only when slots are given.</summary>
	public List<PlayerItemsTemplate> GetItemsEqip(params EquipedSlot[] slots)
	{
		// An empty params array means no slot filter. GetItemsEqip() gives all equipped stacks,
		// and GetItemsEqip(EquipedSlot.Head) gives only those whose template slot is Head.
		return Items.FindAll(i => i.isEquipped && (slots.Length == 0 || slots.Contains(i.itemInfo.slot)));
	}

	public bool GetItemInSlotEqiped(EquipedSlot slot)
	{
		return GetItemInSlot(slot) != null;
	}

	/// <summary>The item equipped in the slot, or null when the slot is empty.</summary>
	public PlayerItemsTemplate GetItemInSlot(EquipedSlot slot)
	{
		// When several equipped stacks share a slot, the first in list order wins.
		return GetItemsEqip(slot).FirstOrDefault();
	}

	/// <summary>The main arm is the right arm, or both arms for a two-hand item.</summary>
	public PlayerItemsTemplate GetItemInMainArm()
	{
		// ?? falls back to BothArm only when RightArm is empty, so an item in the right arm hides
		// a two-hand one.
		return GetItemInSlot(EquipedSlot.RightArm) ?? GetItemInSlot(EquipedSlot.BothArm);
	}

	public PlayerItemsTemplate GetItemInLeftArm()
	{
		return GetItemInSlot(EquipedSlot.LeftArm);
	}

	public bool ShootingWeaponIsEqiped()
	{
		PlayerItemsTemplate weapon = GetItemInSlot(EquipedSlot.BothArm);
		// Only a two-hand item counts; a forShooting item in RightArm gives false.
		return weapon != null && weapon.itemInfo.forShooting;
	}

	public void LoadItem(List<PlayerItemsTemplate> items)
	{
		// This copies the list, so later changes to the caller's list don't reach the inventory,
		// but the stack objects themselves are shared.
		Items = new List<PlayerItemsTemplate>(items);
	}

	/// <summary>Fast-slot ids whose item is gone become 0, the empty slot.</summary>
	public int[] CheckItemId(int[] ids)
	{
		// With stacks 4 and 9 in the inventory, {4, 7, 9} becomes {4, 0, 9}. A new array is
		// returned and each id keeps its position.
		return ids.Select(id => Items.Exists(i => i.itemObjectId == id) ? id : 0).ToArray();
	}

	public static List<SavePlayerItems> ItemFoSave(List<ResourceAddItem> items)
	{
		// Each ResourceAddItem becomes one record, and the records are flattened into one list in
		// input order.
		return items.SelectMany(i => ItemFoSave(i.name, i.count)).ToList();
	}

	public static List<SavePlayerItems> ItemFoSave(string itemName, int count)
	{
		// For an unknown name, GetTemplate gives null and reading .itemId throws.
		return ItemFoSave(ParseObjects.instance.items.GetTemplate(itemName).itemId, count);
	}

	public static List<SavePlayerItems> ItemFoSave(int templateId, int count)
	{
		ItemTemplate template = ParseObjects.instance.items.GetTemplate(templateId);
		// Records made from a template get the template's durability; records made from a stack
		// below keep that stack's current durability.
		return new List<SavePlayerItems> { new SavePlayerItems { itemTemplateId = templateId, itemName = template.itemName, itemCount = count, itemDurability = template.durability } };
	}

	public static List<SavePlayerItems> ItemFoSave(List<PlayerItemsTemplate> items)
	{
		return items.Select(i => ItemFoSave(i)).ToList();
	}

	public static SavePlayerItems ItemFoSave(PlayerItemsTemplate item)
	{
		return new SavePlayerItems { itemTemplateId = item.itemTemplateId, itemName = item.itemInfo.itemName, itemCount = item.itemCount, itemDurability = item.itemDurability };
	}
}

[Serializable]
public class RecipeTemplate
{
	public string recipe_name;
	public int product_item_count = 1;
	/// <summary>Where the recipe is crafted.</summary>
	public string type;
	public List<Ingredients> ingredient = new List<Ingredients>();

	/// <summary>
	/// The product is found by recipe_name, so that name must equal an item's itemName.
	/// </summary>
	public ItemTemplate itemInfo { get { return ParseObjects.instance.items.GetTemplate(recipe_name); } }
}

[Serializable]
public class Ingredients
{
	public string item_name;
	public int item_count;
}

public class RouletteAwards
{
	public List<ShopTemplateActionsItems> items = new List<ShopTemplateActionsItems>();
	public List<ShopTemplateActionsMoney> moneys = new List<ShopTemplateActionsMoney>();

	public void AddAward(RouletteAwards other)
	{
		// This appends rather than merges, so two awards of the same item stay as two entries.
		items.AddRange(other.items);
		moneys.AddRange(other.moneys);
	}
}

[Serializable]
public class ShopTemplateActionsItems
{
	public string name;
	public int amount;

	/// <summary>
	/// The template is resolved by name on each read, and is null when no item has that name.
	/// </summary>
	public ItemTemplate itemInfo { get { return ParseObjects.instance.items.GetTemplate(name); } }
}

[Serializable]
public class ShopTemplateActionsMoney
{
	public Currency currency;
	public int amount;
	public string name;
}

[Serializable]
public class ShopTemplateActionsPet
{
	public string name;
}

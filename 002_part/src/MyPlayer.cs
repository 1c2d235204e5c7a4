/*
 * Holds one player's game state as a lazily created singleton: inventory, equipment, stats, bag,
 * pet, world managers and tutorial progress, plus the code that saves and loads them. Every item
 * grant ends in the name-based AddItem, which tops up existing stacks and then opens new ones with
 * ids from GetNewObjectId. The list-based AddItem first checks bag room with CheckAddItem and
 * drops whatever does not fit into the world. Any change to equipment goes through UpdateStats,
 * which rebuilds stats from the equipped items while keeping HP, food and oxygen at the same
 * fraction of their maximums. Most gameplay actions also log an Atomic* record, stamped with the
 * player's X/Z position and network UTC time, to AtomicActionChecker.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Survival.Interface.Game.ControllerStat;
using UnityEngine;

/// <summary>
/// The constructor is private, so instances come only from the instance getter or from NewGame,
/// which replaces the stored object outright.
/// </summary>
public class MyPlayer
{
	/// <summary>
	/// Backing store for the singleton; NewGame overwrites it with a fresh object.
	/// </summary>
	private static MyPlayer _instance;

	public PlayerItemsColection items;

	public PlayerStats stats;

	public PlayerSkills skills;

	public Bag bag;

	public ResourceManager resources;

	public AnimalsManager animals;

	public DropBoxManager dropBox;

	public PlayerChestManager playerChest;

	public BuildingManager buildings;

	public TutorialManager tutorial;

	public PlayerPet pet;

	public PlayerPetCollection petCollection;

	/// <summary>
	/// Written by Save and read back by Load; no other code shown here changes it.
	/// </summary>
	public Vector3 bedPosition = Vector3.zero;

	public Vector3 diePosition = Vector3.zero;

	/// <summary>
	/// Save stores this field and saveRotation as the player's transform, not the live scene
	/// position, so whoever moves the player must update them before saving.
	/// </summary>
	public Vector3 savePosition;

	public Quaternion saveRotation;

	/// <summary>
	/// Six quick-slot entries; Save stores this same array reference, and Load replaces it with the
	/// result of items.CheckItemId on the saved array.
	/// </summary>
	public int[] fastItems = new int[6];

	public GameDifficult difficult;

	public PlayerStatistic statistic;

	public EnumInteractionAction actionType;

	/// <summary>
	/// Object ids currently given to inventory stacks: GetNewObjectId adds to it, ClearId removes
	/// one entry, DeleteItems empties it and UpdatePullItemId refills it from the inventory after a
	/// load.
	/// </summary>
	private List<int> pullItemId = new List<int>();

	private bool _inMenu = true;

	/// <summary>
	/// The first access builds the player and then calls MApplication.instance.Init. _instance is
	/// assigned before Init runs, so if Init reads MyPlayer.instance it receives the new object
	/// instead of building another one.
	/// </summary>
	public static MyPlayer instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new MyPlayer();
				MApplication.instance.Init();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The setter stores the flag and passes its negation to WorldEvents.PlayerRotate, so entering
	/// a menu (true) sends false.
	/// </summary>
	public bool inMenu
	{
		get
		{
			return false;
		}
		set
		{
			_inMenu = value;
			WorldEvents.PlayerRotate(!value);
		}
	}

	/// <summary>
	/// Builds every sub-object first, because UpdateStats, the last call, reads both stats and
	/// items.
	/// </summary>
	private MyPlayer()
	{
		items = new PlayerItemsColection();
		stats = new PlayerStats();
		skills = new PlayerSkills();
		bag = new Bag();
		pet = new PlayerPet();
		petCollection = new PlayerPetCollection();
		resources = new ResourceManager();
		animals = new AnimalsManager();
		dropBox = new DropBoxManager();
		playerChest = new PlayerChestManager();
		buildings = new BuildingManager();
		tutorial = new TutorialManager();
		difficult = new GameDifficult();
		statistic = new PlayerStatistic();
		UpdateStats();
	}

	/// <summary>
	/// Each grant goes through AddItem with ignoreProgress false, so the starting items count
	/// toward the item-creation statistics.
	/// </summary>
	public void AddStartItems()
	{
		AddItem("Berries", 10);
		AddItem("Rope", 1);
		AddItem("Rock", 2);
		AddItem("Stick", 1);
	}

	public void AddStartItemsTutorial()
	{
		AddItem("Berries", 10);
		AddItem("Rope", 1);
		AddItem("Rock", 2);
		AddItem("Stick", 1);
	}

	/// <summary>
	/// Variant for games without the tutorial: berries plus a ready-made StoneAxe instead of the
	/// Rope, Rock and Stick ingredients.
	/// </summary>
	public void AddStartItemsNoTutorial()
	{
		AddItem("Berries", 10);
		AddItem("StoneAxe", 1);
	}

	/// <summary>
	/// Idempotent: the sword is added only when no stack of it exists, and the Lion only when it is
	/// not already tamed, so repeat calls add nothing.
	/// </summary>
	public void AddPixelModItem()
	{
		if (items.GetItemsWithName("CrystallSword").Count == 0)
		{
			AddItem("CrystallSword", 1);
		}
		if (!petCollection.isTame("Lion"))
		{
			NPCTemplate template = ParseObjects.instance.npcs.GetTemplateByName("Lion");
			petCollection.BuyPet(template, NPCColorEnum.NORMAL);
		}
	}

	/// <summary>
	/// Resolves the id to its template name and runs the name-based check.
	/// </summary>
	public bool CheckAddItem(int itemId, int itemCount)
	{
		ItemTemplate template = ParseObjects.instance.items.GetTemplate(itemId);
		return CheckAddItem(template.itemName, itemCount);
	}

	/// <summary>
	/// Simulates AddItem without changing anything. First it pours the amount into free space in
	/// existing stacks, then counts how many new stacks of max_stack size the remainder needs, and
	/// returns true when the current entry count plus those new stacks fits in bag.size. Example:
	/// max_stack 10, one stack holding 7, adding 15 puts 3 into the old stack and leaves 12, which
	/// needs new stacks of 10 and 2. The call passes only if Items.Count + 2 &lt;= bag.size.
	/// </summary>
	public bool CheckAddItem(string itemName, int itemCount)
	{
		List<PlayerItemsTemplate> itemsWithName = items.GetItemsWithName(itemName);
		foreach (PlayerItemsTemplate item in itemsWithName)
		{
			// Free room in this stack, capped by what is still left to place.
			int num = Mathf.Min(itemCount, item.itemInfo.max_stack - item.itemCount);
			itemCount -= num;
			if (itemCount <= 0)
			{
				break;
			}
		}
		// Counts the new stacks needed; each loop pass takes up to one full max_stack.
		int num2 = 0;
		ItemTemplate template = ParseObjects.instance.items.GetTemplate(itemName);
		while (itemCount > 0)
		{
			int num3 = Mathf.Min(itemCount, template.max_stack);
			itemCount -= num3;
			num2++;
		}
		// Each entry in items.Items is counted as one bag cell.
		if (items.Items.Count + num2 <= bag.size)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Adds items with no bag-size check; callers that must respect the bag use the SavePlayerItems
	/// list overload, which calls CheckAddItem first. It fills existing stacks up to max_stack,
	/// then creates new stacks with fresh object ids. It returns every stack it touched, topped-up
	/// stacks first and new ones after. The creation statistic is recorded before anything else,
	/// even when the name has no template.
	/// </summary>
	public List<PlayerItemsTemplate> AddItem(string itemName, int itemCount, bool ignoreProgress = false)
	{
		if (!ignoreProgress)
		{
			statistic.AddCreateDict(itemName, itemCount);
		}
		List<PlayerItemsTemplate> list = new List<PlayerItemsTemplate>();
		List<PlayerItemsTemplate> itemsWithName = items.GetItemsWithName(itemName);
		foreach (PlayerItemsTemplate item in itemsWithName)
		{
			int num = Mathf.Min(itemCount, item.itemInfo.max_stack - item.itemCount);
			// Stacks that are already full are skipped and left out of the returned list.
			if (num > 0)
			{
				items.UpdateItemCount(item, item.itemCount + num);
				itemCount -= num;
				list.Add(item);
				if (itemCount <= 0)
				{
					break;
				}
			}
		}
		ItemTemplate template = ParseObjects.instance.items.GetTemplate(itemName);
		// An unknown name returns only the stacks topped up so far; no new stack can be made
		// without a template.
		if (template == null)
		{
			return list;
		}
		// Example: max_stack 5 with 12 items left creates stacks of 5, 5 and 2, each with its own
		// id from GetNewObjectId.
		while (itemCount > 0)
		{
			int num2 = Mathf.Min(itemCount, template.max_stack);
			itemCount -= num2;
			PlayerItemsTemplate item2 = items.AddItem(GetNewObjectId(), template.itemId, num2);
			list.Add(item2);
		}
		// Checked after every add: while the rope quest is at Start, reaching 5 leaves in the
		// first Leaf stack found moves the rope tutorial on. Only that one stack is counted.
		if (instance.tutorial.RopeQuestTutorialStep == Survival.Interface.Game.Tutorial.RopeQuestTutorialStep.Start)
		{
			PlayerItemsTemplate playerItemsTemplate = instance.items.Items.Find((PlayerItemsTemplate itm) => itm.itemInfo.itemName == "Leaf");
			if (playerItemsTemplate != null && playerItemsTemplate.itemCount >= 5)
			{
				SceneTutorial.instance.tutorialController.NextStepRope();
			}
		}
		return list;
	}

	/// <summary>
	/// Null is ignored; otherwise the resource list is turned into save entries and goes through
	/// the bag-checked path.
	/// </summary>
	public void AddItem(List<ResourceAddItem> listItems, bool ignoreProgress = false)
	{
		if (listItems != null)
		{
			AddItem(PlayerItemsColection.ItemFoSave(listItems), ignoreProgress);
		}
	}

	/// <summary>
	/// Wraps a single entry so it gets the same bag check and overflow drop as a list.
	/// </summary>
	public void AddItem(SavePlayerItems listItems, bool ignoreProgress = false)
	{
		List<SavePlayerItems> list = new List<SavePlayerItems>();
		list.Add(listItems);
		AddItem(list, ignoreProgress);
	}

	/// <summary>
	/// Handles entries one at a time, so earlier entries use up bag room before later ones are
	/// checked. Entries that fit are added by name. Entries that do not fit are collected and
	/// dropped into the world with a single PlayerDropItem call, followed by the localized
	/// inventory-full message. A null list does nothing.
	/// </summary>
	public void AddItem(List<SavePlayerItems> listItems, bool ignoreProgress = false)
	{
		if (listItems == null)
		{
			return;
		}
		List<SavePlayerItems> list = new List<SavePlayerItems>();
		for (int i = 0; i < listItems.Count; i++)
		{
			if (CheckAddItem(listItems[i].itemTemplateId, listItems[i].itemCount))
			{
				List<PlayerItemsTemplate> list2 = AddItem(listItems[i].itemName, listItems[i].itemCount, ignoreProgress);
				// Only for a single equippable item that landed alone in a stack (the touched
				// stack now holds exactly 1): its saved durability is restored and it stays
				// unequipped. Items merged into existing stacks keep that stack's durability.
				if (listItems[i].itemCount == 1 && list2[0].itemCount == 1 && list2[0].itemInfo.is_for_equip)
				{
					items.UpdateItem(list2[0], 1, listItems[i].itemDurability, false);
				}
			}
			else
			{
				list.Add(listItems[i]);
			}
		}
		if (list.Count > 0)
		{
			WorldEvents.PlayerDropItem(list);
			WorldEvents.SystemMsg(Localization.GetText("#InventoryIsFull"));
		}
	}

	/// <summary>
	/// Currency goes straight to Balance, while the items go through the award-array overload and
	/// so through the bag check.
	/// </summary>
	public void AddItem(RouletteAwards awards, bool ignoreProgress = false)
	{
		for (int i = 0; i < awards.moneys.Count; i++)
		{
			Balance.Add(awards.moneys[i].currency, awards.moneys[i].amount);
		}
		AddItem(awards.items.ToArray(), ignoreProgress);
	}

	/// <summary>
	/// Each award line is converted and added on its own, and false is passed for ignoreProgress,
	/// so creation statistics are recorded for every line.
	/// </summary>
	public void AddItem(ShopTemplateActionsItems[] add_item, bool ignoreProgress = false)
	{
		if (add_item != null && add_item.Length > 0)
		{
			for (int i = 0; i < add_item.Length; i++)
			{
				string itemName = add_item[i].name;
				int itemCount = add_item[i].amount;
				AddItem(PlayerItemsColection.ItemFoSave(itemName, itemCount), false);
			}
		}
	}

	/// <summary>
	/// Applies each item action, HP through AddHP and FOOD through AddFood; other stats are not
	/// handled. It then logs a spend of one unit and takes one from the stack, removing the stack
	/// once it reaches zero.
	/// </summary>
	public void UseItem(PlayerItemsTemplate item)
	{
		foreach (ItemActions action in item.itemInfo.actions)
		{
			switch (action.stat)
			{
			case StatEnum.HP:
				AddHP(action.value);
				break;
			case StatEnum.FOOD:
				AddFood(action.value);
				break;
			}
		}
		// The new count is worked out first but written only after the spend record is logged.
		int num = item.itemCount;
		num--;
		Survival.Incendent.AtomicSpend atomicSpend = new Survival.Incendent.AtomicSpend();
		atomicSpend.Position = new Survival.Incendent.Coordinate
		{
			X = SceneIsland.instance.player.position.x,
			Z = SceneIsland.instance.player.position.z
		};
		atomicSpend.Time = MyNetworkTime.Instance.GetTimeUTC();
		Survival.Incendent.AtomicSpend atomicSpend2 = atomicSpend;
		Survival.Incendent.ActionEntityWhatItem actionEntityWhatItem = new Survival.Incendent.ActionEntityWhatItem();
		actionEntityWhatItem.Name = item.itemInfo.itemName;
		actionEntityWhatItem.Subtype = item.itemInfo.type;
		actionEntityWhatItem.Amount = 1f;
		atomicSpend2.What = actionEntityWhatItem;
		Survival.Incendent.AtomicActionChecker.AddAction(atomicSpend);
		items.UpdateItemCount(item, num);
		// The stack is deleted directly from the collection; its object id stays in pullItemId and
		// equipment state is not touched.
		if (num <= 0)
		{
			items.DeleteItem(item);
		}
		PlayerSound.EatItem();
	}

	/// <summary>
	/// Pet feeding: the eating sound plays first, then both HP and FOOD actions are passed to
	/// pet.AddHP. The logged use names the pet's template as the source and sets no amount. One
	/// unit is removed, as in UseItem.
	/// </summary>
	public void UseItemPet(PlayerItemsTemplate item)
	{
		PlayerSound.EatingDino();
		foreach (ItemActions action in item.itemInfo.actions)
		{
			switch (action.stat)
			{
			case StatEnum.HP:
				pet.AddHP(action.value);
				break;
			case StatEnum.FOOD:
				pet.AddHP(action.value);
				break;
			}
		}
		int num = item.itemCount;
		num--;
		Survival.Incendent.AtomicUse atomicUse = new Survival.Incendent.AtomicUse();
		atomicUse.Position = new Survival.Incendent.Coordinate
		{
			X = SceneIsland.instance.player.position.x,
			Z = SceneIsland.instance.player.position.z
		};
		atomicUse.Time = MyNetworkTime.Instance.GetTimeUTC();
		Survival.Incendent.AtomicUse atomicUse2 = atomicUse;
		Survival.Incendent.ActionEntityWhatItem actionEntityWhatItem = new Survival.Incendent.ActionEntityWhatItem();
		actionEntityWhatItem.Name = item.itemInfo.itemName;
		actionEntityWhatItem.Subtype = item.itemInfo.type;
		atomicUse2.What = actionEntityWhatItem;
		Survival.Incendent.AtomicUse atomicUse3 = atomicUse;
		Survival.Incendent.ActionEntityWhereFromDino actionEntityWhereFromDino = new Survival.Incendent.ActionEntityWhereFromDino();
		actionEntityWhereFromDino.Name = pet.template.name;
		atomicUse3.From = actionEntityWhereFromDino;
		Survival.Incendent.AtomicActionChecker.AddAction(atomicUse);
		items.UpdateItemCount(item, num);
		if (num <= 0)
		{
			items.DeleteItem(item);
		}
		PlayerSound.EatItem();
	}

	/// <summary>
	/// Null items or missing itemInfo are ignored. Equippable items toggle their equipped state,
	/// and items marked for use are consumed; an item flagged as both does both in that order.
	/// </summary>
	public void ActionItem(PlayerItemsTemplate itemTemplate)
	{
		if (itemTemplate != null && itemTemplate.itemInfo != null)
		{
			if (itemTemplate.itemInfo.is_for_equip)
			{
				EquipItem(itemTemplate, !itemTemplate.isEquipped);
			}
			if (itemTemplate.itemInfo.properties.is_for_use)
			{
				UseItem(itemTemplate);
			}
		}
	}

	/// <summary>
	/// Resolves the id to its template name and removes by name.
	/// </summary>
	public void DeleteItem(int itemId, int itemCount)
	{
		ItemTemplate template = ParseObjects.instance.items.GetTemplate(itemId);
		DeleteItem(template.itemName, itemCount);
	}

	/// <summary>
	/// Sorts the stacks with PlayerItemsTemplate.CompareTo, prints them for debugging, then takes
	/// from them in that order. A stack that is used up completely is deleted and its id freed;
	/// otherwise its count drops and its durability and equipped flag are kept. Example: sorted
	/// stacks of 3 and 5 with a request for 4 delete the first and leave 4 in the second. Unlike
	/// the PlayerItemsTemplate overload, this path does not unequip or recalculate stats.
	/// </summary>
	public void DeleteItem(string itemName, int itemCount)
	{
		List<PlayerItemsTemplate> list = items.GetItemsWithName(itemName);
		list.Sort(delegate(PlayerItemsTemplate v1, PlayerItemsTemplate v2)
		{
			return v1.CompareTo(v2);
		});
		foreach (PlayerItemsTemplate item in list)
		{
			MonoBehaviour.print(item.itemInfo.itemName + " " + item.isEquipped + " " + item.itemCount);
		}
		foreach (PlayerItemsTemplate item2 in list)
		{
			int num = Mathf.Min(item2.itemCount, itemCount);
			if (num == item2.itemCount)
			{
				ClearId(item2.itemObjectId);
				items.DeleteItem(item2);
			}
			else
			{
				items.UpdateItem(item2.itemObjectId, item2.itemCount - num, item2.itemDurability, item2.isEquipped);
			}
			itemCount -= num;
			// Returns as soon as the request is met; reaching the error log means the stacks ran
			// out first, and the stacks already removed stay removed.
			if (itemCount <= 0)
			{
				return;
			}
		}
		MyDebug.LogError(string.Format("Item not remove: {0}", itemName));
	}

	/// <summary>
	/// An equipped item is unequipped and stats are rebuilt first, so its bonuses stop applying,
	/// then its object id is freed and it is removed.
	/// </summary>
	public void DeleteItem(PlayerItemsTemplate item)
	{
		if (item.isEquipped)
		{
			items.UpdateItemEquipped(item, false);
			UpdateStats();
		}
		ClearId(item.itemObjectId);
		items.DeleteItem(item);
	}

	/// <summary>
	/// Empties the inventory and every reserved id, so the next GetNewObjectId returns 1.
	/// </summary>
	public void DeleteItems()
	{
		items.Clear();
		pullItemId.Clear();
	}

	/// <summary>
	/// Delegates entirely to the collection.
	/// </summary>
	public void DeleteNotEqip()
	{
		items.DeleteNotEqip();
	}

	/// <summary>
	/// For each ingredient it logs a spend of item_count × mul and removes that many by name. It
	/// then grants product_item_count × mul of the recipe through the bag-checked path, where
	/// overflow is dropped. No ingredient check is made here. Example: mul 3, an ingredient needing
	/// 2 and a product count of 1 remove 6 and grant 3.
	/// </summary>
	public void CraftItem(RecipeTemplate recipe, int mul)
	{
		foreach (Ingredients ingredient in recipe.ingredient)
		{
			Survival.Incendent.AtomicSpend atomicSpend = new Survival.Incendent.AtomicSpend();
			Survival.Incendent.AtomicSpend atomicSpend2 = atomicSpend;
			Survival.Incendent.Coordinate coordinate = default(Survival.Incendent.Coordinate);
			Vector3 position = SceneIsland.instance.player.position;
			coordinate.X = position.x;
			Vector3 position2 = SceneIsland.instance.player.position;
			coordinate.Z = position2.z;
			atomicSpend2.Position = coordinate;
			atomicSpend.Time = MyNetworkTime.Instance.GetTimeUTC();
			Survival.Incendent.AtomicSpend atomicSpend3 = atomicSpend;
			Survival.Incendent.ActionEntityWhatItem actionEntityWhatItem = new Survival.Incendent.ActionEntityWhatItem();
			actionEntityWhatItem.Name = ingredient.item_name;
			actionEntityWhatItem.Subtype = ParseObjects.instance.items.GetTemplate(ingredient.item_name).type;
			actionEntityWhatItem.Amount = ingredient.item_count * mul;
			atomicSpend3.What = actionEntityWhatItem;
			Survival.Incendent.AtomicSpend atomicSpend4 = atomicSpend;
			Survival.Incendent.ActionEntityWhereFromCraft actionEntityWhereFromCraft = new Survival.Incendent.ActionEntityWhereFromCraft();
			actionEntityWhereFromCraft.Name = recipe.type;
			atomicSpend4.From = actionEntityWhereFromCraft;
			Survival.Incendent.AtomicActionChecker.AddAction(atomicSpend);
			DeleteItem(ingredient.item_name, ingredient.item_count * mul);
		}
		// Total crafted amount; the same value goes to the grant, the log and the craft statistic.
		int num = recipe.product_item_count * mul;
		AddItem(PlayerItemsColection.ItemFoSave(recipe.recipe_name, num), false);
		Survival.Incendent.AtomicGet atomicGet = new Survival.Incendent.AtomicGet();
		atomicGet.Position = new Survival.Incendent.Coordinate
		{
			X = SceneIsland.instance.player.position.x,
			Z = SceneIsland.instance.player.position.z
		};
		atomicGet.Time = MyNetworkTime.Instance.GetTimeUTC();
		Survival.Incendent.AtomicGet atomicGet2 = atomicGet;
		Survival.Incendent.ActionEntityWhatItem actionEntityWhatItem2 = new Survival.Incendent.ActionEntityWhatItem();
		actionEntityWhatItem2.Name = recipe.recipe_name;
		actionEntityWhatItem2.Subtype = recipe.itemInfo.type;
		actionEntityWhatItem2.Amount = recipe.product_item_count * mul;
		atomicGet2.What = actionEntityWhatItem2;
		Survival.Incendent.AtomicGet atomicGet3 = atomicGet;
		Survival.Incendent.ActionEntityWhereFromCraft actionEntityWhereFromCraft2 = new Survival.Incendent.ActionEntityWhereFromCraft();
		actionEntityWhereFromCraft2.Name = recipe.type;
		atomicGet3.From = actionEntityWhereFromCraft2;
		Survival.Incendent.AtomicActionChecker.AddAction(atomicGet);
		statistic.AddCraftItem(recipe.recipe_name, num);
		// The tutorial goal counts down once per call, whatever mul is. At zero, the rope quest
		// advances if it is in Progress, otherwise the bonfire quest if it is at Start, otherwise
		// the generic tutorial step.
		if (instance.tutorial.neadItem != null && recipe.recipe_name.CompareTo(tutorial.neadItem.name) == 0)
		{
			instance.tutorial.neadItem.count--;
			if (tutorial.neadItem.count <= 0)
			{
				if (instance.tutorial.RopeQuestTutorialStep == Survival.Interface.Game.Tutorial.RopeQuestTutorialStep.Progress)
				{
					SceneTutorial.instance.tutorialController.NextStepRope();
				}
				else if (instance.tutorial.BonfireQuestTutorialStep == Survival.Interface.Game.Tutorial.BonfireQuestTutorialStep.Start)
				{
					SceneTutorial.instance.tutorialController.NextStepBonFire();
				}
				else
				{
					WorldEvents.TutorialNextStep();
				}
			}
		}
	}

	/// <summary>
	/// Returns the lowest free id above the first reserved one and reserves it. The list is sorted
	/// in place, and the first gap between neighbours is filled. Examples: {1,2,5} gives 3, {1,2,3}
	/// gives 4, and an empty list gives 1. Gaps below the smallest id are not reused: {3,4} gives
	/// 5.
	/// </summary>
	private int GetNewObjectId()
	{
		if (pullItemId.Count == 0)
		{
			pullItemId.Add(1);
			return pullItemId[pullItemId.Count - 1];
		}
		// The previous call appended its id at the end, so the list must be sorted again before
		// gaps can be found.
		pullItemId.Sort((int v1, int v2) => v1.CompareTo(v2));
		for (int i = 0; i < pullItemId.Count - 1; i++)
		{
			if (pullItemId[i + 1] - pullItemId[i] > 1)
			{
				pullItemId.Add(pullItemId[i] + 1);
				return pullItemId[pullItemId.Count - 1];
			}
		}
		pullItemId.Add(pullItemId[pullItemId.Count - 1] + 1);
		return pullItemId[pullItemId.Count - 1];
	}

	/// <summary>
	/// Removes one occurrence of the id so a later GetNewObjectId can hand it out again.
	/// </summary>
	private void ClearId(int id)
	{
		pullItemId.Remove(id);
	}

	/// <summary>
	/// Appends the id of every stack in the inventory without clearing the list first; Load calls
	/// it right after the items are loaded.
	/// </summary>
	private void UpdatePullItemId()
	{
		items.Items.ForEach(delegate(PlayerItemsTemplate item)
		{
			pullItemId.Add(item.itemObjectId);
		});
	}

	/// <summary>
	/// Drops the whole inventory into the world as save entries, then clears items and ids. No drop
	/// records are logged, and nothing happens when the inventory is empty.
	/// </summary>
	public void DropAll()
	{
		if (items.Items.Count > 0)
		{
			WorldEvents.PlayerDropItem(items.GetListForSave());
			DeleteItems();
		}
	}

	/// <summary>
	/// Logs a drop for each unequipped stack and sends them to the world in one event. This method
	/// does not change the inventory itself.
	/// </summary>
	public void DropNotEqip()
	{
		if (items.Items.Count <= 0)
		{
			return;
		}
		List<SavePlayerItems> list = PlayerItemsColection.ItemFoSave(items.GetItemsUneqip());
		foreach (SavePlayerItems item in list)
		{
			Survival.Incendent.AtomicDrop atomicDrop = new Survival.Incendent.AtomicDrop();
			Survival.Incendent.AtomicDrop atomicDrop2 = atomicDrop;
			Survival.Incendent.Coordinate coordinate = default(Survival.Incendent.Coordinate);
			Vector3 position = SceneIsland.instance.player.position;
			coordinate.X = position.x;
			Vector3 position2 = SceneIsland.instance.player.position;
			coordinate.Z = position2.z;
			atomicDrop2.Position = coordinate;
			atomicDrop.Time = MyNetworkTime.Instance.GetTimeUTC();
			Survival.Incendent.AtomicDrop atomicDrop3 = atomicDrop;
			Survival.Incendent.ActionEntityWhatItem actionEntityWhatItem = new Survival.Incendent.ActionEntityWhatItem();
			actionEntityWhatItem.Name = item.itemName;
			actionEntityWhatItem.Subtype = item.itemInfo.type;
			actionEntityWhatItem.Amount = item.itemCount;
			atomicDrop3.What = actionEntityWhatItem;
			Survival.Incendent.AtomicActionChecker.AddAction(atomicDrop);
		}
		WorldEvents.PlayerDropItem(list);
	}

	/// <summary>
	/// Null is ignored. The whole stack is sent to the world and logged with its full count, but it
	/// is not removed from the inventory here.
	/// </summary>
	public void DropItem(PlayerItemsTemplate item)
	{
		if (item != null)
		{
			List<SavePlayerItems> list = new List<SavePlayerItems>();
			list.Add(PlayerItemsColection.ItemFoSave(item));
			WorldEvents.PlayerDropItem(list);
			Survival.Incendent.AtomicDrop atomicDrop = new Survival.Incendent.AtomicDrop();
			Survival.Incendent.AtomicDrop atomicDrop2 = atomicDrop;
			Survival.Incendent.Coordinate coordinate = default(Survival.Incendent.Coordinate);
			Vector3 position = SceneIsland.instance.player.position;
			coordinate.X = position.x;
			Vector3 position2 = SceneIsland.instance.player.position;
			coordinate.Z = position2.z;
			atomicDrop2.Position = coordinate;
			atomicDrop.Time = MyNetworkTime.Instance.GetTimeUTC();
			Survival.Incendent.AtomicDrop atomicDrop3 = atomicDrop;
			Survival.Incendent.ActionEntityWhatItem actionEntityWhatItem = new Survival.Incendent.ActionEntityWhatItem();
			actionEntityWhatItem.Name = item.itemInfo.itemName;
			actionEntityWhatItem.Subtype = item.itemInfo.type;
			actionEntityWhatItem.Amount = item.itemCount;
			atomicDrop3.What = actionEntityWhatItem;
			Survival.Incendent.AtomicActionChecker.AddAction(atomicDrop);
		}
	}

	/// <summary>
	/// Items is copied first, so removing entries from box.items cannot disturb the loops even if
	/// the caller passed that same list. Taken items go through the bag-checked path, which drops
	/// overflow back into the world. A get record is still logged for every entry, and finally the
	/// drop-box manager decides whether the box should go.
	/// </summary>
	public void GetDropBox(DropBox box, List<SavePlayerItems> Items)
	{
		List<SavePlayerItems> list = new List<SavePlayerItems>();
		list.AddRange(Items);
		foreach (SavePlayerItems item in list)
		{
			box.items.Remove(item);
		}
		AddItem(list, false);
		foreach (SavePlayerItems item2 in list)
		{
			Survival.Incendent.AtomicGet atomicGet = new Survival.Incendent.AtomicGet();
			Survival.Incendent.AtomicGet atomicGet2 = atomicGet;
			Survival.Incendent.Coordinate coordinate = default(Survival.Incendent.Coordinate);
			Vector3 position = SceneIsland.instance.player.position;
			coordinate.X = position.x;
			Vector3 position2 = SceneIsland.instance.player.position;
			coordinate.Z = position2.z;
			atomicGet2.Position = coordinate;
			atomicGet.Time = MyNetworkTime.Instance.GetTimeUTC();
			Survival.Incendent.AtomicGet atomicGet3 = atomicGet;
			Survival.Incendent.ActionEntityWhatItem actionEntityWhatItem = new Survival.Incendent.ActionEntityWhatItem();
			actionEntityWhatItem.Name = item2.itemInfo.itemName;
			actionEntityWhatItem.Subtype = item2.itemInfo.type;
			actionEntityWhatItem.Amount = item2.itemCount;
			atomicGet3.What = actionEntityWhatItem;
			Survival.Incendent.AtomicGet atomicGet4 = atomicGet;
			Survival.Incendent.ActionEntityWhereFromTake actionEntityWhereFromTake = new Survival.Incendent.ActionEntityWhereFromTake();
			actionEntityWhereFromTake.Name = "Box";
			atomicGet4.From = actionEntityWhereFromTake;
			Survival.Incendent.AtomicActionChecker.AddAction(atomicGet);
		}
		dropBox.CheckDestroy(box);
	}

	/// <summary>
	/// The item's own slot is always cleared first; when unequipping, that alone removes the item.
	/// Equipping a two-handed item also clears both single arms, and equipping into either single
	/// arm clears a two-handed item. Every clear skips the stat update, so stats are rebuilt only
	/// once at the end.
	/// </summary>
	public void EquipItem(PlayerItemsTemplate item, bool idEqip)
	{
		UnEquipItem(item.itemInfo.slot, false);
		if (idEqip && item.itemInfo.slot == EquipedSlot.BothArm)
		{
			UnEquipItem(EquipedSlot.RightArm, false);
			UnEquipItem(EquipedSlot.LeftArm, false);
		}
		if (idEqip && (item.itemInfo.slot == EquipedSlot.RightArm || item.itemInfo.slot == EquipedSlot.LeftArm) && items.GetItemInSlotEqiped(EquipedSlot.BothArm))
		{
			UnEquipItem(EquipedSlot.BothArm, false);
		}
		items.UpdateItemEquipped(item, idEqip);
		UpdateStats();
	}

	/// <summary>
	/// Clears every equipped item in the slot, not just the first one. updateStat false lets
	/// callers batch several clears before one UpdateStats.
	/// </summary>
	public void UnEquipItem(EquipedSlot slotName, bool updateStat = true)
	{
		List<PlayerItemsTemplate> itemsEqip = items.GetItemsEqip();
		foreach (PlayerItemsTemplate item in itemsEqip)
		{
			if (item.itemInfo.slot == slotName)
			{
				items.UpdateItemEquipped(item, false);
			}
		}
		if (updateStat)
		{
			UpdateStats();
		}
	}

	/// <summary>
	/// Reapplies EquipItem to each equipped arm weapon, with a stat rebuild each time. The query is
	/// turned into a list first because EquipItem changes equipped flags while the loop runs.
	/// </summary>
	public void ReEquipWeapons()
	{
		List<PlayerItemsTemplate> list = items.GetItemsEqip().Where((PlayerItemsTemplate itm) => itm.itemInfo.slot == EquipedSlot.LeftArm || itm.itemInfo.slot == EquipedSlot.RightArm || itm.itemInfo.slot == EquipedSlot.BothArm).ToList();
		foreach (PlayerItemsTemplate item in list)
		{
			EquipItem(item, true);
		}
	}

	/// <summary>
	/// Only raises an ItemEqipNoAnimation event for each equipped arm item; equipped flags and
	/// stats stay unchanged.
	/// </summary>
	public void ReEquipWeaponsNoAnimation()
	{
		List<PlayerItemsTemplate> list = items.GetItemsEqip().Where((PlayerItemsTemplate itm) => itm.itemInfo.slot == EquipedSlot.LeftArm || itm.itemInfo.slot == EquipedSlot.RightArm || itm.itemInfo.slot == EquipedSlot.BothArm).ToList();
		{
			foreach (PlayerItemsTemplate item in list)
			{
				WorldEvents.ItemEqipNoAnimation(item);
			}
			return;
		}
	}

	/// <summary>
	/// If any equipped item is named Torch, the whole LeftArm slot is cleared with a stat update,
	/// whatever it holds.
	/// </summary>
	public void UnEquipTorch()
	{
		PlayerItemsTemplate playerItemsTemplate = items.GetItemsEqip().Find((PlayerItemsTemplate itm) => itm.itemInfo.itemName == "Torch");
		if (playerItemsTemplate != null)
		{
			UnEquipItem(EquipedSlot.LeftArm);
		}
	}

	public void DiasbleWeaponInWater()
	{
		List<PlayerItemsTemplate> list = items.GetItemsEqip().Where((PlayerItemsTemplate itm) => itm.itemInfo.slot == EquipedSlot.LeftArm || itm.itemInfo.slot == EquipedSlot.RightArm || itm.itemInfo.slot == EquipedSlot.BothArm).ToList();
		{
			foreach (PlayerItemsTemplate item in list)
			{
			}
			return;
		}
	}

	/// <summary>
	/// Clears every equipped flag, then rebuilds stats once.
	/// </summary>
	public void UnEquipAll()
	{
		List<PlayerItemsTemplate> itemsEqip = items.GetItemsEqip();
		foreach (PlayerItemsTemplate item in itemsEqip)
		{
			items.UpdateItemEquipped(item, false);
		}
		UpdateStats();
	}

	/// <summary>
	/// Saves HP, food and oxygen as fractions of their maximums, rebuilds all stats from the items
	/// equipped in the eight listed slots, then sets each current value to the same fraction of its
	/// new maximum. Example: HP 50 of 100, and new armor raises MAX_HP to 120, so HP becomes 60.
	/// Slots not in the list, such as Quiver, add nothing here.
	/// </summary>
	public void UpdateStats()
	{
		EquipedSlot[] inSlots = new EquipedSlot[]
		{
			EquipedSlot.LeftArm,
			EquipedSlot.RightArm,
			EquipedSlot.BothArm,
			EquipedSlot.Head,
			EquipedSlot.Head2,
			EquipedSlot.Body,
			EquipedSlot.HightLeg,
			EquipedSlot.BottomLeg
		};
		float num = stats.GetStatValue(StatEnum.HP) / stats.GetStatValue(StatEnum.MAX_HP);
		float num2 = stats.GetStatValue(StatEnum.FOOD) / stats.GetStatValue(StatEnum.MAX_FOOD);
		float num3 = stats.GetStatValue(StatEnum.OXYGEN) / stats.GetStatValue(StatEnum.MAX_OXYGEN);
		List<PlayerItemsTemplate> itemsEqip = items.GetItemsEqip(inSlots);
		Dictionary<StatEnum, float> calculatedStats = this.stats.CalculateStats(itemsEqip);
		this.stats.SetStats(calculatedStats);
		this.stats.SetStatValue(StatEnum.HP, this.stats.GetStatValue(StatEnum.MAX_HP) * num);
		this.stats.SetStatValue(StatEnum.FOOD, this.stats.GetStatValue(StatEnum.MAX_FOOD) * num2);
		this.stats.SetStatValue(StatEnum.OXYGEN, this.stats.GetStatValue(StatEnum.MAX_OXYGEN) * num3);
		WorldEvents.UpdateHP();
		WorldEvents.UpdateFood();
		WorldEvents.UpdateOxygen();
		WorldEvents.UpdateSpeedBtn();
	}

	/// <summary>
	/// Runs the same stat calculation on the items in one slot only, and returns 0 when the result
	/// has no entry for the stat.
	/// </summary>
	public float GetStatsInEquipedSlot(EquipedSlot slot, StatEnum stat)
	{
		List<PlayerItemsTemplate> itemsEqip = items.GetItemsEqip(new EquipedSlot[] { slot });
		Dictionary<StatEnum, float> dictionary = stats.CalculateStats(itemsEqip);
		if (!dictionary.ContainsKey(stat))
		{
			return 0f;
		}
		return dictionary[stat];
	}

	/// <summary>
	/// Each equipped armor-type item loses damage × (its slot's defense ÷ total defense), at least
	/// 1, truncated to an int. Example: 20 damage with a slot defense of 5 and a total defense of
	/// 20 costs 5. Templates with durability &lt;= 0 never break. A broken piece is unequipped
	/// (rebuilding stats), deleted, and replaced by another stack with the same name if one exists.
	/// </summary>
	public void UpdateDurability(float damage)
	{
		List<PlayerItemsTemplate> itemsEqip = items.GetItemsEqip();
		float statValue = stats.GetStatValue(StatEnum.DEFENSE);
		foreach (PlayerItemsTemplate item in itemsEqip)
		{
			if (!ParseObjects.instance.items.Properties.ContainsInList(ItemGlobalPropertiesListType.armor, item.itemInfo.type))
			{
				continue;
			}
			float statsInEquipedSlot = GetStatsInEquipedSlot(item.itemInfo.slot, StatEnum.DEFENSE);
			int num = item.itemDurability;
			float num2 = damage * (statsInEquipedSlot / statValue);
			if (num2 < 1f)
			{
				num2 = 1f;
			}
			num -= (int)num2;
			items.UpdateItemDurability(item, num);
			if (num > 0 || item.itemInfo.durability <= 0)
			{
				continue;
			}
			string itemName = item.itemInfo.itemName;
			EquipItem(item, false);
			items.DeleteItem(item);
			PlayerItemsTemplate playerItemsTemplate = items.GetItemWithName(itemName);
			if (playerItemsTemplate != null)
			{
				EquipItem(playerItemsTemplate, true);
			}
		}
	}

	/// <summary>
	/// Wear is damage × (item ATTACK ÷ damage), so for a non-zero damage each item loses its own
	/// ATTACK value, at least 1. Example: an 8-attack axe loses 8 whatever the damage. Breaking and
	/// automatic replacement work as in UpdateDurability.
	/// </summary>
	public void UpdateDurabilityWeapon(float damage, EquipedSlot[] inSlots)
	{
		float num = damage;
		List<PlayerItemsTemplate> itemsEqip = items.GetItemsEqip(inSlots);
		foreach (PlayerItemsTemplate item in itemsEqip)
		{
			float statValue = item.itemInfo.getStatValue(StatEnum.ATTACK);
			int num2 = item.itemDurability;
			float num3 = damage * (statValue / num);
			if (num3 < 1f)
			{
				num3 = 1f;
			}
			num2 -= (int)num3;
			items.UpdateItemDurability(item, num2);
			if (num2 > 0 || item.itemInfo.durability <= 0)
			{
				continue;
			}
			string itemName = item.itemInfo.itemName;
			EquipItem(item, false);
			items.DeleteItem(item);
			PlayerItemsTemplate playerItemsTemplate = items.GetItemWithName(itemName);
			if (playerItemsTemplate != null)
			{
				EquipItem(playerItemsTemplate, true);
			}
		}
	}

	/// <summary>
	/// Both the BothArm and Quiver slots must hold items. Only the two-handed weapon is worn, by
	/// the truncated average of the two ATTACK values: 10 and 5 give 7. Nothing here handles
	/// durability reaching zero.
	/// </summary>
	public void UpdateDurabilityShoot()
	{
		PlayerItemsTemplate itemInSlot = items.GetItemInSlot(EquipedSlot.BothArm);
		PlayerItemsTemplate itemInSlot2 = items.GetItemInSlot(EquipedSlot.Quiver);
		int num = (int)((itemInSlot.itemInfo.getStatValue(StatEnum.ATTACK) + itemInSlot2.itemInfo.getStatValue(StatEnum.ATTACK)) / 2f);
		items.UpdateItemDurability(itemInSlot, itemInSlot.itemDurability - num);
	}

	/// <summary>
	/// Returns false, spending nothing, when gold is below bag.cost. Otherwise it takes the cost,
	/// adds a cell, logs the gold purchase and reports the new bag size to analytics.
	/// </summary>
	public bool BuyBag()
	{
		if (Balance.golds < bag.cost)
		{
			return false;
		}
		Balance.golds -= bag.cost;
		bag.AddNewCell();
		Survival.Incendent.AtomicGet atomicGet = new Survival.Incendent.AtomicGet();
		Survival.Incendent.AtomicGet atomicGet2 = atomicGet;
		Survival.Incendent.Coordinate coordinate = default(Survival.Incendent.Coordinate);
		Vector3 position = SceneIsland.instance.player.position;
		coordinate.X = position.x;
		Vector3 position2 = SceneIsland.instance.player.position;
		coordinate.Z = position2.z;
		atomicGet2.Position = coordinate;
		atomicGet.Time = MyNetworkTime.Instance.GetTimeUTC();
		atomicGet.What = new Survival.Incendent.ActionEntityWhatInventorySlot();
		Survival.Incendent.AtomicGet atomicGet3 = atomicGet;
		Survival.Incendent.ActionEntityWhereWithCurrency actionEntityWhereWithCurrency = new Survival.Incendent.ActionEntityWhereWithCurrency();
		actionEntityWhereWithCurrency.Name = "Gold";
		actionEntityWhereWithCurrency.Subtype = Currency.GOLD;
		atomicGet3.With = actionEntityWhereWithCurrency;
		atomicGet.From = new Survival.Incendent.ActionEntityWhereFromShop();
		Survival.Incendent.AtomicActionChecker.AddAction(atomicGet);
		Analytics.Purchase("New Inventory slot", bag.size.ToString());
		return true;
	}

	/// <summary>
	/// True only when the main-arm item's type equals the resource type; empty hands never match.
	/// </summary>
	public bool CanGatherWithWeapon(ResourcesTemplate resourcesTemplate)
	{
		PlayerItemsTemplate itemInMainArm = items.GetItemInMainArm();
		return itemInMainArm != null && itemInMainArm.itemInfo.type == resourcesTemplate.type;
	}

	/// <summary>
	/// Gather power starts at 1 and counts only for hp-type resources. A main-arm tool of the
	/// resource's type supplies its ATTACK, plus the left-arm item's if that matches too, and only
	/// those slots wear. Otherwise the total ATTACK is used, scaled by the weapon coefficient when
	/// anything is held, and all three arm slots wear. After DoAction accepts the hit, the loot is
	/// logged and granted. Despawn is checked and weapons wear last.
	/// </summary>
	public void ResourceGather(UniqueObject uniqueObject, ResourcesTemplate resourcesTemplate)
	{
		float num = 1f;
		List<EquipedSlot> list = new List<EquipedSlot>();
		PlayerItemsTemplate itemInMainArm = items.GetItemInMainArm();
		PlayerItemsTemplate itemInLeftArm = items.GetItemInLeftArm();
		List<PlayerItemsTemplate> itemsEqip = items.GetItemsEqip();
		if (resourcesTemplate.type_hp == ResourcesTypeHP.hp)
		{
			if (itemInMainArm != null && itemInMainArm.itemInfo.type == resourcesTemplate.type)
			{
				if (itemInMainArm.itemInfo.type == resourcesTemplate.type)
				{
					list.Add(itemInMainArm.itemInfo.slot);
					num = stats.GetStatFromItem(itemsEqip, itemInMainArm, StatEnum.ATTACK);
					if (itemInLeftArm != null && itemInLeftArm.itemInfo.type == resourcesTemplate.type)
					{
						list.Add(itemInLeftArm.itemInfo.slot);
						num += stats.GetStatFromItem(itemsEqip, itemInLeftArm, StatEnum.ATTACK);
					}
				}
			}
			else
			{
				// The int cast truncates, so an ATTACK of 7.6 counts as 7.
				num = (int)stats.GetStatValue(StatEnum.ATTACK);
				if (itemInLeftArm != null || itemInMainArm != null)
				{
					// Truncated again after scaling; for example 7 × 0.5 gives 3.
					num = (int)(num * ParseObjects.instance.items.Properties.GetK(ItemGlobalPropertiesListType.weapon));
					List<EquipedSlot> list2 = new List<EquipedSlot>();
					list2.Add(EquipedSlot.BothArm);
					list2.Add(EquipedSlot.LeftArm);
					list2.Add(EquipedSlot.RightArm);
					list = list2;
				}
			}
		}
		// Power is floored at 1, so bare hands or a non-hp resource still deal one unit.
		if (num < 1f)
		{
			num = 1f;
		}
		ResourcesTemplateAction resourceCount = resources.GetResourceCount(uniqueObject.uniqueId, resourcesTemplate);
		// A rejected action ends the method: no log, no loot and no weapon wear.
		if (!resources.DoAction(resourceCount, resourcesTemplate.name, num))
		{
			return;
		}
		string itemName;
		WeaponType type;
		// Empty hands are logged as a Hand-type "Fist".
		if (itemInMainArm == null)
		{
			itemName = "Fist";
			type = WeaponType.Hand;
		}
		else
		{
			itemName = itemInMainArm.itemInfo.itemName;
			type = itemInMainArm.itemInfo.type;
		}
		Survival.Incendent.AtomicUse atomicUse = new Survival.Incendent.AtomicUse();
		Survival.Incendent.AtomicUse atomicUse2 = atomicUse;
		Survival.Incendent.Coordinate coordinate = default(Survival.Incendent.Coordinate);
		Vector3 position = SceneIsland.instance.player.position;
		coordinate.X = position.x;
		Vector3 position2 = SceneIsland.instance.player.position;
		coordinate.Z = position2.z;
		atomicUse2.Position = coordinate;
		atomicUse.Time = MyNetworkTime.Instance.GetTimeUTC();
		Survival.Incendent.AtomicUse atomicUse3 = atomicUse;
		Survival.Incendent.ActionEntityWhereFromResBase actionEntityWhereFromResBase = new Survival.Incendent.ActionEntityWhereFromResBase();
		actionEntityWhereFromResBase.Name = resourcesTemplate.name;
		atomicUse3.From = actionEntityWhereFromResBase;
		Survival.Incendent.AtomicUse atomicUse4 = atomicUse;
		Survival.Incendent.ActionEntityWhatItem actionEntityWhatItem = new Survival.Incendent.ActionEntityWhatItem();
		actionEntityWhatItem.Name = itemName;
		actionEntityWhatItem.Subtype = type;
		atomicUse4.What = actionEntityWhatItem;
		Survival.Incendent.AtomicActionChecker.AddAction(atomicUse);
		// While the tutorial still needs an item this resource can give, each hit grants exactly
		// one of that item instead of the normal loot roll, and the goal slider counts down.
		if (tutorial.neadItem != null && tutorial.neadItem.count > 0 && resourcesTemplate.FindItem(tutorial.neadItem.name))
		{
			List<ResourceAddItem> list3 = new List<ResourceAddItem>();
			list3.Add(new ResourceAddItem(tutorial.neadItem.name, 1));
			foreach (ResourceAddItem item in list3)
			{
				Survival.Incendent.AtomicGet atomicGet = new Survival.Incendent.AtomicGet();
				Survival.Incendent.AtomicGet atomicGet2 = atomicGet;
				Survival.Incendent.Coordinate coordinate2 = default(Survival.Incendent.Coordinate);
				Vector3 position3 = SceneIsland.instance.player.position;
				coordinate2.X = position3.x;
				Vector3 position4 = SceneIsland.instance.player.position;
				coordinate2.Z = position4.z;
				atomicGet2.Position = coordinate2;
				atomicGet.Time = MyNetworkTime.Instance.GetTimeUTC();
				Survival.Incendent.AtomicGet atomicGet3 = atomicGet;
				Survival.Incendent.ActionEntityWhatItem actionEntityWhatItem2 = new Survival.Incendent.ActionEntityWhatItem();
				actionEntityWhatItem2.Name = item.name;
				actionEntityWhatItem2.Subtype = WeaponType.Resource;
				actionEntityWhatItem2.Amount = item.count;
				atomicGet3.What = actionEntityWhatItem2;
				Survival.Incendent.AtomicGet atomicGet4 = atomicGet;
				Survival.Incendent.ActionEntityWhereFromResBase actionEntityWhereFromResBase2 = new Survival.Incendent.ActionEntityWhereFromResBase();
				actionEntityWhereFromResBase2.Name = resourcesTemplate.name;
				atomicGet4.From = actionEntityWhereFromResBase2;
				Survival.Incendent.AtomicGet atomicGet5 = atomicGet;
				Survival.Incendent.ActionEntityWhereWithInstrument actionEntityWhereWithInstrument = new Survival.Incendent.ActionEntityWhereWithInstrument();
				actionEntityWhereWithInstrument.Name = itemName;
				actionEntityWhereWithInstrument.Subtype = type;
				atomicGet5.With = actionEntityWhereWithInstrument;
				Survival.Incendent.AtomicActionChecker.AddAction(atomicGet);
			}
			// Goes through the ResourceAddItem overload, so a full bag drops the item instead.
			AddItem(list3);
			tutorial.neadItem.count--;
			SceneTutorial.instance.tutorialController.UpdateGoalSlider(tutorial.neadItem.count);
		}
		else
		{
			// Normal loot is rolled from the template and the gather power; every item and every
			// currency award is logged before anything is granted.
			RouletteAwards roulette = ResourceManager.AddItem(resourcesTemplate, num);
			foreach (ShopTemplateActionsItems item2 in roulette.items)
			{
				Survival.Incendent.AtomicGet atomicGet = new Survival.Incendent.AtomicGet();
				atomicGet.Position = new Survival.Incendent.Coordinate
				{
					X = SceneIsland.instance.player.position.x,
					Z = SceneIsland.instance.player.position.z
				};
				atomicGet.Time = MyNetworkTime.Instance.GetTimeUTC();
				Survival.Incendent.AtomicGet atomicGet2 = atomicGet;
				Survival.Incendent.ActionEntityWhatItem actionEntityWhatItem3 = new Survival.Incendent.ActionEntityWhatItem();
				actionEntityWhatItem3.Name = item2.name;
				actionEntityWhatItem3.Subtype = item2.itemInfo.type;
				actionEntityWhatItem3.Amount = item2.amount;
				atomicGet2.What = actionEntityWhatItem3;
				Survival.Incendent.AtomicGet atomicGet3 = atomicGet;
				Survival.Incendent.ActionEntityWhereFromResBase actionEntityWhereFromResBase3 = new Survival.Incendent.ActionEntityWhereFromResBase();
				actionEntityWhereFromResBase3.Name = resourcesTemplate.name;
				atomicGet3.From = actionEntityWhereFromResBase3;
				Survival.Incendent.AtomicGet atomicGet4 = atomicGet;
				Survival.Incendent.ActionEntityWhereWithInstrument actionEntityWhereWithInstrument2 = new Survival.Incendent.ActionEntityWhereWithInstrument();
				actionEntityWhereWithInstrument2.Name = itemName;
				actionEntityWhereWithInstrument2.Subtype = type;
				atomicGet4.With = actionEntityWhereWithInstrument2;
				Survival.Incendent.AtomicActionChecker.AddAction(atomicGet);
			}
			foreach (ShopTemplateActionsMoney money in roulette.moneys)
			{
				Survival.Incendent.AtomicGet atomicGet = new Survival.Incendent.AtomicGet();
				Survival.Incendent.AtomicGet atomicGet2 = atomicGet;
				Survival.Incendent.Coordinate coordinate3 = default(Survival.Incendent.Coordinate);
				Vector3 position5 = SceneIsland.instance.player.position;
				coordinate3.X = position5.x;
				Vector3 position6 = SceneIsland.instance.player.position;
				coordinate3.Z = position6.z;
				atomicGet2.Position = coordinate3;
				atomicGet.Time = MyNetworkTime.Instance.GetTimeUTC();
				Survival.Incendent.AtomicGet atomicGet3 = atomicGet;
				Survival.Incendent.ActionEntityWhatCurrency actionEntityWhatCurrency = new Survival.Incendent.ActionEntityWhatCurrency();
				actionEntityWhatCurrency.Name = money.name;
				actionEntityWhatCurrency.Amount = money.amount;
				atomicGet3.What = actionEntityWhatCurrency;
				Survival.Incendent.AtomicGet atomicGet4 = atomicGet;
				Survival.Incendent.ActionEntityWhereFromResBase actionEntityWhereFromResBase4 = new Survival.Incendent.ActionEntityWhereFromResBase();
				actionEntityWhereFromResBase4.Name = resourcesTemplate.name;
				atomicGet4.From = actionEntityWhereFromResBase4;
				Survival.Incendent.AtomicGet item3 = atomicGet;
				Survival.Incendent.AtomicActionChecker.AddAction(item3);
			}
			// Money goes straight to Balance, while items go through the bag check.
			AddItem(roulette);
		}
		// The resource statistic is recorded only when the despawn check reports true.
		if (resources.CheckDespawn(uniqueObject.uniqueId, resourceCount, resourcesTemplate))
		{
			statistic.AddResources(uniqueObject.typeId);
		}
		// The slot list is empty for non-hp resources and for empty hands, so no weapon wears
		// then.
		if (list.Count > 0)
		{
			UpdateDurabilityWeapon(num, list.ToArray());
		}
	}

	/// <summary>
	/// Forwards only when the transform exists, is tagged "Animals" and carries a UniqueObject;
	/// anything else is ignored.
	/// </summary>
	public void Attack(Transform attackedObject, float damage, string itemName = "", string petName = "")
	{
		if (!(attackedObject == null) && !(attackedObject.tag.CompareTo("Animals") != 0))
		{
			UniqueObject component = attackedObject.GetComponent<UniqueObject>();
			if (!(component == null))
			{
				AttackAnimals(component, damage, itemName, petName);
			}
		}
	}

	/// <summary>
	/// Melee hit using total ATTACK, floored at 1. All three arm slots wear afterwards even if
	/// AttackAnimals found no animal, and by the wear rule each weapon loses its own ATTACK value.
	/// </summary>
	public void PlayerAttackAnimals(UniqueObject uniqueObject)
	{
		float num = stats.GetStatValue(StatEnum.ATTACK);
		if (num < 1f)
		{
			num = 1f;
		}
		AttackAnimals(uniqueObject, num);
		EquipedSlot[] inSlots = new EquipedSlot[3]
		{
			EquipedSlot.BothArm,
			EquipedSlot.LeftArm,
			EquipedSlot.RightArm
		};
		UpdateDurabilityWeapon(num, inSlots);
	}

	/// <summary>
	/// Does nothing without a UniqueObject or a matching tracked animal. The hit is logged as
	/// coming from the pet when petName is set, otherwise from the main-arm weapon or "Fist". A
	/// true result from animals.Attack is treated as a kill: the kill statistic is recorded and the
	/// animal is removed. Loot is granted, and the hunt tutorial and bow achievement are checked.
	/// </summary>
	public void AttackAnimals(UniqueObject uniqueObject, float damage, string itemName = "", string petName = "")
	{
		if (uniqueObject == null)
		{
			return;
		}
		AttackAnimal attackAnimal = animals.GetAnimal(uniqueObject.uniqueId, uniqueObject.typeId);
		if (attackAnimal == null)
		{
			return;
		}
		WorldEvents.AttackUniqueObject(uniqueObject);
		PlayerItemsTemplate itemInMainArm = items.GetItemInMainArm();
		string itemName2;
		WeaponType type;
		if (itemInMainArm == null)
		{
			itemName2 = "Fist";
			type = WeaponType.Hand;
		}
		else
		{
			itemName2 = itemInMainArm.itemInfo.itemName;
			type = itemInMainArm.itemInfo.type;
		}
		if (petName != string.Empty)
		{
			Survival.Incendent.AtomicUse atomicUse = new Survival.Incendent.AtomicUse();
			Survival.Incendent.AtomicUse atomicUse2 = atomicUse;
			Survival.Incendent.Coordinate coordinate = default(Survival.Incendent.Coordinate);
			Vector3 position = SceneIsland.instance.player.position;
			coordinate.X = position.x;
			Vector3 position2 = SceneIsland.instance.player.position;
			coordinate.Z = position2.z;
			atomicUse2.Position = coordinate;
			atomicUse.Time = MyNetworkTime.Instance.GetTimeUTC();
			Survival.Incendent.AtomicUse atomicUse3 = atomicUse;
			Survival.Incendent.ActionEntityWhatItem actionEntityWhatItem = new Survival.Incendent.ActionEntityWhatItem();
			actionEntityWhatItem.Name = petName;
			atomicUse3.What = actionEntityWhatItem;
			Survival.Incendent.AtomicUse atomicUse4 = atomicUse;
			Survival.Incendent.ActionEntityWhereFromDino actionEntityWhereFromDino = new Survival.Incendent.ActionEntityWhereFromDino();
			actionEntityWhereFromDino.Name = attackAnimal.template.name;
			atomicUse4.From = actionEntityWhereFromDino;
			Survival.Incendent.AtomicActionChecker.AddAction(atomicUse);
		}
		else
		{
			Survival.Incendent.AtomicUse atomicUse5 = new Survival.Incendent.AtomicUse();
			atomicUse5.Position = new Survival.Incendent.Coordinate
			{
				X = SceneIsland.instance.player.position.x,
				Z = SceneIsland.instance.player.position.z
			};
			atomicUse5.Time = MyNetworkTime.Instance.GetTimeUTC();
			Survival.Incendent.AtomicUse atomicUse6 = atomicUse5;
			Survival.Incendent.ActionEntityWhatItem actionEntityWhatItem2 = new Survival.Incendent.ActionEntityWhatItem();
			actionEntityWhatItem2.Name = itemName2;
			actionEntityWhatItem2.Subtype = type;
			atomicUse6.What = actionEntityWhatItem2;
			Survival.Incendent.AtomicUse atomicUse7 = atomicUse5;
			Survival.Incendent.ActionEntityWhereFromDino actionEntityWhereFromDino2 = new Survival.Incendent.ActionEntityWhereFromDino();
			actionEntityWhereFromDino2.Name = attackAnimal.template.name;
			atomicUse7.From = actionEntityWhereFromDino2;
			Survival.Incendent.AtomicActionChecker.AddAction(atomicUse5);
		}
		// The itemName argument, not the equipped item, is what animals.Attack receives.
		bool flag = animals.Attack(attackAnimal, damage, itemName);
		if (!flag)
		{
			return;
		}
		// The hunt tutorial advances only on a kill of the animal named Litopterna while that
		// quest is at Start.
		if (tutorial.HuntQuestTutorialStep == Survival.Interface.Game.Tutorial.HuntQuestTutorialStep.Start && attackAnimal.template.name == "Litopterna")
		{
			SceneTutorial.instance.tutorialController.NextStepHunt();
		}
		if (petName != string.Empty)
		{
			Survival.Incendent.AtomicDestruction atomicDestruction = new Survival.Incendent.AtomicDestruction();
			Survival.Incendent.AtomicDestruction atomicDestruction2 = atomicDestruction;
			Survival.Incendent.Coordinate coordinate2 = default(Survival.Incendent.Coordinate);
			Vector3 position3 = SceneIsland.instance.player.position;
			coordinate2.X = position3.x;
			Vector3 position4 = SceneIsland.instance.player.position;
			coordinate2.Z = position4.z;
			atomicDestruction2.Position = coordinate2;
			atomicDestruction.Time = MyNetworkTime.Instance.GetTimeUTC();
			Survival.Incendent.AtomicDestruction atomicDestruction3 = atomicDestruction;
			Survival.Incendent.ActionEntityWhatDino actionEntityWhatDino = new Survival.Incendent.ActionEntityWhatDino();
			actionEntityWhatDino.Name = attackAnimal.template.name;
			atomicDestruction3.What = actionEntityWhatDino;
			Survival.Incendent.AtomicDestruction atomicDestruction4 = atomicDestruction;
			Survival.Incendent.ActionEntityWhereWithDino actionEntityWhereWithDino = new Survival.Incendent.ActionEntityWhereWithDino();
			actionEntityWhereWithDino.Name = petName;
			atomicDestruction4.With = actionEntityWhereWithDino;
			Survival.Incendent.AtomicActionChecker.AddAction(atomicDestruction);
		}
		else
		{
			Survival.Incendent.AtomicDestruction atomicDestruction5 = new Survival.Incendent.AtomicDestruction();
			Survival.Incendent.AtomicDestruction atomicDestruction6 = atomicDestruction5;
			Survival.Incendent.Coordinate coordinate3 = default(Survival.Incendent.Coordinate);
			Vector3 position5 = SceneIsland.instance.player.position;
			coordinate3.X = position5.x;
			Vector3 position6 = SceneIsland.instance.player.position;
			coordinate3.Z = position6.z;
			atomicDestruction6.Position = coordinate3;
			atomicDestruction5.Time = MyNetworkTime.Instance.GetTimeUTC();
			Survival.Incendent.AtomicDestruction atomicDestruction7 = atomicDestruction5;
			Survival.Incendent.ActionEntityWhatDino actionEntityWhatDino2 = new Survival.Incendent.ActionEntityWhatDino();
			actionEntityWhatDino2.Name = attackAnimal.template.name;
			atomicDestruction7.What = actionEntityWhatDino2;
			Survival.Incendent.AtomicDestruction atomicDestruction8 = atomicDestruction5;
			Survival.Incendent.ActionEntityWhereWithInstrument actionEntityWhereWithInstrument = new Survival.Incendent.ActionEntityWhereWithInstrument();
			actionEntityWhereWithInstrument.Name = itemName2;
			actionEntityWhereWithInstrument.Subtype = type;
			atomicDestruction8.With = actionEntityWhereWithInstrument;
			Survival.Incendent.AtomicActionChecker.AddAction(atomicDestruction5);
		}
		statistic.AddKills(uniqueObject.typeId);
		animals.Remove(uniqueObject.uniqueId);
		// Template loot and the per-animal loot are merged, then passed through the essence bonus
		// check; the checked result is what gets granted.
		RouletteAwards roulette = AnimalsManager.AddItem(attackAnimal.template);
		roulette.AddAward(animals.AddItem(attackAnimal));
		ShopTemplate shopTemplate = EssencesBonusManager.Instance.CheckForBonus(roulette.items.ToArray(), roulette.moneys.ToArray(), null, EssenceSourceEnum.dino);
		RouletteAwards roulette2 = new RouletteAwards
		{
			items = shopTemplate.items.ToList(),
			moneys = shopTemplate.money.ToList()
		};
		AddItem(roulette2);
		// The get records below are built from roulette, the list before the bonus check.
		foreach (ShopTemplateActionsItems item in roulette.items)
		{
			Survival.Incendent.AtomicGet atomicGet = new Survival.Incendent.AtomicGet();
			atomicGet.Position = new Survival.Incendent.Coordinate
			{
				X = SceneIsland.instance.player.position.x,
				Z = SceneIsland.instance.player.position.z
			};
			atomicGet.Time = MyNetworkTime.Instance.GetTimeUTC();
			Survival.Incendent.AtomicGet atomicGet2 = atomicGet;
			Survival.Incendent.ActionEntityWhatItem actionEntityWhatItem3 = new Survival.Incendent.ActionEntityWhatItem();
			actionEntityWhatItem3.Name = item.name;
			actionEntityWhatItem3.Subtype = item.itemInfo.type;
			actionEntityWhatItem3.Amount = item.amount;
			atomicGet2.What = actionEntityWhatItem3;
			Survival.Incendent.AtomicGet atomicGet3 = atomicGet;
			Survival.Incendent.ActionEntityWhereFromDino actionEntityWhereFromDino3 = new Survival.Incendent.ActionEntityWhereFromDino();
			actionEntityWhereFromDino3.Name = attackAnimal.template.name;
			atomicGet3.From = actionEntityWhereFromDino3;
			Survival.Incendent.AtomicGet item2 = atomicGet;
			Survival.Incendent.AtomicActionChecker.AddAction(item2);
		}
		foreach (ShopTemplateActionsMoney money in roulette.moneys)
		{
			Survival.Incendent.AtomicGet atomicGet = new Survival.Incendent.AtomicGet();
			Survival.Incendent.AtomicGet atomicGet2 = atomicGet;
			Survival.Incendent.Coordinate coordinate4 = default(Survival.Incendent.Coordinate);
			Vector3 position7 = SceneIsland.instance.player.position;
			coordinate4.X = position7.x;
			Vector3 position8 = SceneIsland.instance.player.position;
			coordinate4.Z = position8.z;
			atomicGet2.Position = coordinate4;
			atomicGet.Time = MyNetworkTime.Instance.GetTimeUTC();
			Survival.Incendent.AtomicGet atomicGet3 = atomicGet;
			Survival.Incendent.ActionEntityWhatCurrency actionEntityWhatCurrency = new Survival.Incendent.ActionEntityWhatCurrency();
			actionEntityWhatCurrency.Name = money.name;
			actionEntityWhatCurrency.Amount = money.amount;
			atomicGet3.What = actionEntityWhatCurrency;
			Survival.Incendent.AtomicGet atomicGet4 = atomicGet;
			Survival.Incendent.ActionEntityWhereFromDino actionEntityWhereFromDino4 = new Survival.Incendent.ActionEntityWhereFromDino();
			actionEntityWhereFromDino4.Name = attackAnimal.template.name;
			atomicGet4.From = actionEntityWhereFromDino4;
			Survival.Incendent.AtomicGet item3 = atomicGet;
			Survival.Incendent.AtomicActionChecker.AddAction(item3);
		}
		// The bow achievement counts only kills made while a shooting weapon is equipped and the
		// player is not riding.
		if (items.ShootingWeaponIsEqiped() && !pet.isRiding)
		{
			GPGSLogin.UpdateAchivmentKillsThisBow();
		}
	}

	/// <summary>
	/// Switches to battle music first. On foot, damage is reduced by DEFENSE as a percentage: 40
	/// damage at 25 defense deals 30. A result of 0 or less becomes 1, and the reduced value also
	/// drives armor wear. While riding, the pet takes the raw damage and the player's defense is
	/// ignored.
	/// </summary>
	public void PlayerAttacked(UniqueObject obj, float inDamage)
	{
		MusicController.instance.SetMusicTypeBATTLE();
		if (!pet.isRiding)
		{
			float num = inDamage - inDamage * (stats.GetStatValue(StatEnum.DEFENSE) / 100f);
			if (num <= 0f)
			{
				num = 1f;
			}
			PlayerSound.GetDamage();
			AddHP(-num);
			UpdateDurability(num);
			WorldEvents.PlayerAttacked(obj);
			return;
		}
		float num2 = inDamage;
		if (num2 <= 0f)
		{
			num2 = 1f;
		}
		pet.AddHP(-num2);
		WorldEvents.PetAttacked(obj);
	}

	/// <summary>
	/// The building's id is also its inventory item id: one of that item is consumed by id, and the
	/// same id looks up the template for the log.
	/// </summary>
	public void BuildingSpawn(int buildingId, int clickObjectId, Vector3 pos, int heading)
	{
		GPGSLogin.UpdateAchivmentBuilder(pos);
		statistic.AddBuilds();
		PlayerSound.SetBuilding();
		buildings.BuildingSpawn(buildingId, clickObjectId, pos, heading);
		DeleteItem(buildingId, 1);
		ItemTemplate template = ParseObjects.instance.items.GetTemplate(buildingId);
		Survival.Incendent.AtomicUse atomicUse = new Survival.Incendent.AtomicUse();
		Survival.Incendent.AtomicUse atomicUse2 = atomicUse;
		Survival.Incendent.Coordinate coordinate = default(Survival.Incendent.Coordinate);
		Vector3 position = SceneIsland.instance.player.position;
		coordinate.X = position.x;
		Vector3 position2 = SceneIsland.instance.player.position;
		coordinate.Z = position2.z;
		atomicUse2.Position = coordinate;
		atomicUse.Time = MyNetworkTime.Instance.GetTimeUTC();
		Survival.Incendent.AtomicUse atomicUse3 = atomicUse;
		Survival.Incendent.ActionEntityWhatItem actionEntityWhatItem = new Survival.Incendent.ActionEntityWhatItem();
		actionEntityWhatItem.Name = template.itemName;
		actionEntityWhatItem.Subtype = template.type;
		atomicUse3.What = actionEntityWhatItem;
		Survival.Incendent.AtomicActionChecker.AddAction(atomicUse);
	}

	/// <summary>
	/// Refused with a message while the chest with this id still holds items. Otherwise the
	/// building is removed and one item of its template is returned with ignoreProgress true, so it
	/// does not count as newly created. A full bag drops it.
	/// </summary>
	public void BuildingDespawn(int buildingId)
	{
		if (playerChest.GetItemsCount(buildingId) > 0)
		{
			WorldEvents.SystemMsg(Localization.GetText("#CanNotRemoveChestWithThings"));
			return;
		}
		int template = buildings.GetTemplate(buildingId);
		buildings.BuildingDespawn(buildingId);
		List<SavePlayerItems> list = PlayerItemsColection.ItemFoSave(template, 1);
		AddItem(list, true);
		foreach (SavePlayerItems item in list)
		{
			Survival.Incendent.AtomicGet atomicGet = new Survival.Incendent.AtomicGet();
			Survival.Incendent.AtomicGet atomicGet2 = atomicGet;
			Survival.Incendent.Coordinate coordinate = default(Survival.Incendent.Coordinate);
			Vector3 position = SceneIsland.instance.player.position;
			coordinate.X = position.x;
			Vector3 position2 = SceneIsland.instance.player.position;
			coordinate.Z = position2.z;
			atomicGet2.Position = coordinate;
			atomicGet.Time = MyNetworkTime.Instance.GetTimeUTC();
			Survival.Incendent.AtomicGet atomicGet3 = atomicGet;
			Survival.Incendent.ActionEntityWhatItem actionEntityWhatItem = new Survival.Incendent.ActionEntityWhatItem();
			actionEntityWhatItem.Name = item.itemName;
			actionEntityWhatItem.Subtype = item.itemInfo.type;
			actionEntityWhatItem.Amount = item.itemCount;
			atomicGet3.What = actionEntityWhatItem;
			Survival.Incendent.AtomicGet atomicGet4 = atomicGet;
			Survival.Incendent.ActionEntityWhereFromTake actionEntityWhereFromTake = new Survival.Incendent.ActionEntityWhereFromTake();
			actionEntityWhereFromTake.Name = "BuildingDespawn";
			atomicGet4.From = actionEntityWhereFromTake;
			Survival.Incendent.AtomicActionChecker.AddAction(atomicGet);
		}
	}

	/// <summary>
	/// Skipped entirely while InfinityStat is on. HP is clamped to [0, MAX_HP]. Damage is recorded
	/// only when the player survives; reaching 0 records a death, plays the sound, raises PlayerDie
	/// and starts the death animation. Example: HP 10 with count -15 clamps to 0 and takes the
	/// death path. Any call made while HP is already 0 takes that path again.
	/// </summary>
	public void AddHP(float count = 0f, bool forcePlayer = false)
	{
		if (PanelAdmin.InfinityStat)
		{
			return;
		}
		float statValue = stats.GetStatValue(StatEnum.HP);
		float statValue2 = stats.GetStatValue(StatEnum.MAX_HP);
		statValue += count;
		statValue = Mathf.Clamp(statValue, 0f, statValue2);
		if (statValue > 0f && count < 0f)
		{
			statistic.AddDamage(0f - count);
		}
		if (statValue <= 0f)
		{
			statistic.AddDeads();
			PlayerSound.PlayerDeath();
			WorldEvents.PlayerDie();
			UserControlPerson.instance.m_Character.SetDeathAnim(1f);
		}
		stats.SetStatValue(StatEnum.HP, statValue);
		WorldEvents.UpdateHP();
	}

	/// <summary>
	/// Under InfinityStat it returns the current food unchanged; otherwise it clamps to [0,
	/// MAX_FOOD], refreshes the food and speed UI, and returns the new value.
	/// </summary>
	public float AddFood(float count = 0f)
	{
		float statValue = stats.GetStatValue(StatEnum.FOOD);
		if (PanelAdmin.InfinityStat)
		{
			return statValue;
		}
		float statValue2 = stats.GetStatValue(StatEnum.MAX_FOOD);
		statValue += count;
		statValue = Mathf.Clamp(statValue, 0f, statValue2);
		stats.SetStatValue(StatEnum.FOOD, statValue);
		WorldEvents.UpdateFood();
		WorldEvents.UpdateSpeedBtn();
		return statValue;
	}

	/// <summary>
	/// Same pattern for oxygen: clamped to [0, MAX_OXYGEN], with the UI refreshed and the new value
	/// returned.
	/// </summary>
	public float AddOxygen(float count = 0f)
	{
		float statValue = stats.GetStatValue(StatEnum.OXYGEN);
		if (PanelAdmin.InfinityStat)
		{
			return statValue;
		}
		float statValue2 = stats.GetStatValue(StatEnum.MAX_OXYGEN);
		statValue += count;
		statValue = Mathf.Clamp(statValue, 0f, statValue2);
		stats.SetStatValue(StatEnum.OXYGEN, statValue);
		WorldEvents.UpdateOxygen();
		return statValue;
	}

	/// <summary>
	/// Non-zero only when a shooting weapon sits in BothArm and the quiver holds something; the
	/// stat is calculated over just those two items and truncated to an int.
	/// </summary>
	public int GetShootingWeaponStat(StatEnum stat)
	{
		PlayerItemsTemplate itemInSlot = items.GetItemInSlot(EquipedSlot.BothArm);
		if (itemInSlot != null && itemInSlot.itemInfo.forShooting)
		{
			PlayerItemsTemplate itemInSlot2 = items.GetItemInSlot(EquipedSlot.Quiver);
			if (itemInSlot2 != null)
			{
				List<PlayerItemsTemplate> inItems = new List<PlayerItemsTemplate>
				{
					itemInSlot,
					itemInSlot2
				};
				Dictionary<StatEnum, float> dictionary = stats.CalculateStats(inItems);
				return (!dictionary.ContainsKey(stat)) ? 0 : ((int)dictionary[stat]);
			}
		}
		return 0;
	}

	/// <summary>
	/// Clears the death animation, refills HP, food and oxygen to their maximums, returns the
	/// interaction panel to ground mode, hides the death panel and shows the quest menu again.
	/// </summary>
	public void Resurrect()
	{
		UserControlPerson.instance.m_Character.SetDeathAnim(0f);
		float statValue = stats.GetStatValue(StatEnum.MAX_HP);
		stats.SetStatValue(StatEnum.HP, statValue);
		statValue = stats.GetStatValue(StatEnum.MAX_FOOD);
		stats.SetStatValue(StatEnum.FOOD, statValue);
		statValue = stats.GetStatValue(StatEnum.MAX_OXYGEN);
		stats.SetStatValue(StatEnum.OXYGEN, statValue);
		SceneController.instance.panelInteraction.OnGroundEnter();
		SceneController.instance.panelDie.Hide();
		WorldEvents.UpdateHP();
		WorldEvents.UpdateOxygen();
		WorldEvents.UpdateFood();
		WorldEvents.UpdateSpeedBtn();
		Survival.Incendent.SceneQuest.Instance.MenuQuest.gameObject.SetActive(true);
	}

	/// <summary>
	/// Collects everything into one SaveLoad and writes it to the current slot. The tutorial steps
	/// are stored raw; LoadTutorial collapses them on reading. After the slot is written, sales,
	/// incidents, the action log and news each save their own data.
	/// </summary>
	public void Save(bool onCloud = false)
	{
		SaveLoad saveLoad = new SaveLoad
		{
			IsPixelMod = QualityManager.isLow
		};
		TOD_Weather weather = UnityEngine.Object.FindObjectOfType<TOD_Weather>();
		saveLoad.SetWeather(weather);
		saveLoad.TutorialQuest = tutorial.tutorialQuest;
		saveLoad.TutorialStep = tutorial.tutorialStep;
		saveLoad.EnergyQuestTutorialStep = tutorial.EnergyQuestTutorialStep;
		saveLoad.AppleQuestTutorialStep = tutorial.AppleQuestTutorialStep;
		saveLoad.BonfireQuestTutorialStep = tutorial.BonfireQuestTutorialStep;
		saveLoad.RopeQuestTutorialStep = tutorial.RopeQuestTutorialStep;
		saveLoad.DinoQuestTutorialStep = tutorial.DinoQuestTutorialStep;
		saveLoad.HuntQuestTutorialStep = tutorial.HuntQuestTutorialStep;
		saveLoad.playerStatistic = new SavePlayerStatistic(statistic);
		saveLoad.diePosition = (SerializableVector3)diePosition;
		saveLoad.bedPosition = (SerializableVector3)bedPosition;
		saveLoad.SetPlayer(savePosition, saveRotation);
		saveLoad.BagSize = bag.size;
		saveLoad.SetPlayerItems(items.Items);
		saveLoad.fastItems = fastItems;
		saveLoad.playerSkills = skills.skills;
		saveLoad.playerStatsArray = new SavePlayerStats(stats);
		saveLoad.despawnResource = resources.GetDespawed();
		saveLoad.despawnAnimals = animals.GetDespawed();
		saveLoad.despawnBuilding = buildings.GetDespawed();
		saveLoad.boxs = dropBox.boxs;
		saveLoad.chests = playerChest.boxs;
		saveLoad.SetBuildings(buildings.GetBuildings());
		saveLoad.playerPet = new SavePlayerPet(pet);
		saveLoad.petCollection = new SavePlayerPetCollection(petCollection);
		saveLoad.gameDifficult = new SaveGameDifficult(difficult);
		SaveController.Save(SaveController.CurrentSlot, saveLoad, onCloud);
		Survival.Interface.Game.Sales.SalesChecker.Instance.SaveAllSales();
		Survival.Incendent.IncendentChecker.Instance.SaveIncendents();
		Survival.Incendent.AtomicActionChecker.Instance.SaveLog();
		SceneNews.instance.SaveNews();
	}

	public void Clear()
	{
		dropBox.Clear();
		buildings.Clear();
	}

	/// <summary>
	/// A null save is ignored. Order matters: CheckItemId and UpdatePullItemId need the loaded
	/// items, so they run after LoadItem. UpdateStats runs last so equipped bonuses apply to the
	/// loaded stats, and HP, food and oxygen keep their loaded fractions.
	/// </summary>
	public void Load(ref SaveLoad newSave)
	{
		if (newSave == null)
		{
			return;
		}
		// Only the drop-box and building managers are reset before their saved data is applied.
		Clear();
		UserControlPerson.instance.m_Character.SetDeathAnim(0f);
		statistic = newSave.GetStatistic();
		LoadTutorial(newSave);
		diePosition = (Vector3)newSave.diePosition;
		bedPosition = (Vector3)newSave.bedPosition;
		savePosition = (Vector3)newSave.playerPosition;
		saveRotation = (Quaternion)newSave.playerRotation;
		tutorial.tutorialQuest = newSave.TutorialQuest;
		tutorial.tutorialStep = newSave.TutorialStep;
		bag.size = newSave.BagSize;
		items.LoadItem(newSave.PlayerItems);
		fastItems = items.CheckItemId(newSave.fastItems);
		UpdatePullItemId();
		skills.Load(newSave.playerSkills);
		// Stats are replaced wholesale; a save without them starts from a new PlayerStats.
		stats = ((newSave.playerStatsArray != null) ? newSave.playerStatsArray.Get() : new PlayerStats());
		resources.SetDespawed(newSave.despawnResource);
		animals.SetDespawed(newSave.despawnAnimals);
		if (newSave.despawnBuilding != null)
		{
			buildings.SetDespawed(newSave.despawnBuilding);
		}
		// Chests and despawned buildings are applied only when present, so saves without them keep
		// the current values.
		if (newSave.chests != null)
		{
			playerChest.boxs = newSave.chests;
		}
		dropBox.boxs = newSave.boxs;
		dropBox.Load();
		buildings.SetBuildings(newSave.buildings);
		buildings.Load();
		pet = newSave.playerPet.GetPet();
		pet.Load();
		// A missing collection is rebuilt from the saved pet when that pet is initialised, so an
		// owned pet always appears in the collection.
		if (newSave.petCollection != null)
		{
			petCollection = newSave.petCollection.GetCollection();
		}
		else if (pet.IsInit)
		{
			petCollection = new PlayerPetCollection();
			petCollection.BuyPet(pet.template, NPCColorEnum.NORMAL);
		}
		if (newSave.gameDifficult != null)
		{
			difficult = newSave.gameDifficult.GetGameDifficult();
		}
		UpdateStats();
	}

	/// <summary>
	/// Any saved quest step other than None becomes End, and None stays None, so partly finished
	/// quests load as finished. The apple quest is the exception: a saved Start or None sends the
	/// tutorial controller to PressQuestMenu, and any other step becomes End.
	/// </summary>
	private void LoadTutorial(SaveLoad newSave)
	{
		if (newSave.HuntQuestTutorialStep != Survival.Interface.Game.Tutorial.HuntQuestTutorialStep.None)
		{
			tutorial.HuntQuestTutorialStep = Survival.Interface.Game.Tutorial.HuntQuestTutorialStep.End;
		}
		else
		{
			tutorial.HuntQuestTutorialStep = Survival.Interface.Game.Tutorial.HuntQuestTutorialStep.None;
		}
		if (newSave.BonfireQuestTutorialStep != Survival.Interface.Game.Tutorial.BonfireQuestTutorialStep.None)
		{
			tutorial.BonfireQuestTutorialStep = Survival.Interface.Game.Tutorial.BonfireQuestTutorialStep.End;
		}
		else
		{
			tutorial.BonfireQuestTutorialStep = Survival.Interface.Game.Tutorial.BonfireQuestTutorialStep.None;
		}
		if (newSave.RopeQuestTutorialStep != Survival.Interface.Game.Tutorial.RopeQuestTutorialStep.None)
		{
			tutorial.RopeQuestTutorialStep = Survival.Interface.Game.Tutorial.RopeQuestTutorialStep.End;
		}
		else
		{
			tutorial.RopeQuestTutorialStep = Survival.Interface.Game.Tutorial.RopeQuestTutorialStep.None;
		}
		if (newSave.EnergyQuestTutorialStep != Survival.Interface.Game.Tutorial.EnergyQuestTutorialStep.None)
		{
			tutorial.EnergyQuestTutorialStep = Survival.Interface.Game.Tutorial.EnergyQuestTutorialStep.End;
		}
		else
		{
			tutorial.EnergyQuestTutorialStep = Survival.Interface.Game.Tutorial.EnergyQuestTutorialStep.None;
		}
		if (newSave.AppleQuestTutorialStep != Survival.Interface.Game.Tutorial.AppleQuestTutorialStep.None)
		{
			if (newSave.AppleQuestTutorialStep == Survival.Interface.Game.Tutorial.AppleQuestTutorialStep.Start)
			{
				SceneTutorial.instance.tutorialController.SetQuestStep(Survival.Interface.Game.Tutorial.AppleQuestTutorialStep.PressQuestMenu);
			}
			else
			{
				tutorial.AppleQuestTutorialStep = Survival.Interface.Game.Tutorial.AppleQuestTutorialStep.End;
			}
		}
		else
		{
			SceneTutorial.instance.tutorialController.SetQuestStep(Survival.Interface.Game.Tutorial.AppleQuestTutorialStep.PressQuestMenu);
		}
		if (newSave.DinoQuestTutorialStep != Survival.Interface.Game.Tutorial.DinoQuestTutorialStep.None)
		{
			tutorial.DinoQuestTutorialStep = Survival.Interface.Game.Tutorial.DinoQuestTutorialStep.End;
		}
		else
		{
			tutorial.DinoQuestTutorialStep = Survival.Interface.Game.Tutorial.DinoQuestTutorialStep.None;
		}
	}

	/// <summary>
	/// Replaces the singleton with a fresh player without calling MApplication.instance.Init;
	/// references to the old object held elsewhere still see the old state.
	/// </summary>
	public void NewGame()
	{
		_instance = new MyPlayer();
	}
}

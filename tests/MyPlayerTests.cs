/*
 * Exercises MyPlayer's inventory, equipment, combat, gathering, building, drop boxes and save/load
 * through its public methods. Each test asserts the item counts, stats, counters and logged atomic
 * actions that an action should leave behind. Every test starts from World.Fresh, which resets the
 * shared static game state, so the tests rely on running one at a time. The Count and Item helpers
 * read the player's items by name, and Spawn builds bare scene objects carrying the tag and ids
 * that gathering and attacks read.
 */
using System.Collections.Generic;
using System.Linq;
using Survival.Incendent;
using Survival.Interface.Game.Tutorial;
using UnityEngine;
using Xunit;

public class MyPlayerTests
{
	/// <summary>
	/// Builds a GameObject with a UniqueObject component and sets the tag on the component too,
	/// because the tests depend on the tag deciding how a target is treated.
	/// </summary>
	static UniqueObject Spawn(string tag, int uniqueId, int typeId)
	{
		UniqueObject obj = new GameObject(tag).AddComponent<UniqueObject>();
		obj.tag = tag;
		obj.uniqueId = uniqueId;
		obj.typeId = typeId;
		return obj;
	}

	[Fact]
	public void StartItemsStackAndOverflowIsDropped()
	{
		MyPlayer player = World.Fresh();
		// Calling AddStartItems twice checks that the second batch merges into the first, leaving
		// one Berries stack of 20.
		player.AddStartItems();
		player.AddStartItems();
		Assert.Single(player.items.GetItemsWithName("Berries"));
		Assert.Equal(20, player.Count("Berries"));
		Assert.Equal(4, player.Count("Rock"));
		List<SavePlayerItems> dropped = null;
		string message = null;
		WorldEvents.OnPlayerDropItem += items => dropped = items;
		WorldEvents.OnSystemMsg += text => message = text;
		// A bag sized to the current stack count has no free slot, so the extra berry cannot open
		// a new stack. It is also expected not to join the existing stack of 20, and to leave
		// through OnPlayerDropItem with an "Inventory is full" message.
		player.bag.size = player.items.Items.Count;
		player.AddItem(PlayerItemsColection.ItemFoSave("Berries", 1));
		Assert.Equal(20, player.Count("Berries"));
		Assert.Equal("Berries", dropped.Single().itemName);
		Assert.Equal("Inventory is full", message);
	}

	[Fact]
	public void PixelModeItemsAreGivenOnce()
	{
		MyPlayer player = World.Fresh();
		// The second call must give nothing more: one sword and one Lion pet.
		player.AddPixelModItem();
		player.AddPixelModItem();
		Assert.Equal(1, player.Count("CrystallSword"));
		Assert.Single(player.petCollection.pets, p => p.name == "Lion");
	}

	[Fact]
	public void CheckAddItemCountsTheNewStacksAgainstTheBag()
	{
		MyPlayer player = World.Fresh();
		player.AddItem("Rope", 7);
		// With 7 Rope already held, the results show that 15 more need three slots in all, so a
		// bag of 2 is refused and a bag of 3 accepted. CheckAddItem only checks, so the count
		// stays at 7.
		player.bag.size = 2;
		Assert.False(player.CheckAddItem("Rope", 15));
		player.bag.size = 3;
		Assert.True(player.CheckAddItem("Rope", 15));
		Assert.Equal(7, player.Count("Rope"));
	}

	[Fact]
	public void DeleteTakesUnequippedStacksFirstAndFreesTheirIds()
	{
		MyPlayer player = World.Fresh();
		// The 60 arrows land as a stack of 50 and one of 10. The stack of 50 is equipped so the
		// test can see the delete skip it.
		player.AddItem("Arrow", 60);
		PlayerItemsTemplate full = player.items.Items.First(i => i.itemCount == 50);
		player.EquipItem(full, true);
		// Deleting 15 should first use up the unequipped stack of 10, then take 5 from the
		// equipped one, leaving 45 still equipped.
		player.DeleteItem("Arrow", 15);
		Assert.Equal(45, full.itemCount);
		Assert.True(full.isEquipped);
		Assert.Single(player.items.Items);
		// The new Rock stack is expected to get id 2, so the id of the removed Arrow stack is
		// handed out again.
		player.AddItem("Rock", 1);
		Assert.Equal(2, player.Item("Rock").itemObjectId);
	}

	[Fact]
	public void UsingFoodFeedsThePlayerAndThePet()
	{
		MyPlayer player = World.Fresh();
		player.stats.SetStatValue(StatEnum.FOOD, 50);
		player.AddItem("Berries", 2);
		// Using one of two berries raises FOOD from 50 to 60 and spends one. ActionItem on the
		// last one consumes it and logs an AtomicSpend naming the item.
		player.UseItem(player.Item("Berries"));
		Assert.Equal(60, player.stats.GetStatValue(StatEnum.FOOD));
		Assert.Equal(1, player.Count("Berries"));
		player.ActionItem(player.Item("Berries"));
		Assert.Null(player.Item("Berries"));
		Assert.Equal("Berries", ((ActionEntityWhatItem)AtomicActionChecker.Log.OfType<AtomicSpend>().Last().What).Name);

		// Feeding Meat to a Lion pet with 10 hp should raise it to 40, remove the meat and log an
		// AtomicUse whose source is the pet.
		player.pet = new PlayerPet { template = ParseObjects.instance.npcs.GetTemplateByName("Lion"), hp = 10 };
		player.AddItem("Meat", 1);
		player.UseItemPet(player.Item("Meat"));
		Assert.Equal(40, player.pet.hp);
		Assert.Null(player.Item("Meat"));
		Assert.Equal("Lion", ((ActionEntity)AtomicActionChecker.Log.OfType<AtomicUse>().Last().From).Name);
	}

	[Fact]
	public void TwoHandItemClearsBothArmsAndScalesHP()
	{
		MyPlayer player = World.Fresh();
		player.AddItem("StoneAxe", 1);
		player.AddItem("Torch", 1);
		player.AddItem("CrystallSword", 1);
		// ActionItem on the axe equips it, so the sword must later unequip both the axe and the
		// torch.
		player.ActionItem(player.Item("StoneAxe"));
		player.EquipItem(player.Item("Torch"), true);
		// Worked numbers: at 50 HP the sword raises MAX_HP to 150 and HP keeps its ratio, 50 * 150
		// / 100 = 75. Swapping back to the axe gives 75 * 100 / 150 = 50.
		player.stats.SetStatValue(StatEnum.HP, 50);
		player.EquipItem(player.Item("CrystallSword"), true);
		Assert.False(player.Item("StoneAxe").isEquipped);
		Assert.False(player.Item("Torch").isEquipped);
		Assert.Equal(150, player.stats.GetStatValue(StatEnum.MAX_HP));
		Assert.Equal(75, player.stats.GetStatValue(StatEnum.HP));
		Assert.Equal(20, player.stats.GetStatValue(StatEnum.ATTACK));
		player.EquipItem(player.Item("StoneAxe"), true);
		Assert.False(player.Item("CrystallSword").isEquipped);
		Assert.Equal(50, player.stats.GetStatValue(StatEnum.HP));
	}

	[Fact]
	public void ShootingStatNeedsBowAndQuiver()
	{
		MyPlayer player = World.Fresh();
		// Shooting stats need both a bow and arrows equipped: 0 with neither, 0 with the bow alone
		// and 15 with both.
		Assert.Equal(0, player.GetShootingWeaponStat(StatEnum.ATTACK));
		player.AddItem("Bow", 1);
		player.AddItem("Arrow", 10);
		player.EquipItem(player.Item("Bow"), true);
		Assert.Equal(0, player.GetShootingWeaponStat(StatEnum.ATTACK));
		player.EquipItem(player.Item("Arrow"), true);
		Assert.Equal(15, player.GetShootingWeaponStat(StatEnum.ATTACK));
		// One shot is expected to lower the bow's durability to 93.
		player.UpdateDurabilityShoot();
		Assert.Equal(93, player.Item("Bow").itemDurability);
	}

	[Fact]
	public void CraftingSpendsIngredientsAndAddsTheProduct()
	{
		MyPlayer player = World.Fresh();
		player.AddItem("Stick", 2);
		player.AddItem("Rock", 1);
		player.AddItem("Rope", 1);
		// A tutorial goal for the crafted item at Bonfire step Start lets the test check that
		// crafting moves the step to End.
		player.tutorial.neadItem = new TutorialGoal { name = "StoneAxe", count = 1 };
		player.tutorial.BonfireQuestTutorialStep = BonfireQuestTutorialStep.Start;
		// The StoneAxe recipe should take one Stick, one Rock and one Rope. It should log one
		// AtomicSpend per ingredient and one AtomicGet for the axe, and raise the
		// GPGSLogin.CraftItem counter to 1.
		player.CraftItem(ParseObjects.instance.recipes.Find(r => r.recipe_name == "StoneAxe"), 1);
		Assert.Equal(1, player.Count("Stick"));
		Assert.Equal(0, player.Count("Rock") + player.Count("Rope"));
		Assert.Equal(1, player.Count("StoneAxe"));
		Assert.Equal(3, AtomicActionChecker.Log.OfType<AtomicSpend>().Count());
		Assert.Equal("StoneAxe", ((ActionEntity)AtomicActionChecker.Log.OfType<AtomicGet>().Single().What).Name);
		Assert.Equal(1, GPGSLogin.CraftItem);
		Assert.Equal(BonfireQuestTutorialStep.End, player.tutorial.BonfireQuestTutorialStep);
	}

	[Fact]
	public void GatheringGivesLootWearsTheToolAndDespawns()
	{
		MyPlayer player = World.Fresh();
		player.AddItem("StoneAxe", 1);
		player.EquipItem(player.Item("StoneAxe"), true);
		ResourcesTemplate tree = ParseObjects.instance.resources.Find(r => r.name == "Tree");
		// The type id 1 indexes statistic.resources, and the unique id 500 is what GetDespawed
		// must list once the tree is used up.
		UniqueObject obj = Spawn("Resources", 500, 1);
		// Three hits with the equipped axe should yield 4 Wood and 2 Leaf and leave the axe at 40
		// durability. The axe should also appear as the tool of the first AtomicGet.
		for (int hit = 0; hit < 3; hit++)
			player.ResourceGather(obj, tree);
		Assert.Equal(4, player.Count("Wood"));
		Assert.Equal(2, player.Count("Leaf"));
		Assert.Equal(40, player.Item("StoneAxe").itemDurability);
		Assert.Equal(1, player.statistic.resources[1]);
		Assert.Contains(500, player.resources.GetDespawed());
		Assert.Equal("StoneAxe", ((ActionEntity)AtomicActionChecker.Log.OfType<AtomicGet>().First().With).Name);
	}

	[Fact]
	public void TutorialGoalTakesThePlaceOfTheLoot()
	{
		MyPlayer player = World.Fresh();
		// With a tutorial goal set, gathering the bush is expected to give only the goal item: one
		// Leaf, no Berries, and the goal slider at 1.
		player.tutorial.neadItem = new TutorialGoal { name = "Leaf", count = 2 };
		player.ResourceGather(Spawn("Resources", 501, 2), ParseObjects.instance.resources.Find(r => r.name == "Bush"));
		Assert.Equal(1, player.Count("Leaf"));
		Assert.Equal(0, player.Count("Berries"));
		Assert.Equal(1, SceneTutorial.instance.tutorialController.goalSlider);
	}

	[Fact]
	public void KillingAnAnimalGivesLootAndCountsTheKill()
	{
		MyPlayer player = World.Fresh();
		World.SignIn();
		// The achievement's total steps are set to 10 first, and World.Progress must read 10 after
		// the kill.
		StandIns.PlayGamesService.SetTotalSteps("CgkI3Lj26q8UEAIQEA", 10);
		player.tutorial.HuntQuestTutorialStep = HuntQuestTutorialStep.Start;
		UniqueObject animal = Spawn("Animals", 700, 1010);
		// A target tagged "Untagged" and hit for 100 must not count as a kill, so only one
		// AtomicDestruction is expected at the end.
		player.Attack(Spawn("Untagged", 701, 1010).transform, 100);
		// A hit of 10 leaves the animal alive, so there is no meat yet. Two Fist hits of 25 then
		// finish it.
		player.Attack(animal.transform, 10);
		Assert.Equal(0, player.Count("Meat"));
		player.Attack(animal.transform, 25, "Fist");
		player.Attack(animal.transform, 25, "Fist");
		// The rewards are checked only after Settle has run the waiting callbacks: 2 Meat, 5 gold,
		// one kill counted and the Hunt step at End.
		World.Settle();
		Assert.Equal(2, player.Count("Meat"));
		Assert.Equal(5, Balance.golds);
		Assert.Equal(1, GPGSLogin.Kills);
		Assert.Equal(10, World.Progress("CgkI3Lj26q8UEAIQEA"));
		Assert.Equal(HuntQuestTutorialStep.End, player.tutorial.HuntQuestTutorialStep);
		Assert.Single(AtomicActionChecker.Log.OfType<AtomicDestruction>());
	}

	[Fact]
	public void AttacksAreReducedByDefenseAndBreakArmour()
	{
		MyPlayer player = World.Fresh();
		player.AddItem("LeatherArmor", 1);
		player.AddItem("LeatherArmor", 1);
		// With one of the two LeatherArmor equipped, a hit of 100 should leave HP at 20.
		// Afterwards one armour item is gone and the one left is still equipped.
		player.EquipItem(player.Item("LeatherArmor"), true);
		player.PlayerAttacked(null, 100);
		Assert.Equal(20, player.stats.GetStatValue(StatEnum.HP));
		Assert.Single(player.items.GetItemsWithName("LeatherArmor"));
		Assert.True(player.Item("LeatherArmor").isEquipped);
		// While riding, the pet takes the whole 100, going from 120 down to 20, and the player's
		// HP stays at 20.
		player.pet = new PlayerPet { template = ParseObjects.instance.npcs.GetTemplateByName("Lion"), hp = 120, isRiding = true };
		player.PlayerAttacked(null, 100);
		Assert.Equal(20, player.stats.GetStatValue(StatEnum.HP));
		Assert.Equal(20, player.pet.hp);
	}

	[Fact]
	public void BuildingThenRemovingReturnsTheItem()
	{
		MyPlayer player = World.Fresh();
		player.AddItem("WoodFloor", 1);
		Vector3 pos = new Vector3(10, 0, 10);
		// Placing the floor spends the WoodFloor, puts a block of type 2000100 at the position and
		// counts one build.
		player.BuildingSpawn(2000100, 900, pos, 90);
		Assert.Equal(0, player.Count("WoodFloor"));
		Assert.Equal(2000100, SceneIsland.instance.spawnBuildingController.GetBuildBlock(pos, 1).Single().typeId);
		Assert.Equal(1, GPGSLogin.Builds);
		// A chest with the building's id 900 that still holds a Rock blocks BuildingDespawn, so no
		// floor comes back. Once the chest is empty, despawning returns the floor and removes the
		// block.
		DropBox chest = new DropBox { id = 900, items = PlayerItemsColection.ItemFoSave("Rock", 1) };
		player.playerChest.boxs.Add(chest);
		player.BuildingDespawn(900);
		Assert.Equal(0, player.Count("WoodFloor"));
		chest.items.Clear();
		player.BuildingDespawn(900);
		Assert.Equal(1, player.Count("WoodFloor"));
		Assert.Empty(SceneIsland.instance.spawnBuildingController.GetBuildBlock(pos, 1));
	}

	[Fact]
	public void StatsAreClampedAndHPAtZeroIsADeath()
	{
		MyPlayer player = World.Fresh();
		bool died = false;
		WorldEvents.OnPlayerDie += () => died = true;
		// AddFood and AddOxygen return the clamped result: 0 after -500 and 100 after +10.
		Assert.Equal(0, player.AddFood(-500));
		Assert.Equal(100, player.AddOxygen(10));
		// Losing 30 HP adds 30 to statistic.damage. Falling to 0 counts as a death: it raises
		// OnPlayerDie, increments both death counters and sets the death animation.
		player.AddHP(-30);
		Assert.Equal(30, player.statistic.damage);
		player.AddHP(-100);
		Assert.Equal(0, player.stats.GetStatValue(StatEnum.HP));
		Assert.True(died);
		Assert.Equal(1, player.statistic.deads);
		Assert.Equal(1, GPGSLogin.Deads);
		Assert.Equal(1, UserControlPerson.instance.m_Character.deathAnim);
	}

	[Fact]
	public void BagSlotCostsGold()
	{
		MyPlayer player = World.Fresh();
		Balance.golds = 150;
		// With 150 gold one slot can be bought and a second is refused, leaving 50, so a slot
		// costs 100. The bag grows from 20 to 21, and the logged AtomicGet names GOLD as its
		// currency.
		Assert.True(player.BuyBag());
		Assert.False(player.BuyBag());
		Assert.Equal(50, Balance.golds);
		Assert.Equal(21, player.bag.size);
		Assert.Equal(Currency.GOLD, ((ActionEntityWhereWithCurrency)AtomicActionChecker.Log.OfType<AtomicGet>().Single().With).Subtype);
	}

	[Fact]
	public void DroppedItemsMakeBoxesThatAreTakenFromAndKeptBySave()
	{
		MyPlayer player = World.Fresh();
		player.AddItem("Rock", 5);
		// DropItem makes one box from the Rock stack. DropAll then puts everything still held into
		// a second box, in inventory order.
		player.DropItem(player.Item("Rock"));
		player.DeleteItems();
		player.AddItem("Stick", 2);
		player.AddItem("Berries", 3);
		player.DropAll();
		Assert.Empty(player.items.Items);
		Assert.Equal(new[] { "Rock 5", "Stick 2, Berries 3" }, player.dropBox.boxs.Select(b => string.Join(", ", b.items.Select(i => i.itemName + " " + i.itemCount))));

		DropBox rocks = player.dropBox.boxs[0], rest = player.dropBox.boxs[1];
		// Taking every item empties and removes the first box. Taking only the Stick leaves the
		// second box holding just the Berries.
		player.GetDropBox(rocks, rocks.items);
		Assert.Equal(5, player.Count("Rock"));
		player.GetDropBox(rest, rest.items.Take(1).ToList());
		Assert.Equal(2, player.Count("Stick"));
		Assert.Equal(new[] { rest }, player.dropBox.boxs);
		// Save, NewGame and Init reload the player, so the remaining box must come back from the
		// save.
		player.Save(false);
		player.NewGame();
		MApplication.instance.Init();
		SavePlayerItems kept = MyPlayer.instance.dropBox.boxs.Single().items.Single();
		Assert.Equal(("Berries", 3), (kept.itemName, kept.itemCount));

		player = MyPlayer.instance;
		player.DeleteItems();
		player.AddItem("StoneAxe", 1);
		player.EquipItem(player.Item("StoneAxe"), true);
		player.AddItem("Rock", 1);
		// DropNotEqip should drop only the unequipped Rock and keep the equipped axe.
		player.DropNotEqip();
		Assert.Equal("Rock", player.dropBox.boxs.Last().items.Single().itemName);
	}

	[Fact]
	public void SaveThenStartRestoresThePlayer()
	{
		MyPlayer player = World.Fresh();
		player.AddItem("StoneAxe", 1);
		player.EquipItem(player.Item("StoneAxe"), true);
		player.AddItem("WoodFloor", 2);
		player.BuildingSpawn(2000100, 901, new Vector3(5, 0, 5), 0);
		// Fast slot 0 holds the axe's item id, which must still match the axe after loading.
		player.fastItems[0] = player.Item("StoneAxe").itemObjectId;
		player.bedPosition = new Vector3(1, 2, 3);
		// These two tutorial steps are saved as Progress and Start and are expected to load as End
		// and PressQuestMenu.
		player.tutorial.RopeQuestTutorialStep = RopeQuestTutorialStep.Progress;
		player.tutorial.AppleQuestTutorialStep = AppleQuestTutorialStep.Start;
		player.pet = new PlayerPet { template = ParseObjects.instance.npcs.GetTemplateByName("Lion"), hp = 50 };
		World.SignIn();
		// Saving with true after signing in also writes Save0.json to the PlayGamesService saved
		// games.
		player.Save(true);
		Assert.True(StandIns.PlayGamesService.SavedGames.ContainsKey("Save0.json"));
		player.NewGame();

		MApplication.instance.Init();
		MyPlayer loaded = MyPlayer.instance;
		Assert.NotSame(player, loaded);
		Assert.True(loaded.Item("StoneAxe").isEquipped);
		// After loading, the equipped axe gives ATTACK 5 and one WoodFloor is left after the
		// build. The pet's template must be the same object that ParseObjects holds.
		Assert.Equal(5, loaded.stats.GetStatValue(StatEnum.ATTACK));
		Assert.Equal(1, loaded.Count("WoodFloor"));
		Assert.Equal(loaded.Item("StoneAxe").itemObjectId, loaded.fastItems[0]);
		Assert.Equal(2f, loaded.bedPosition.y);
		Assert.Equal(RopeQuestTutorialStep.End, loaded.tutorial.RopeQuestTutorialStep);
		Assert.Equal(AppleQuestTutorialStep.PressQuestMenu, loaded.tutorial.AppleQuestTutorialStep);
		Assert.Same(ParseObjects.instance.npcs.GetTemplateByName("Lion"), loaded.pet.template);
		Assert.Equal(2000100, SceneIsland.instance.spawnBuildingController.GetBuildBlock(new Vector3(5, 0, 5), 1).Single().typeId);
		// A new Rock stack gets id 3, so the ids in use before the save stay taken after loading.
		loaded.AddItem("Rock", 1);
		Assert.Equal(3, loaded.Item("Rock").itemObjectId);
	}

	[Fact]
	public void NewGameStartsEmpty()
	{
		MyPlayer player = World.Fresh();
		// NewGame must leave the new MyPlayer.instance with no items.
		player.AddStartItems();
		player.NewGame();
		Assert.Empty(MyPlayer.instance.items.Items);
	}
}

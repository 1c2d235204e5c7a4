/*
 * Player-side state: tutorial quest steps, stats, skills, bag, pet, owned pets and running
 * statistics. PlayerStats keeps current values and can rebuild them from fixed base values plus
 * what items add, which SetStats then installs. PlayerPet keeps hp capped by its NPC template and
 * rebinds that template from the game data on Load. PlayerStatistic raises its own counters and,
 * in the same calls, raises GPGSLogin's counters or sends it achievement updates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Survival.Interface.Game.Tutorial;

namespace Survival.Interface.Game.ControllerStat { }

namespace Survival.Interface.Game.Tutorial
{
	/// <summary>
	/// Each quest runs from None to its last value, and TutorialController.Next moves one declared
	/// position at a time, so the declaration order is the quest order.
	/// </summary>
	public enum RopeQuestTutorialStep { None, Start, Progress, End }
	public enum BonfireQuestTutorialStep { None, Start, End }
	public enum HuntQuestTutorialStep { None, Start, End }
	public enum EnergyQuestTutorialStep { None, End }
	public enum AppleQuestTutorialStep { None, Start, PressQuestMenu, End }
	public enum DinoQuestTutorialStep { None, End }
}

[Serializable]
public class PlayerStats
{
	/// <summary>
	/// This is shared and readonly; the field below and CalculateStats each copy it, so edits to a
	/// player's values never reach these defaults.
	/// </summary>
	static readonly Dictionary<StatEnum, float> baseStats = new Dictionary<StatEnum, float>
	{
		{ StatEnum.HP, 100f }, { StatEnum.MAX_HP, 100f }, { StatEnum.FOOD, 100f }, { StatEnum.MAX_FOOD, 100f },
		{ StatEnum.OXYGEN, 100f }, { StatEnum.MAX_OXYGEN, 100f }, { StatEnum.DEFENSE, 0f }, { StatEnum.ATTACK, 0f }
	};

	public Dictionary<StatEnum, float> values = new Dictionary<StatEnum, float>(baseStats);

	public float GetStatValue(StatEnum stat)
	{
		float value;
		// A stat missing from the dictionary reads as 0 instead of throwing.
		return values.TryGetValue(stat, out value) ? value : 0f;
	}

	public void SetStatValue(StatEnum stat, float value)
	{
		values[stat] = value;
	}

	/// <summary>The base stats plus what the items add.</summary>
	public Dictionary<StatEnum, float> CalculateStats(List<PlayerItemsTemplate> items)
	{
		// The result starts from the base values, not the current ones, so HP lost in play is back
		// at 100 here. The += below always finds its key, since every StatEnum member is in
		// baseStats. For example, a base DEFENSE of 0 with items adding 3 and 2 gives 5.
		Dictionary<StatEnum, float> result = new Dictionary<StatEnum, float>(baseStats);
		foreach (PlayerItemsTemplate item in items)
			foreach (ItemActions stat in item.itemInfo.stats)
				result[stat.stat] += stat.value;
		return result;
	}

	public void SetStats(Dictionary<StatEnum, float> stats)
	{
		// The dictionary is copied, so later changes to the caller's one don't reach these values.
		values = new Dictionary<StatEnum, float>(stats);
	}

	/// <summary>What one equipped item adds to the stat; 0 for an item that is not equipped.</summary>
	public float GetStatFromItem(List<PlayerItemsTemplate> equipped, PlayerItemsTemplate item, StatEnum stat)
	{
		// Contains compares references, so the item must be the same object as one in the list.
		return equipped.Contains(item) ? item.itemInfo.getStatValue(stat) : 0f;
	}
}

public class PlayerSkills
{
	public List<int> skills = new List<int>();

	public void Load(List<int> skills)
	{
		// A null list becomes an empty one, so skills is never null after Load.
		this.skills = skills ?? new List<int>();
	}
}

public class Bag
{
	/// <summary>
	/// The bag starts with 20 cells, and AddNewCell adds one at a time; nothing here changes cost.
	/// </summary>
	public int size = 20;
	public int cost = 100;

	public void AddNewCell()
	{
		size++;
	}
}

public enum NPCColorEnum { NORMAL }

[Serializable]
public class NPCTemplate
{
	public int id;
	public string name;
	public float hp;
	public List<ShopTemplateActionsItems> items = new List<ShopTemplateActionsItems>();
	public List<ShopTemplateActionsMoney> moneys = new List<ShopTemplateActionsMoney>();
}

/// <summary>
/// The pet the player has with him; a pet without a template is no pet.
/// </summary>
[Serializable]
public class PlayerPet
{
	public NPCTemplate template;
	public float hp;
	public bool isRiding;

	public bool IsInit { get { return template != null; } }

	public void AddHP(float value)
	{
		// Clamp keeps hp between 0 and the template's hp: 80 plus 50 with a template hp of 100
		// gives 100. It reads template.hp, so it needs IsInit to be true.
		hp = Mathf.Clamp(hp + value, 0f, template.hp);
	}

	/// <summary>A loaded pet takes its template from the game data again.</summary>
	public void Load()
	{
		if (IsInit)
			template = ParseObjects.instance.npcs.GetTemplateByName(template.name);
	}
}

[Serializable]
public class PetInfo
{
	public string name;
	public NPCColorEnum color;
}

[Serializable]
public class PlayerPetCollection
{
	public List<PetInfo> pets = new List<PetInfo>();

	public bool isTame(string name)
	{
		// Only the name is matched; the colour plays no part.
		return pets.Exists(p => p.name == name);
	}

	public void BuyPet(NPCTemplate template, NPCColorEnum color)
	{
		// Names are not checked for duplicates, so buying the same pet twice adds two entries.
		pets.Add(new PetInfo { name = template.name, color = color });
	}
}

[Serializable]
public class GameDifficult { }

public enum EnumInteractionAction { None }

public class TutorialManager
{
	public int tutorialQuest;
	public int tutorialStep;
	/// <summary>The item the current tutorial goal asks for, or null when there is none.</summary>
	public TutorialGoal neadItem;
	public RopeQuestTutorialStep RopeQuestTutorialStep;
	public BonfireQuestTutorialStep BonfireQuestTutorialStep;
	public HuntQuestTutorialStep HuntQuestTutorialStep;
	public EnergyQuestTutorialStep EnergyQuestTutorialStep;
	public AppleQuestTutorialStep AppleQuestTutorialStep;
	public DinoQuestTutorialStep DinoQuestTutorialStep;
}

public class TutorialGoal
{
	public string name;
	public int count;
}

/// <summary>
/// The player's counts. Each one is handed on to GPGSLogin's leaderboards and achievements.
/// </summary>
[Serializable]
public class PlayerStatistic
{
	public int deads;
	public int builds;
	public int craftItems;
	public float damage;
	public Dictionary<int, int> kills = new Dictionary<int, int>();
	public Dictionary<int, int> resources = new Dictionary<int, int>();
	public Dictionary<string, int> CreateDict = new Dictionary<string, int>();

	/// <summary>
	/// For a missing key, TryGetValue leaves value at 0, so the first Add of 1 stores 1. The new
	/// total is returned: two kills of type 3 plus one more gives 3.
	/// </summary>
	static int Add<T>(Dictionary<T, int> counts, T key, int count)
	{
		int value;
		counts.TryGetValue(key, out value);
		return counts[key] = value + count;
	}

	public void AddDeads()
	{
		deads++;
		// GPGSLogin's counters are static and are raised alongside the ones kept in this object.
		GPGSLogin.Deads++;
	}

	public void AddKills(int typeId)
	{
		int count = Add(kills, typeId, 1);
		GPGSLogin.Kills++;
		// The achievement update gets the total for this type, not the overall kill count.
		GPGSLogin.UpdateAchivmentKillsTypeCount(typeId, count);
	}

	public void AddBuilds()
	{
		builds++;
		GPGSLogin.Builds++;
	}

	public void AddCraftItem(string itemName, int count)
	{
		craftItems += count;
		GPGSLogin.CraftItem += count;
	}

	public void AddCreateDict(string itemName, int count)
	{
		Add(CreateDict, itemName, count);
		// GPGSLogin is given the whole dictionary, not only the count that changed.
		GPGSLogin.UpdateAchivmentCreateItem(CreateDict);
	}

	public void AddResources(int typeId)
	{
		GPGSLogin.UpdateAchivmentResourcesTypeCount(typeId, Add(resources, typeId, 1));
	}

	public void AddDamage(float damage)
	{
		// Damage stays local: nothing is passed to GPGSLogin.
		this.damage += damage;
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Survival.Building;

/// <summary>
/// Marks a world object (resource, animal, building) with its unique id and its type.
/// </summary>
public class UniqueObject : MonoBehaviour
{
	public int uniqueId;
	public int typeId;
}

/// <summary>hp: hit strength wears the resource down; count: each hit counts as one.</summary>
public enum ResourcesTypeHP { hp, count }

[Serializable]
public class ResourcesTemplate
{
	public string name;
	/// <summary>The tool type that gathers it.</summary>
	public WeaponType type;
	public ResourcesTypeHP type_hp;
	public float hp;
	public List<ShopTemplateActionsItems> items = new List<ShopTemplateActionsItems>();
	public List<ShopTemplateActionsMoney> moneys = new List<ShopTemplateActionsMoney>();

	public bool FindItem(string itemName)
	{
		return items.Exists(i => i.name == itemName);
	}
}

/// <summary>
/// What is left of one resource in the world.
/// </summary>
public class ResourcesTemplateAction
{
	public float hp;
}

public class ResourceManager
{
	readonly Dictionary<int, ResourcesTemplateAction> standing = new Dictionary<int, ResourcesTemplateAction>();
	List<int> despawned = new List<int>();

	/// <summary>A resource not hit yet starts with its template's hit points; a despawned one has none.</summary>
	public ResourcesTemplateAction GetResourceCount(int uniqueId, ResourcesTemplate template)
	{
		ResourcesTemplateAction action;
		if (!standing.TryGetValue(uniqueId, out action))
			standing[uniqueId] = action = new ResourcesTemplateAction { hp = despawned.Contains(uniqueId) ? 0f : template.hp };
		return action;
	}

	/// <summary>One hit; a spent resource takes none.</summary>
	public bool DoAction(ResourcesTemplateAction action, string resourceName, float strength)
	{
		if (action.hp <= 0f)
			return false;
		// hp can fall below zero: 5 hit with strength 8 leaves -3.
		action.hp -= strength;
		return true;
	}

	/// <summary>The loot of one hit, from the resource's template.</summary>
	public static RouletteAwards AddItem(ResourcesTemplate template, float strength)
	{
		// ToList gives fresh lists, so the caller may change them without touching the template's.
		return new RouletteAwards { items = template.items.ToList(), moneys = template.moneys.ToList() };
	}

	/// <summary>A spent resource despawns; true when this call despawned it.</summary>
	public bool CheckDespawn(int uniqueId, ResourcesTemplateAction action, ResourcesTemplate template)
	{
		// Removing the entry makes a later GetResourceCount rebuild it from despawned, with 0 hit
		// points.
		if (action.hp > 0f)
			return false;
		despawned.Add(uniqueId);
		standing.Remove(uniqueId);
		return true;
	}

	public List<int> GetDespawed() { return despawned; }
	/// <summary>
	/// The given list becomes the manager's own; later despawns are added to it.
	/// </summary>
	public void SetDespawed(List<int> ids) { despawned = ids; }
}

public class AttackAnimal
{
	public NPCTemplate template;
	public float hp;
}

public class AnimalsManager
{
	readonly Dictionary<int, AttackAnimal> alive = new Dictionary<int, AttackAnimal>();
	List<int> despawned = new List<int>();

	/// <summary>The animal with its hit points from its NPC template; null when it is despawned or of no known type.</summary>
	public AttackAnimal GetAnimal(int uniqueId, int typeId)
	{
		AttackAnimal animal;
		// Checked first, so a removed animal is never rebuilt at full health.
		if (despawned.Contains(uniqueId))
			return null;
		if (!alive.TryGetValue(uniqueId, out animal))
		{
			NPCTemplate template = ParseObjects.instance.npcs.templates.Find(t => t.id == typeId);
			// Nothing is stored for an unknown type, so each call looks it up again.
			if (template == null)
				return null;
			alive[uniqueId] = animal = new AttackAnimal { template = template, hp = template.hp };
		}
		return animal;
	}

	/// <summary>True when the hit kills the animal.</summary>
	public bool Attack(AttackAnimal animal, float damage, string itemName)
	{
		animal.hp -= damage;
		// A kill does not remove the animal; the caller calls Remove.
		return animal.hp <= 0f;
	}

	public void Remove(int uniqueId)
	{
		alive.Remove(uniqueId);
		// An id removed twice is listed twice.
		despawned.Add(uniqueId);
	}

	/// <summary>The items its kind drops.</summary>
	public static RouletteAwards AddItem(NPCTemplate template)
	{
		return new RouletteAwards { items = template.items.ToList() };
	}

	/// <summary>The money the killed animal carries.</summary>
	public RouletteAwards AddItem(AttackAnimal animal)
	{
		return new RouletteAwards { moneys = animal.template.moneys.ToList() };
	}

	public List<int> GetDespawed() { return despawned; }
	public void SetDespawed(List<int> ids) { despawned = ids; }
}

/// <summary>
/// Items lying in the world in a box, or kept in a chest (id: the chest's building).
/// </summary>
[Serializable]
public class DropBox
{
	public int id;
	public List<SavePlayerItems> items = new List<SavePlayerItems>();
}

public class DropBoxManager
{
	public List<DropBox> boxs = new List<DropBox>();

	/// <summary>Dropped items go into the world in a new box.</summary>
	public void Add(List<SavePlayerItems> items)
	{
		// The new box keeps id 0, and the list passed in is stored, not copied.
		boxs.Add(new DropBox { items = items });
	}

	/// <summary>An emptied box is removed.</summary>
	public void CheckDestroy(DropBox box)
	{
		// Remove matches by reference, as DropBox has no equality of its own.
		if (box.items.Count == 0)
			boxs.Remove(box);
	}

	/// <summary>Only boxes that still hold something are placed again.</summary>
	public void Load()
	{
		boxs.RemoveAll(b => b.items.Count == 0);
	}

	public void Clear()
	{
		boxs.Clear();
	}
}

public class PlayerChestManager
{
	public List<DropBox> boxs = new List<DropBox>();

	public int GetItemsCount(int buildingId)
	{
		// Sums every box with that building id; 0 when there is none.
		return boxs.Where(b => b.id == buildingId).Sum(b => b.items.Sum(i => i.itemCount));
	}
}

[Serializable]
public class SaveBuilding
{
	public int uniqueId;
	public int templateId;
	public int heading;
	public SerializableVector3 position;
}

/// <summary>
/// The player's buildings by unique id, each standing in the world as a BuildBlock.
/// </summary>
public class BuildingManager
{
	List<SaveBuilding> buildings = new List<SaveBuilding>();
	List<int> despawned = new List<int>();

	static List<BuildBlock> blocks { get { return SceneIsland.instance.spawnBuildingController.blocks; } }

	static void Place(SaveBuilding building)
	{
		// The block gets id, type and position; heading stays in the save only.
		blocks.Add(new BuildBlock { uniqueId = building.uniqueId, typeId = building.templateId, position = (Vector3)building.position });
	}

	public void BuildingSpawn(int templateId, int uniqueId, Vector3 pos, int heading)
	{
		SaveBuilding building = new SaveBuilding { uniqueId = uniqueId, templateId = templateId, heading = heading, position = (SerializableVector3)pos };
		// An existing unique id is not checked for; GetTemplate finds the first.
		buildings.Add(building);
		Place(building);
	}

	/// <summary>The item template of the building, 0 when there is none.</summary>
	public int GetTemplate(int uniqueId)
	{
		SaveBuilding building = buildings.Find(b => b.uniqueId == uniqueId);
		return building == null ? 0 : building.templateId;
	}

	public void BuildingDespawn(int uniqueId)
	{
		buildings.RemoveAll(b => b.uniqueId == uniqueId);
		// Both the save list and the scene blocks lose it, and the id is recorded as despawned.
		blocks.RemoveAll(b => b.uniqueId == uniqueId);
		despawned.Add(uniqueId);
	}

	public List<int> GetDespawed() { return despawned; }
	public void SetDespawed(List<int> ids) { despawned = ids; }
	public List<SaveBuilding> GetBuildings() { return buildings; }
	public void SetBuildings(List<SaveBuilding> loaded) { buildings = loaded; }

	public void Load()
	{
		// Adds blocks without clearing the scene's first; Clear does that.
		buildings.ForEach(Place);
	}

	public void Clear()
	{
		// Every block in the scene is a building, the previous game's ones too.
		blocks.Clear();
		buildings.Clear();
	}
}

/*
 * Save slots and what they hold. SaveLoad gathers one slot's data, and keeps stats, statistic,
 * pet, pet collection and difficulty each in a small wrapper class. SaveController turns a save
 * into JSON with JsonUtility, writes it under Application.persistentDataPath as Save plus the slot
 * number plus .json, and reads it back. When asked, and when the local user is signed in, Save
 * also commits the same JSON bytes to Play Games saved games under that file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using GooglePlayGames;
using Survival.Interface.Game.Tutorial;

[Serializable]
public struct SerializableVector3
{
	public float x, y, z;

	/// <summary>
	/// Both casts are explicit, so a conversion to or from Vector3 has to be written out; x, y and
	/// z carry over unchanged either way.
	/// </summary>
	public static explicit operator SerializableVector3(Vector3 v) { return new SerializableVector3 { x = v.x, y = v.y, z = v.z }; }
	public static explicit operator Vector3(SerializableVector3 v) { return new Vector3(v.x, v.y, v.z); }
}

/// <summary>
/// One save slot: everything MyPlayer.Save writes and MyPlayer.Load reads.
/// </summary>
[Serializable]
public class SaveLoad
{
	public bool IsPixelMod;
	public int weather;
	public int TutorialQuest;
	public int TutorialStep;
	public EnergyQuestTutorialStep EnergyQuestTutorialStep;
	public AppleQuestTutorialStep AppleQuestTutorialStep;
	public BonfireQuestTutorialStep BonfireQuestTutorialStep;
	public RopeQuestTutorialStep RopeQuestTutorialStep;
	public DinoQuestTutorialStep DinoQuestTutorialStep;
	public HuntQuestTutorialStep HuntQuestTutorialStep;
	public SavePlayerStatistic playerStatistic;
	public SerializableVector3 diePosition;
	public SerializableVector3 bedPosition;
	public SerializableVector3 playerPosition;
	public Quaternion playerRotation;
	public int BagSize;
	public List<PlayerItemsTemplate> PlayerItems;
	/// <summary>
	/// Here 0 means an empty fast slot, as PlayerItemsColection.CheckItemId produces.
	/// </summary>
	public int[] fastItems;
	public List<int> playerSkills;
	public SavePlayerStats playerStatsArray;
	public List<int> despawnResource;
	public List<int> despawnAnimals;
	public List<int> despawnBuilding;
	public List<DropBox> boxs;
	public List<DropBox> chests;
	public List<SaveBuilding> buildings;
	public SavePlayerPet playerPet;
	public SavePlayerPetCollection petCollection;
	public SaveGameDifficult gameDifficult;

	/// <summary>No sky in the scene leaves the weather as it is.</summary>
	public void SetWeather(TOD_Weather sky)
	{
		if (sky)
			weather = sky.Weather;
	}

	public void SetPlayer(Vector3 position, Quaternion rotation)
	{
		playerPosition = (SerializableVector3)position;
		playerRotation = rotation;
	}

	/// <summary>
	/// This copies the list but not the stacks, so adding or removing stacks later leaves the save
	/// alone, but edits to a stack object still show in it.
	/// </summary>
	public void SetPlayerItems(List<PlayerItemsTemplate> items) { PlayerItems = new List<PlayerItemsTemplate>(items); }
	public void SetBuildings(List<SaveBuilding> list) { buildings = new List<SaveBuilding>(list); }
	/// <summary>
	/// A save without a statistic gives a new, zeroed one; a wrapper whose statistic is null gives
	/// null.
	/// </summary>
	public PlayerStatistic GetStatistic() { return playerStatistic == null ? new PlayerStatistic() : playerStatistic.statistic; }
}

[Serializable]
public class SavePlayerStatistic
{
	public PlayerStatistic statistic;
	/// <summary>
	/// The wrapper holds the same object, not a copy.
	/// </summary>
	public SavePlayerStatistic(PlayerStatistic statistic) { this.statistic = statistic; }
}

[Serializable]
public class SavePlayerStats
{
	public PlayerStats stats;
	public SavePlayerStats(PlayerStats stats) { this.stats = stats; }
	public PlayerStats Get() { return stats; }
}

[Serializable]
public class SavePlayerPet
{
	public PlayerPet pet;
	public SavePlayerPet(PlayerPet pet) { this.pet = pet; }
	public PlayerPet GetPet() { return pet; }
}

[Serializable]
public class SavePlayerPetCollection
{
	public PlayerPetCollection collection;
	public SavePlayerPetCollection(PlayerPetCollection collection) { this.collection = collection; }
	public PlayerPetCollection GetCollection() { return collection; }
}

[Serializable]
public class SaveGameDifficult
{
	public GameDifficult difficult;
	public SaveGameDifficult(GameDifficult difficult) { this.difficult = difficult; }
	public GameDifficult GetGameDifficult() { return difficult; }
}

/// <summary>
/// Save slots are files under persistentDataPath; a save on the cloud also goes to Play Games saved games.
/// </summary>
public static class SaveController
{
	public static int CurrentSlot;

	/// <summary>
	/// Slot 2 becomes Save2.json, which is used both as the disk file name and as the cloud save
	/// name.
	/// </summary>
	static string SlotFile(int slot) { return "Save" + slot + ".json"; }

	public static void Save(int slot, SaveLoad save, bool onCloud)
	{
		// The local file is written first and on every call, and the cloud step reuses the same
		// JSON.
		string json = Write(SlotFile(slot), save);
		// A signed-out player, or a call with onCloud false, only gets the local file.
		if (onCloud && Social.localUser.authenticated)
			PlayGamesPlatform.Instance.SavedGame.CommitUpdate(SlotFile(slot), Encoding.UTF8.GetBytes(json), null);
	}

	/// <summary>The slot's save, or null when there is none.</summary>
	public static SaveLoad Load(int slot)
	{
		string path = Path.Combine(Application.persistentDataPath, SlotFile(slot));
		// A missing file gives null, which MApplication.Init passes on to MyPlayer.Load.
		return File.Exists(path) ? JsonUtility.FromJson<SaveLoad>(File.ReadAllText(path)) : null;
	}

	/// <summary>Writes the data as JSON to the file under persistentDataPath, and gives the JSON.</summary>
	public static string Write(string fileName, object data)
	{
		string json = JsonUtility.ToJson(data);
		// WriteAllText replaces any earlier file of the same name under persistentDataPath.
		File.WriteAllText(Path.Combine(Application.persistentDataPath, fileName), json);
		return json;
	}
}

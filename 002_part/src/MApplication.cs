public class MApplication
{
	public static readonly MApplication instance = new MApplication();

	/// <summary>Made once, so the world listens once for dropped items, whichever player is current.</summary>
	MApplication()
	{
		WorldEvents.OnPlayerDropItem += items => MyPlayer.instance.dropBox.Add(items);
	}

	/// <summary>Sets the game's parts going and loads the current save slot; with no save the player starts fresh.</summary>
	public void Init()
	{
		// The IAP and ad setup run before the save is loaded.
		MyIAP.instance.Init();
		MyAppodeal.instance.Init();
		// Only the local slot file is read; when there is none, null is passed on by ref.
		SaveLoad save = SaveController.Load(SaveController.CurrentSlot);
		MyPlayer.instance.Load(ref save);
	}
}

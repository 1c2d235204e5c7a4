// The start: does the engine's part for the game's scripts. It places the scene's GPGSLogin object,
// touches MyPlayer.instance (which starts the game through MApplication), runs frames until the
// services' answers are in, and prints what resulted.
using System;
using System.Linq;
using UnityEngine;

static class Program
{
	static void Main()
	{
		// Placed before MyPlayer.instance is touched, so the object is in the scene when the game
		// starts.
		new GameObject("GPGSLogin").AddComponent<GPGSLogin>();
		MyPlayer player = MyPlayer.instance;
		// At least one frame runs; the loop ends once no service answer is pending.
		do
			Engine.RunFrame();
		while (Engine.Pending);

		Console.WriteLine("Signed in: " + GPGSLogin.authenticated + " (launches: " + GPGSLogin.LaunchGame + ")");
		Console.WriteLine("IAP initialised: " + MyIAP.instance.isInitialize);
		Console.WriteLine("Ads initialised: " + MyAppodeal.instance.isInit);
		Console.WriteLine("HP: " + player.stats.GetStatValue(StatEnum.HP) + "/" + player.stats.GetStatValue(StatEnum.MAX_HP));
		Console.WriteLine("Inventory: " + (player.items.Items.Count == 0 ? "empty"
			: string.Join(", ", player.items.Items.Select(i => i.itemInfo.itemName + " x" + i.itemCount))));
	}
}

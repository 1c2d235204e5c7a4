using System;
using System.Collections.Generic;

namespace Survival.Incendent
{
	/// <summary>A place on the island's ground plane.</summary>
	public struct Coordinate
	{
		public float X;
		/// <summary>
		/// Height is not kept; only X and Z are.
		/// </summary>
		public float Z;
	}

	/// <summary>
	/// One entry of the action log: what the player did, where and when. What, From and With hold
	/// ActionEntity parts of any kind, so each is logged with its own fields.
	/// </summary>
	[Serializable]
	public class AtomicAction
	{
		public Coordinate Position;
		public DateTime Time;
		public object What;
	}

	public class AtomicSpend : AtomicAction { public object From; }
	public class AtomicUse : AtomicAction { public object From; }
	public class AtomicGet : AtomicAction { public object From; public object With; }
	public class AtomicDrop : AtomicAction { }
	public class AtomicDestruction : AtomicAction { public object With; }

	[Serializable]
	public class ActionEntity
	{
		public string Name;
	}

	public class ActionEntityWhatItem : ActionEntity { public WeaponType Subtype; public float Amount; }
	public class ActionEntityWhatCurrency : ActionEntity { public int Amount; }
	public class ActionEntityWhatDino : ActionEntity { }
	public class ActionEntityWhatInventorySlot : ActionEntity { }

	public class ActionEntityWhereFromDino : ActionEntity { }
	public class ActionEntityWhereFromCraft : ActionEntity { }
	public class ActionEntityWhereFromTake : ActionEntity { }
	public class ActionEntityWhereFromResBase : ActionEntity { }
	public class ActionEntityWhereFromShop : ActionEntity { }
	public class ActionEntityWhereWithCurrency : ActionEntity { public Currency Subtype; }
	public class ActionEntityWhereWithInstrument : ActionEntity { public WeaponType Subtype; }
	public class ActionEntityWhereWithDino : ActionEntity { }

	/// <summary>
	/// The player's action log. SaveLog writes it to ActionLog.json.
	/// </summary>
	public class AtomicActionChecker
	{
		public static readonly AtomicActionChecker Instance = new AtomicActionChecker();
		/// <summary>
		/// One log is shared by the whole process and kept in memory. It only grows until the
		/// process ends.
		/// </summary>
		public static readonly List<AtomicAction> Log = new List<AtomicAction>();

		public static void AddAction(AtomicAction action)
		{
			// There is no lock, so actions must be added from one thread.
			Log.Add(action);
		}

		public void SaveLog()
		{
			// The list is recast as objects into a new list. The file is rewritten with the whole
			// log each time, not appended to.
			SaveController.Write("ActionLog.json", Log.ConvertAll(a => (object)a));
		}
	}

	/// <summary>
	/// Incidents found in the action log. SaveIncendents writes them to Incendents.json.
	/// </summary>
	public class IncendentChecker
	{
		public static readonly IncendentChecker Instance = new IncendentChecker();
		public List<string> incendents = new List<string>();

		public void SaveIncendents()
		{
			// Each save replaces the file with the full list.
			SaveController.Write("Incendents.json", incendents);
		}
	}
}

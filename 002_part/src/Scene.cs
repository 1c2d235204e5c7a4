/*
 * Scene-level singletons and the state they hold. SceneSingleton creates a GameObject named after
 * the type and adds the component the first time Single is read. Each subclass exposes Single
 * through its own property and holds plain objects such as the building list, tutorial controller,
 * panels and music type. TutorialController moves quest steps forward through MyPlayer's
 * TutorialManager. DoOnMainThread lets any thread queue actions that its Update then runs on the
 * main thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Survival.Building;
using Survival.Interface.Game.Tutorial;

/// <summary>
/// A scene object that no scene places here: the first use creates its GameObject.
/// </summary>
public class SceneSingleton<T> : MonoBehaviour where T : Component
{
	/// <summary>
	/// Static fields of a generic class exist once per constructed type, so each subclass gets its
	/// own instance.
	/// </summary>
	static T single;

	protected static T Single
	{
		get
		{
			if (single == null)
				single = new GameObject(typeof(T).Name).AddComponent<T>();
			return single;
		}
	}
}

public class SceneIsland : SceneSingleton<SceneIsland>
{
	public static SceneIsland instance { get { return Single; } }
	/// <summary>
	/// This initializer runs whenever a SceneIsland component is created, so each one makes its own
	/// separate Player GameObject.
	/// </summary>
	public Transform player = new GameObject("Player").transform;
	public SpawnBuildingController spawnBuildingController = new SpawnBuildingController();
}

/// <summary>
/// The building blocks standing on the island.
/// </summary>
public class SpawnBuildingController
{
	public List<BuildBlock> blocks = new List<BuildBlock>();

	public List<BuildBlock> GetBuildBlock(Vector3 pos, int radius)
	{
		// Squared distances are compared, so no square root is needed. A block at (3, 4, 0) from
		// the origin gives 25, which counts for radius 5 because the boundary is included. radius
		// * radius is computed as an int and then compared as a float.
		return blocks.FindAll(b => (b.position.x - pos.x) * (b.position.x - pos.x) + (b.position.y - pos.y) * (b.position.y - pos.y)
			+ (b.position.z - pos.z) * (b.position.z - pos.z) <= radius * radius);
	}
}

namespace Survival.Building
{
	public class BuildBlock
	{
		public int uniqueId;
		public int typeId;
		public Vector3 position;
	}
}

public class SceneTutorial : SceneSingleton<SceneTutorial>
{
	public static SceneTutorial instance { get { return Single; } }
	public TutorialController tutorialController = new TutorialController();
}

/// <summary>
/// Moves the player's tutorial quests on, one step at a time up to their last step.
/// </summary>
public class TutorialController
{
	public int goalSlider;

	/// <summary>
	/// This is read through MyPlayer on every call, so it follows whichever TutorialManager the
	/// player holds now.
	/// </summary>
	static TutorialManager tutorial { get { return MyPlayer.instance.tutorial; } }

	static T Next<T>(T step) where T : Enum
	{
		// This works on the position in the enum's count of values, so it needs the values to be
		// 0, 1, 2 and so on. For RopeQuestTutorialStep, which has 4 values, Progress (2) goes to
		// End (3), and End stays End.
		return (T)Enum.ToObject(typeof(T), Math.Min(Convert.ToInt32(step) + 1, Enum.GetValues(typeof(T)).Length - 1));
	}

	public void NextStepRope() { tutorial.RopeQuestTutorialStep = Next(tutorial.RopeQuestTutorialStep); }
	public void NextStepBonFire() { tutorial.BonfireQuestTutorialStep = Next(tutorial.BonfireQuestTutorialStep); }
	public void NextStepHunt() { tutorial.HuntQuestTutorialStep = Next(tutorial.HuntQuestTutorialStep); }
	public void UpdateGoalSlider(int value) { goalSlider = value; }
	/// <summary>
	/// The apple step is set directly instead of advanced, so it can move to any step, including an
	/// earlier one.
	/// </summary>
	public void SetQuestStep(AppleQuestTutorialStep step) { tutorial.AppleQuestTutorialStep = step; }
}

public class SceneController : SceneSingleton<SceneController>
{
	public static SceneController instance { get { return Single; } }
	public PanelInteraction panelInteraction = new PanelInteraction();
	public PanelDie panelDie = new PanelDie();
}

public class PanelInteraction
{
	public bool onGround;
	public void OnGroundEnter() { onGround = true; }
}

public class PanelDie
{
	public bool shown;
	public void Hide() { shown = false; }
}

public class UserControlPerson : SceneSingleton<UserControlPerson>
{
	public static UserControlPerson instance { get { return Single; } }
	public PersonCharacter m_Character = new PersonCharacter();
}

public class PersonCharacter
{
	/// <summary>1 plays the death animation, 0 stands the character up again.</summary>
	public float deathAnim;
	public void SetDeathAnim(float value) { deathAnim = value; }
}

public class MusicController : SceneSingleton<MusicController>
{
	public static MusicController instance { get { return Single; } }
	/// <summary>
	/// This starts as CALM, and SetMusicTypeBATTLE is the only method here that changes it.
	/// </summary>
	public string musicType = "CALM";
	public void SetMusicTypeBATTLE() { musicType = "BATTLE"; }
}

public class SceneNews : SceneSingleton<SceneNews>
{
	public static SceneNews instance { get { return Single; } }
	public List<string> readNews = new List<string>();
	public void SaveNews() { SaveController.Write("News.json", readNews); }
}

/// <summary>
/// Runs queued actions on the main thread, in its Update.
/// </summary>
public class DoOnMainThread : SceneSingleton<DoOnMainThread>
{
	readonly Queue<Action> actions = new Queue<Action>();

	public static void AddAction(Action action)
	{
		// Reading Single may create the GameObject, which Unity only allows on the main thread, so
		// the first call has to come from there.
		lock (Single.actions)
			Single.actions.Enqueue(action);
	}

	void Update()
	{
		while (true)
		{
			Action action;
			// The lock covers only the dequeue, so an action can queue more actions; those run in
			// the same Update, because the loop goes on until the queue is empty.
			lock (actions)
			{
				if (actions.Count == 0)
					return;
				action = actions.Dequeue();
			}
			// An action that throws ends this frame's loop, and the actions after it stay queued
			// for the next Update.
			action();
		}
	}
}

namespace Survival.Incendent
{
	public class SceneQuest : SceneSingleton<SceneQuest>
	{
		public static SceneQuest Instance { get { return Single; } }
		/// <summary>
		/// As with SceneIsland, creating the component also creates this separate MenuQuest
		/// GameObject.
		/// </summary>
		public Transform MenuQuest = new GameObject("MenuQuest").transform;
	}
}

using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a fresh save in the menu scene that the host builds.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly StringWriter output = new StringWriter();

	protected GameTest()
	{
		Console.SetOut(output);
		PlayerPrefs.DeleteAll();
		Time.timeScale = 1;
		foreach (KeyCode k in Enum.GetValues<KeyCode>()) Input.Release(k);
		GBNHZshow.shown = 0;
		LANRIDORFlurry.events.Clear();
		Engine.quit = false;
		Scenes.Register();
		Engine.Load(0);
		Engine.Frame();
	}

	// A script exception is only printed by the engine, so it fails the test here.
	public void Dispose() => Assert.DoesNotContain("Exception in", output.ToString());

	protected static MenuManager Menu => MenuManager.Instance;
	protected static GameManager Game => GameManager.Instance;
	protected static PlayerCarController Player => PlayerCarController.Instance;

	protected static string Text(string name) => GameObject.Find(name)?.GetComponent<Text>().text;
	protected static bool Shown(string name) => GameObject.Find(name) != null;
	protected static int Money => PlayerPrefs.GetInt("money");

	protected static void Reload(int level)
	{
		Engine.Load(level);
		Engine.Frame();
	}

	/// <summary>Starts a race on map 0 from the menu, as the map button does.</summary>
	protected static void Race(int regime = 1)
	{
		Menu.GameRegime(regime);
		Menu.SetMap(0);
		Engine.Frame();
		Engine.Frame();
	}

	/// <summary>Runs the game with the rival held beside the player, in the next lane unless asked.</summary>
	protected static void Beside(float seconds, float dx = 3, float dz = 0)
	{
		for (int i = 0; i < seconds * 60; i++)
		{
			if (AIcar.Instance != null) AIcar.Instance.transform.position = Player.transform.position + new Vector3(dx, 0, dz);
			Engine.Frame();
		}
	}

	/// <summary>Waits for MapGenerator's first rival, which keeps its weapon down unless asked.</summary>
	protected static AIcar Rival(bool attacks = false)
	{
		Engine.Run(3.2f);
		if (!attacks) AIcar.Instance.attacktimer = 1000;
		return AIcar.Instance;
	}
}

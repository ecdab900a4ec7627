using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MidiJack;
using UnityEngine;
using Xunit;

// The engine, the MIDI driver and the singletons are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine, a new MIDI driver and no saved progress, with what the
/// game prints captured.
/// </summary>
public abstract class SceneTest
{
	protected const float Frame = 1 / 60f;
	protected readonly StringWriter output = new StringWriter();

	protected SceneTest()
	{
		Console.SetOut(output);
		Engine.prefsFile = Path.GetTempFileName();
		NewStart();
	}

	/// <summary>Clears the scene and the MIDI driver, as quitting and starting again would.</summary>
	protected static void NewStart()
	{
		Engine.Clear();
		typeof(MidiMaster).GetField("_driver", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	protected static void Run(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds / Frame); i++) Engine.Step(Frame);
	}

	/// <summary>Runs frames until done holds, for at most limit seconds, and returns the seconds run.</summary>
	protected static float RunUntil(Func<bool> done, float limit = 10)
	{
		int frames = 0;
		for (; !done(); frames++)
		{
			Assert.True(frames < limit / Frame, "timed out");
			Engine.Step(Frame);
		}
		return frames * Frame;
	}

	protected static void Press(int note, int velocity = 100)
	{
		MidiDevice.Push(0x90, (byte)note, (byte)velocity);
		Engine.Step(Frame);
	}

	protected static void Release(int note)
	{
		MidiDevice.Push(0x80, (byte)note, 0);
		Engine.Step(Frame);
	}

	protected static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

	protected static PlayerControl Player => GameObject.FindGameObjectsWithTag("Player").Select(g => g.GetComponent<PlayerControl>()).FirstOrDefault();

	/// <summary>Loads the level and lifts the title; returns once the player has landed.</summary>
	protected static GameManager StartGame()
	{
		Scenes.Load("game");
		Engine.Step(Frame);
		Press(67);
		RunUntil(() => Player != null && Player.onPlatform);
		return GameManager.GM;
	}

	protected static void Teleport(float x, float y) => Player.transform.position = new Vector2(x, y);
}

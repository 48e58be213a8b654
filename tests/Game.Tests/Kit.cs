using System.Collections.Generic;
using StandIn;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test helpers: each test starts from an empty engine, and builds the objects it needs the way a
/// scene file would.
/// </summary>
public abstract class EngineTest
{
	protected EngineTest()
	{
		Engine.Reset();
		Engine.Output = line => Log.Add(line);
	}

	protected readonly List<string> Log = new List<string>();

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Engine.Frame();
	}

	protected static void Seconds(float seconds)
	{
		Frames(Mathf.CeilToInt(seconds / Engine.FrameStep));
	}

	/// <summary>Presses a button for one frame, then lets the game run some more frames.</summary>
	protected static void Press(string button, int settle = 2)
	{
		Engine.Press(button);
		Engine.Frame();
		Frames(settle);
	}

	/// <summary>Pushes the stick for one frame, then lets a step finish.</summary>
	protected static void Stick(string axis, float value, float settle = 0.5f)
	{
		Engine.SetAxis(axis, value);
		Engine.Frame();
		Engine.SetAxis(axis, 0f);
		Seconds(settle);
	}

	/// <summary>Runs frames until done (true) or until the game time runs out (false).</summary>
	protected static bool Until(System.Func<bool> done, float seconds = 120f)
	{
		for (float t = 0f; t < seconds && !done(); t += Engine.FrameStep) Engine.Frame();
		return done();
	}

	/// <summary>Waits for the turn to pass and the next turn of a player's unit to begin.</summary>
	protected static bool NextTurn()
	{
		return Until(() => State() == "NextTurn") && Until(() => State() == "MovementPhase");
	}

	/// <summary>The battle's or the village's state, read as the host does.</summary>
	protected static string State() { return Program.CurrentState(); }

	protected static Unit Get(string name) { return GameObject.Find(name).GetComponent<Unit>(); }

	protected static string Text(string name) { return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text; }

	protected void NoExceptions() { Xunit.Assert.DoesNotContain(Log, line => line.StartsWith("Exception")); }
}

using System;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Setup
{
	// Every web request of the game goes to the web stand-ins, started here on a free loopback port.
	[ModuleInitializer]
	internal static void StartWebServices()
	{
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + WebServices.Server.Start(0));
	}
}

public static class Play
{
	// A fresh start of the host in that scene.
	public static void Start(string scene, int seed = 1)
	{
		Host.Fresh(seed);
		UnityEngine.Engine.LoadLevel(scene);
	}

	// Runs frames until the condition holds or the time is up; tells whether it held.
	public static bool Until(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += UnityEngine.Engine.FrameTime) {
			UnityEngine.Engine.Step();
		}
		return done();
	}

	// What the game prints while the action runs.
	public static string Output(Action action)
	{
		System.IO.StringWriter writer = new System.IO.StringWriter();
		System.IO.TextWriter console = Console.Out;
		Console.SetOut(writer);
		try {
			action();
		} finally {
			Console.SetOut(console);
		}
		return writer.ToString();
	}
}

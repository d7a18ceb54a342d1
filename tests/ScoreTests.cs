using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ScoreTests
{
	[Fact]
	public void CalculateScoreIsTheShareOfTheBounds()
	{
		Engine.Reset(1);
		GameSetup setup = new GameObject("GameMaster").AddComponent<GameSetup>();
		setup.bounds = new Rect(-8, -4, 16, 8);
		// Region vertices counterclockwise, then the site, as GameSetup lays the mesh out.
		Mesh whole = new Mesh { vertices = new Vector3[] { new Vector3(-8, -4), new Vector3(8, -4), new Vector3(8, 4), new Vector3(-8, 4), new Vector3(1, 1) } };
		Assert.Equal(100f, setup.CalculateScore(whole), 3);
		Assert.Equal(0f, setup.CalculateScore(new Mesh()));
	}
}

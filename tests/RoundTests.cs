/*
 * Plays rounds of the Voronoi scenes and checks the elimination rhythm, the result and what is
 * saved, the variant scenes' settings, steering and speed caps, outlines, particles and the sticky
 * ghost slowdown. Round starts a scene with a seed, steps one frame so GameSetup has its players,
 * and returns it. Ball gets a player's ball, and a Probe added to a ball records its speed range
 * and first wall hit for later asserts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests
{
	// Watches a ball: its speed at each physics step after the scripts' caps, and its wall hits.
	class Probe : MonoBehaviour
	{
		/// <summary>
		/// min starts high so the first step sets it; a negative hitAt means no wall hit yet.
		/// </summary>
		public float min = 99, max, hitAt = -1;
		void FixedUpdate() { float s = GetComponent<Rigidbody>().velocity.magnitude; min = System.Math.Min(min, s); max = System.Math.Max(max, s); }
		void OnCollisionEnter(Collision c) { if (hitAt < 0 && c.transform.tag == "Wall") hitAt = Time.time; }
	}

	static GameSetup Round(string scene, int seed = 1)
	{
		Play.Start(scene, seed);
		Engine.Step();
		return GameObject.Find("GameMaster").GetComponent<GameSetup>();
	}

	static GameObject Ball(GameSetup setup, int i)
	{
		return setup.Players[i].GetComponent<Properties>().Ball;
	}

	// Scaled time from the round's start (the first frame) to its first elimination.
	static float FirstInterval(GameSetup setup)
	{
		Assert.True(Play.Until(() => setup.Players.Count < GameSetup.number_of_players, 20));
		return Time.time - Engine.FrameTime;
	}

	[Theory]
	[InlineData(1), InlineData(13)]
	public void RoundEliminatesOneEachIntervalAndSavesTheResult(int seed)
	{
		GameSetup setup = Round("Voronoi", seed);
		List<float> drops = new List<float> { Time.time };
		Text result = GameObject.Find("WinLoseText").GetComponent<Text>();
		GameObject me = setup.Players[0];
		float gone = 0;
		Play.Until(() => {
			// With 8 alive and one entry nothing is added; at 7 alive (7 < 8) the second time is
			// added and the bar drops to 7.
			if (GameSetup.number_of_players_alive < 9 - drops.Count) drops.Add(Time.time);
			// A destroyed player compares equal to null, so gone holds the time the player was
			// eliminated.
			if (me == null && gone == 0) gone = Time.time;
			return result.text != "";
		}, 120);
		Assert.Equal(GameSetup.number_of_players_alive, setup.Players.Count);
		for (int i = 1; i < drops.Count; i++) Assert.InRange(drops[i] - drops[i - 1], 8.3f, 8.35f);
		// The round ends with the last bot or with the player.
		bool won = gone == 0;
		// A win leaves one player; a loss must have ended the round at the same moment as the last
		// elimination.
		Assert.True(won ? setup.Players.Count == 1 : gone == drops.Last());
		Assert.Equal(won ? "You Won" : "You Lost", result.text);
		Assert.Equal(1, PlayerPrefs.GetInt("Guest" + (won ? " Wins" : " Losses")));
		Assert.Equal(won ? "Win" : "Lost", PlayerPrefs.GetString("Guest LastRound"));
		Assert.NotNull(GameObject.Find("ReplayMenu"));
		Engine.Run(1);
		Assert.Equal("SurfacePercentage: " + (won ? 100 : 0), GameObject.Find("SurfacePercentageText").GetComponent<Text>().text);
	}

	[Fact]
	public void SceneVariants()
	{
		GameSetup setup = Round("Voronoi_simple");
		Probe probe = Ball(setup, 0).AddComponent<Probe>();
		Host.Execute("key UpArrow 3");
		Assert.True(probe.hitAt > 0);
		Assert.Null(GameObject.Find("WallHit(Clone)") ?? GameObject.Find("BallHit(Clone)"));
		// The simple scene makes no hit particles, and its first elimination comes at about 10 s.
		Assert.InRange(FirstInterval(setup), 10f, 10.05f);

		setup = Round("Voronoi_speed");
		Assert.Equal(1.15f, Time.timeScale);
		Assert.InRange(FirstInterval(setup), 12.75f, 12.8f);

		setup = Round("Voronoi_zecret");
		Assert.Equal(10, GameSetup.number_of_players_alive);
		Assert.Equal(10, setup.Players.Count);
	}

	[Fact]
	public void SmallestRegionIsEliminated()
	{
		GameSetup setup = Round("Voronoi");
		GameObject smallest = null;
		int alive = 8;
		Play.Until(() => {
			if (setup.Players.Count < alive) {
				// Each frame notes the player with the smallest score. When one is eliminated,
				// that noted object must be the destroyed one, so it compares equal to null.
				Assert.True(smallest == null);
				alive--;
			}
			smallest = setup.Players.OrderBy(p => setup.CalculateScore(p.GetComponent<Properties>().Mesh)).First();
			return alive < 6;
		}, 30);
		Assert.Equal(5, alive);
	}

	[Fact]
	public void KeysSteerThePlayerAndSpeedsStayCapped()
	{
		GameSetup setup = Round("Voronoi");
		Probe player = Ball(setup, 0).AddComponent<Probe>();
		Probe bot = Ball(setup, 1).AddComponent<Probe>();
		// Launched at the cap; the bots at 8.
		Engine.Run(0.1f);
		Assert.Equal(9, player.min, 3);
		Assert.Equal(8, bot.min, 3);
		float x = Ball(setup, 0).transform.position.x;
		Host.Execute("key LeftArrow 1");
		Assert.True(Ball(setup, 0).transform.position.x < x - 0.5f);
		Host.Execute("key UpArrow 2");
		// Holding Up for 2 s never pushes the player past 9, and the bots stay between 5 and 9.
		Assert.Equal(9, player.max, 3);
		Assert.InRange(bot.min, 5, 9);
		Assert.InRange(bot.max, 5, 9);
	}

	[Fact]
	public void OutlinesOfTheLiveRegionsAreDrawn()
	{
		GameSetup setup = Round("Voronoi");
		Play.Until(() => setup.Players.Count < 8, 10);
		Host.Execute("run 0.5");
		// Each region mesh holds its outline vertices plus the site, so vertexCount - 1 edges per
		// region, one GL line each.
		Assert.Equal(setup.Players.Sum(p => p.GetComponent<Properties>().Mesh.vertexCount - 1), GL.lines.Count);
	}

	[Fact]
	public void WallHitMakesParticlesRemovedAfterFiveSeconds()
	{
		GameSetup setup = Round("Voronoi");
		Probe probe = Ball(setup, 0).AddComponent<Probe>();
		Host.Execute("key UpArrow 2");
		GameObject hit = GameObject.Find("WallHit(Clone)");
		Assert.True(probe.hitAt > 0 && hit != null);
		Play.Until(() => hit == null, 6);
		// The particles are removed 5 s after the hit, within 0.05 s.
		Assert.InRange(Time.time - probe.hitAt, 5f, 5.05f);
	}

	[Fact]
	public void StickyGhostsSlowAnAliveBall()
	{
		GameSetup setup = Round("Voronoi");
		GameObject ball = Ball(setup, 0);
		ball.AddComponent<Rigidbody2D>().velocity = new Vector2(6, 3);
		ball.AddComponent<StickyGhosts>();
		ball.SendMessage("OnTriggerEnter2D", null);
		// (6, 3) becomes (2, 1), a third, and MAX_SPEED becomes that speed, √5 ≈ 2.236.
		Assert.Equal(new Vector2(2, 1), ball.GetComponent<Rigidbody2D>().velocity);
		Assert.Equal((float)System.Math.Sqrt(5), ball.GetComponent<BallControl>().MAX_SPEED, 4);
		ball.SendMessage("OnTriggerExit2D", null);
		Assert.Equal(9, ball.GetComponent<BallControl>().MAX_SPEED);
		setup.Players[0].GetComponent<Properties>().State = State.Ghost;
		ball.SendMessage("OnTriggerEnter2D", null);
		// A ghost ball is not slowed again: its velocity stays (2, 1).
		Assert.Equal(new Vector2(2, 1), ball.GetComponent<Rigidbody2D>().velocity);
	}
}

/*
 * Checks several round and menu behaviours by starting a scene, stepping the engine and reading
 * component state. It covers the score countdown's text, colour and hiding, the elimination
 * countdown's swinging colour, the camera moved by two ball hits, and a portal login that loads
 * saved wins and posts periodic updates. Engine.Step advances one frame, Engine.Run a span of
 * scaled time, and Play.Until steps until its condition holds.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MendTests
{
	static GameSetup Setup()
	{
		return GameObject.Find("GameMaster").GetComponent<GameSetup>();
	}

	[Fact]
	public void ScoreCountdownShowsTheTimeFadesOnceAndHidesAtTheEnd()
	{
		Play.Start("Voronoi");
		ScoreScript score = GameObject.Find("ScoreText").AddComponent<ScoreScript>();
		Engine.Step();
		// 12.5 seconds shows as "12:50": whole seconds, a colon, then hundredths.
		score.UpdateCountDown(3, 12.5f, 3);
		Assert.Equal("12:50", score.GetComponent<Text>().text);
		// Under the threshold each frame: one fade, a tenth of the way to red every 0.1 s.
		Play.Until(() => { score.UpdateCountDown(3, 1, 3); return false; }, 1);
		Assert.InRange(score.GetComponent<Text>().color.b, 0.2f, 0.5f);
		// At zero time left the text component is switched off.
		score.UpdateCountDown(1, 0, 3);
		Assert.False(score.GetComponent<Text>().enabled);
	}

	[Fact]
	public void PlayerCountdownSwingsEveryThirdOfASecond()
	{
		Play.Start("Voronoi");
		Assert.True(Play.Until(() => Time.time > 1 && Setup().current_time < 3, 10));
		Engine.Run(0.15f);
		Assert.InRange(GameObject.Find("EliminationText").GetComponent<Text>().color.g, 0.35f, 0.65f);
	}

	[Fact]
	public void ASecondShakeTakesTheCameraOver()
	{
		Play.Start("Voronoi");
		Engine.Run(0.1f);
		GameObject ball = Setup().Players[0].GetComponent<Properties>().Ball;
		Collision wall = new Collision { transform = GameObject.Find("TopWall").transform, contacts = new[] { new ContactPoint() } };
		ball.GetComponent<Rigidbody>().velocity = new Vector3(5, 0, 0);
		// A hand-built Collision with one default contact, sent by SendMessage, runs the ball's
		// OnCollisionEnter without any physics contact.
		ball.SendMessage("OnCollisionEnter", wall);
		Engine.Run(0.5f);
		ball.GetComponent<Rigidbody>().velocity = new Vector3(0, 5, 0);
		ball.SendMessage("OnCollisionEnter", wall);
		Engine.Run(0.4f);
		Assert.InRange(Camera.main.transform.position.y, 0.35f, 0.45f);
	}

	[Fact]
	public void ThePortalUserGetsTheirDataAndOneUpdateEveryThreeSeconds()
	{
		Play.Start("Menu");
		PlayerPrefs.SetString("alice", "alice");
		PlayerPrefs.SetInt("alice Wins", 4);
		Engine.Step();
		string posted = Play.Output(() => {
			// The payload after the method name is "user id|name|token". The 6.1 s that follow
			// span two three-second update periods, hence two Update posts.
			Host.Execute("send KongregateAPIObject(Clone) OnKongregateAPILoaded 7|alice|token");
			Engine.Step();
			GameObject.Find("KongregateAPIObject(Clone)").GetComponent<KongregateAPI>().StartPost("QuestionnaireEnd");
			Engine.Run(6.1f);
		});
		Assert.Equal(4, KongregateAPI.NumberOfWins);
		Assert.Equal(2, Regex.Matches(posted, "battle-stats.example/ Action=Update&Name=alice").Count);
	}
}

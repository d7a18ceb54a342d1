/*
 * Drives the menu, replay and questionnaire screens through host commands and checks which scene
 * loads, what PlayerPrefs keeps under the "Guest" name and what KongregateAPI counts. Click sends
 * a host command, which answers "" on success, then runs 0.1 s so the click's effects settle.
 * Round plays a Voronoi round up to a named screen, and Questionnaire answers chosen items. All
 * tests share one static engine world, so each begins with Play.Start, which starts the host
 * afresh.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	static void Click(string button)
	{
		Assert.Equal("", Host.Execute("click " + button));
		Engine.Run(0.1f);
	}

	static void Menu(int seed = 1)
	{
		Play.Start("Menu", seed);
		Engine.Run(0.1f);
	}

	static AudioSource Music()
	{
		return GameObject.Find("GameMaster").GetComponent<AudioSource>();
	}

	static void Round(string menu, float playTime = 0)
	{
		Play.Start("Voronoi");
		Engine.Run(0.1f);
		// Added play time decides which menu the round ends on: with 0 the tests reach ReplayMenu,
		// with 95 QuestionnaireMenu.
		KongregateAPI.PlayTime += playTime;
		Until(menu);
	}

	static void Until(string screen)
	{
		// Waits up to 200 s of game time, long enough for a whole round.
		Assert.True(Play.Until(() => GameObject.Find(screen) != null, 200));
		Engine.Run(0.1f);
	}

	static void Questionnaire(params int[] items)
	{
		Click("GoToQuestionnaireButton");
		Assert.Equal(1f, GameObject.Find("Questionnaire").GetComponent<CanvasGroup>().alpha);
		foreach (int i in items) {
			// Item i is answered with option i % 5 + 1: item 7 becomes "Item07/3", and
			// ToggleLogic.results[6] must then hold 3.
			Assert.Equal("", Host.Execute("toggle Item" + i.ToString("00") + "/" + (i % 5 + 1)));
			Assert.Equal(i % 5 + 1, ToggleLogic.results[i - 1]);
		}
	}

	[Fact]
	public void MenuButtonsLoadTheirScenesAndQuit()
	{
		foreach (string[] pair in new[] { new[] { "VoronoiButton", "Voronoi" }, new[] { "VoronoiSimpleButton", "Voronoi_simple" } }) {
			Menu();
			Assert.Equal("", Host.Execute("click " + pair[0]));
			Assert.Equal(pair[1], Application.loadedLevelName);
		}
		Menu();
		Click("QuitButton");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void PlayLoadsTheVersionSavedForTheName()
	{
		string file = System.IO.Path.GetTempFileName();
		Menu(1);
		string[] versions = { "Voronoi", "Voronoi_bizarre", "Voronoi_simple", "Voronoi_speed" };
		// The saved version is a 1-based index into versions, so a stored 2 means Voronoi_bizarre.
		Assert.Equal(versions[PlayerPrefs.GetInt("Guest Version") - 1], KongregateAPI.Version);
		string first = KongregateAPI.Version;
		PlayerPrefs.Save(file);
		Menu(3);
		Assert.NotEqual(first, KongregateAPI.Version);
		// A fresh host with seed 3, but with seed 1's saved prefs, must still play the version
		// chosen first, so the choice follows the prefs, not the seed.
		Host.Fresh(3);
		PlayerPrefs.Load(file);
		Engine.LoadLevel("Menu");
		Engine.Run(0.1f);
		Click("PlayButton");
		Assert.Equal(first, Application.loadedLevelName);
		System.IO.File.Delete(file);
	}

	[Fact]
	public void InstructionsCountTheVisitAndTheTime()
	{
		Menu();
		Click("InstructionsButton");
		Assert.Null(GameObject.Find("OpeningScreen"));
		Engine.Run(1);
		Click("ExitInstructionsButton");
		// 1.1 s is the 0.1 s that Click runs after opening the instructions plus the 1 s run,
		// compared to one decimal.
		Assert.Equal(1.1f, PlayerPrefs.GetFloat("Guest InstructionsTime"), 1);
		Assert.Null(GameObject.Find("InstructionsScreen"));
		Click("InstructionsButton");
		Click("BackButton");
		Assert.NotNull(GameObject.Find("OpeningScreen"));
		Assert.Null(GameObject.Find("InstructionsScreen"));
		Assert.Equal(2, PlayerPrefs.GetInt("Guest InstructionsCount"));
	}

	[Fact]
	public void ReplayMenuInstructionsAndReplay()
	{
		Round("ReplayMenu");
		Click("InstructionsButton");
		Assert.False(Music().isPlaying);
		Assert.False(Camera.main.GetComponent<DrawLines>().enabled);
		Assert.Null(GameObject.Find("ReplayMenu"));
		Click("ExitInstructionsButton");
		Assert.True(Music().isPlaying && Camera.main.GetComponent<DrawLines>().enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("Guest InstructionsCount"));
		float time = Music().time;
		Click("ReplayButton");
		// The music's position at the replay click is kept in ButtonLogic.time, and playing
		// resumes from it within 0.2 s.
		Assert.Equal(time, ButtonLogic.time, 1);
		Assert.Equal("Voronoi", Application.loadedLevelName);
		Assert.Null(GameObject.Find("ReplayMenu"));
		Assert.InRange(Music().time - time, 0, 0.2f);
		Assert.Equal(1, KongregateAPI.NumberOfLosses);
		// Reloading the scene must leave exactly one KongregateAPI object at the root.
		Assert.Single(Engine.Roots, r => r.name == "KongregateAPIObject(Clone)");
		Until("QuestionnaireMenu");
		Assert.True(KongregateAPI.PlayTime >= 95);
		Assert.Null(GameObject.Find("ReplayMenu"));
	}

	[Fact]
	public void SubmitWithGapsFlashesThem()
	{
		Round("QuestionnaireMenu", 95);
		Assert.Null(GameObject.Find("ReplayMenu"));
		Questionnaire(Enumerable.Range(1, 16).Where(i => i != 4 && i != 9).ToArray());
		Assert.Equal("", Host.Execute("click SubmitButton"));
		Image[] items = GameObject.Find("Questionnaire").GetComponentsInChildren<Image>();
		// The skipped items 4 and 9 are the only ones whose green drops below 0.1; the other 14
		// stay white.
		Assert.Equal(new[] { "Item04", "Item09" }, items.Where(i => i.color.g < 0.1f).Select(i => i.name));
		Assert.Equal(14, items.Count(i => i.color == Color.white));
		Engine.Run(1);
		Assert.NotNull(GameObject.Find("SubmitButton"));
		Assert.Equal(0, PlayerPrefs.GetInt("Guest QuestionnaireFlag"));
	}

	[Fact]
	public void SubmitPostsAndUnlocksTheSecretMode()
	{
		Round("ReplayMenu");
		Click("QuestionnaireButton");
		Assert.False(Music().isPlaying);
		Questionnaire(Enumerable.Range(1, 16).ToArray());
		Engine.Run(2);
		string posted = Play.Output(() => Click("SubmitButton"));
		// Two Submit posts, one to each of the two stats hosts.
		Assert.Equal(2, posted.Split('\n').Count(l => l.Contains("Action=Submit&")));
		Assert.Equal(1, PlayerPrefs.GetInt("Guest QuestionnaireFlag"));
		Assert.Equal(KongregateAPI.QuestionnaireTime, PlayerPrefs.GetFloat("Guest QuestionnaireTime"));
		Assert.InRange(KongregateAPI.QuestionnaireTime, 1.8f, 2.6f);
		Assert.Equal("Menu", Application.loadedLevelName);
		// Once submitted, the menu shows InstructionsAlternativeButton in place of
		// InstructionsButton and offers PlaySecretButton.
		Assert.Null(GameObject.Find("InstructionsButton"));
		Click("InstructionsAlternativeButton");
		Assert.Equal(1, PlayerPrefs.GetInt("Guest InstructionsCount"));
		Click("BackButton");
		Click("PlaySecretButton");
		Assert.Equal("Voronoi_zecret", Application.loadedLevelName);
		KongregateAPI.PlayTime += 95;
		Until("ReplayMenu");
		Assert.True(KongregateAPI.PlayTime >= 95);
		Click("QuitToMenuButton");
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void ShiftIShowsTheStatisticsAndShiftQWipesThem()
	{
		Menu();
		// The last number is how long the keys are held, here 0.1 s.
		Host.Execute("key LeftShift+I 0.1");
		Assert.Contains("NameText: Name: Guest", Host.Show());
		Assert.NotNull(GameObject.Find("LogPanel"));
		Host.Execute("key LeftShift+I 0.1");
		Assert.Null(GameObject.Find("LogPanel"));
		Host.Execute("key LeftShift+Q 0.1");
		Assert.Equal("", PlayerPrefs.GetString("Guest"));
	}
}

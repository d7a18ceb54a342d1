// Does the engine player's part: registers the scenes, runs the frames, feeds input from standard
// input and prints what the screen would show.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Builds every scene in code instead of loading scene files, and drives Engine from text commands
/// read line by line, so a whole session can be scripted and replayed.
/// </summary>
public static class Host
{
	/// <summary>
	/// The path is relative, so the file is read from and written to the working directory; it is
	/// loaded after the first reset and saved when the command loop ends.
	/// </summary>
	public const string PrefsFile = "PlayerPrefs.txt";
	/// <summary>
	/// Each of these names is built by BuildGame, which reads the loaded level name to add extras:
	/// a decoy for Voronoi_bizarre and two pillars for Voronoi_zecret.
	/// </summary>
	static readonly string[] GameScenes = { "Voronoi", "Voronoi_bizarre", "Voronoi_simple", "Voronoi_speed", "Voronoi_zecret" };

	static void Main(string[] args)
	{
		// Fresh calls Engine.Reset, which empties PlayerPrefs, so the saved file must be loaded
		// after it or its values would be wiped; the tick-count seed makes each run's random
		// numbers differ.
		Fresh(Environment.TickCount);
		PlayerPrefs.Load(PrefsFile);
		// The first argument picks the starting scene, for example Voronoi_speed; a name with no
		// registered builder only logs an error in LoadLevel and leaves the world empty.
		Engine.LoadLevel(args.Length > 0 ? args[0] : "Menu");
		// The screen is drawn before anyone can click it.
		Engine.Step();
		string line;
		// The loop ends on an engine quit request, at end of input, or on a line that reads quit
		// after trimming; the quit check comes first so no further line is read once a command has
		// asked to quit.
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit") {
			Console.Write(Execute(line));
		}
		PlayerPrefs.Save(PrefsFile);
	}

	/// <summary>
	/// Snapshot of every writable static field in the game's assembly, taken on the first Fresh and
	/// restored on every later one, so repeated sessions in one process start from the same values.
	/// </summary>
	static Dictionary<FieldInfo, object> firstValues;

	// What a new start of the program has: an empty world, the scenes registered and the scripts'
	// static fields at the values they had before anything ran.
	public static void Fresh(int seed)
	{
		Engine.Reset(seed);
		if (firstValues == null) {
			firstValues = new Dictionary<FieldInfo, object>();
			foreach (Type type in typeof(GameSetup).Assembly.GetTypes()) {
				// Forces each type's static initializer to run now, so the value recorded below is
				// the one that initializer sets.
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
					// Constants and readonly fields are skipped: only fields the scripts can
					// reassign are recorded and restored.
					if (!field.IsLiteral && !field.IsInitOnly) {
						firstValues[field] = field.GetValue(null);
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> first in firstValues) {
			// Arrays are cloned on each restore so that writes into elements during one session
			// don't change the stored snapshot used by the next.
			first.Key.SetValue(null, first.Value is Array ? ((Array)first.Value).Clone() : first.Value);
		}
		// Assignment by key, so calling Fresh again just replaces the same entries.
		Engine.Scenes["Menu"] = BuildMenu;
		foreach (string scene in GameScenes) {
			Engine.Scenes[scene] = BuildGame;
		}
	}

	// Runs one command line; returns what it prints.
	public static string Execute(string line)
	{
		// Words are split on single spaces, so a doubled space yields an empty word; a command
		// missing a word throws IndexOutOfRangeException, and a bad number throws from
		// float.Parse, neither caught here.
		string[] words = line.Trim().Split(' ');
		// An empty line gives an empty first word and falls through to the help text.
		switch (words[0]) {
			case "run":
				// Engine.Run rounds up to whole frames: run 0.5 gives ceil(30 - 0.001) = 30 frames
				// of 1/60 s.
				Engine.Run(Seconds(words[1]));
				break;
			case "key":
				// Key names must match KeyCode members exactly, as Enum.Parse is case-sensitive
				// here; key LeftArrow+Space 1 holds both keys for 60 frames.
				KeyCode[] keys = words[1].Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k)).ToArray();
				Input.Held.UnionWith(keys);
				Engine.Run(Seconds(words[2]));
				Input.Held.ExceptWith(keys);
				// Letting go takes a frame, so the same keys held again are seen going down.
				Engine.Step();
				break;
			case "tilt":
				// Seconds serves only as a culture-invariant float parser here; tilt 0.5 -0.2 sets
				// x and y and leaves z at 0.
				Input.acceleration = new Vector3(Seconds(words[1]), Seconds(words[2]), 0);
				break;
			case "click":
				// Engine.Find returns nothing from under an inactive object, so a button on a
				// hidden screen reports as missing.
				GameObject button = GameObject.Find(words[1]);
				if (button == null || button.GetComponent<Button>() == null) {
					return "no button " + words[1] + " on the screen\n";
				}
				button.GetComponent<Button>().onClick.Invoke();
				// One frame runs after the click so queued destroys and a pending scene load,
				// which Engine.Step applies at its end, are in place before the next command.
				Engine.Step();
				break;
			case "toggle":
				string[] path = words[1].Split('/');
				GameObject item = GameObject.Find(path[0]);
				// The parent is found by name, then its toggles are searched by child name, for
				// example toggle Item03/4; the parent itself must be reachable through active
				// objects.
				Toggle toggle = item == null ? null : item.GetComponentsInChildren<Toggle>().FirstOrDefault(t => t.name == path[1]);
				if (toggle == null) {
					return "no toggle " + words[1] + " on the screen\n";
				}
				toggle.isOn = !toggle.isOn;
				Engine.Step();
				break;
			case "send":
				GameObject target = GameObject.Find(words[1]);
				if (target == null) {
					return "no object " + words[1] + "\n";
				}
				// Words after the method name are rejoined with single spaces as one string
				// argument: send GameMaster Foo a b passes "a b", and with no extra words null is
				// passed.
				target.SendMessage(words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
				Engine.Step();
				break;
			case "show":
				// Show reads the current state without running a frame.
				return Show();
			default:
				return "commands: run S, key K[+K...] S, tilt X Y, click NAME, toggle PARENT/NAME, send OBJECT METHOD [ARG], show, quit\n";
		}
		// Commands that succeed print nothing.
		return "";
	}

	static float Seconds(string word)
	{
		// Invariant culture makes 0.5 parse the same whatever the machine's locale.
		return float.Parse(word, System.Globalization.CultureInfo.InvariantCulture);
	}

	public static string Show()
	{
		// Output lines: the level, then name: text for each visible Text under the active roots,
		// then the root names, the GL line count and the players still alive.
		List<string> lines = new List<string> { "level: " + Application.loadedLevelName };
		List<string> roots = new List<string>();
		// Only roots active themselves are listed, so the inactive Prefabs root and hidden menus
		// and their texts are left out.
		foreach (GameObject root in Engine.Roots.Where(r => r.activeSelf)) {
			roots.Add(root.name);
			// GetComponentsInChildren in this engine also returns components under inactive
			// children, so texts are filtered by enabled and activeInHierarchy to keep only
			// visible ones.
			foreach (Text text in root.GetComponentsInChildren<Text>().Where(t => t.enabled && t.gameObject.activeInHierarchy)) {
				lines.Add(text.name + ": " + text.text);
			}
		}
		lines.Add("roots: " + string.Join(", ", roots));
		// GL.lines is cleared each Step before OnPostRender runs, so this counts the lines drawn
		// in the last frame.
		lines.Add("lines drawn: " + GL.lines.Count);
		lines.Add("players alive: " + GameSetup.number_of_players_alive);
		return string.Join("\n", lines) + "\n";
	}

	/// <summary>
	/// Components are added in the order given, so GetComponent of a type listed twice returns the
	/// first; during LoadLevel their Awake calls wait until the whole scene is built.
	/// </summary>
	static GameObject Make(string name, GameObject parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		foreach (Type type in components) {
			go.AddComponent(type);
		}
		return go;
	}

	/// <summary>
	/// Returns its argument so hiding can wrap a Make call inline.
	/// </summary>
	static GameObject Inactive(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	static Text MakeText(string name, GameObject parent)
	{
		return Make(name, parent, typeof(Text)).GetComponent<Text>();
	}

	static ButtonLogic MakeButton(string name, GameObject parent)
	{
		return Make(name, parent, typeof(Button), typeof(ButtonLogic)).GetComponent<ButtonLogic>();
	}

	// The camera, the statistics loader and the prefab root every scene has; prefabs sit under an
	// inactive root, so they never run and Find never sees them.
	static GameObject Common(out Camera camera)
	{
		GameObject cameraObject = Make("Main Camera", null, typeof(Camera));
		// Camera.main only finds an enabled, active camera with this tag.
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(0, 0, -10);
		camera = cameraObject.GetComponent<Camera>();

		// The returned root lets each scene builder put its own prefabs under the same inactive
		// parent.
		GameObject prefabs = Inactive(Make("Prefabs", null));
		GameObject api = Make("KongregateAPIObject", prefabs, typeof(KongregateAPI));
		KongregateAPI apiScript = api.GetComponent<KongregateAPI>();
		// The log panel is hidden as well as sitting under the inactive prefab root.
		apiScript.LogPanel = Inactive(Make("LogPanel", api));
		apiScript.IDText = MakeText("IDText", apiScript.LogPanel);
		apiScript.NameText = MakeText("NameText", apiScript.LogPanel);
		apiScript.IPText = MakeText("IPText", apiScript.LogPanel);
		apiScript.NumberOfDeathsText = MakeText("NumberOfDeathsText", apiScript.LogPanel);
		apiScript.NumberOfWinsText = MakeText("NumberOfWinsText", apiScript.LogPanel);
		apiScript.TotalPlayTimeText = MakeText("TotalPlayTimeText", apiScript.LogPanel);
		apiScript.QuestionnaireText = MakeText("QuestionnaireText", apiScript.LogPanel);
		apiScript.VersionText = MakeText("VersionText", apiScript.LogPanel);
		apiScript.BrowserText = MakeText("BrowserText", apiScript.LogPanel);
		Make("KongregateLoader", null, typeof(KongregateLoader)).GetComponent<KongregateLoader>().KongregateAPIPrefab = api;
		return prefabs;
	}

	static void BuildMenu()
	{
		Camera camera;
		Common(out camera);
		Make("Analytic", null, typeof(Analytic));
		GameObject opening = Make("OpeningScreen", null);
		GameObject instructions = Inactive(Make("InstructionsScreen", null));
		List<ButtonLogic> buttons = new List<ButtonLogic>();
		// The order matters: the extreme-mode wiring below picks entries 3, 4 and 5 by position.
		foreach (string name in new[] { "PlayButton", "VoronoiButton", "VoronoiSimpleButton", "InstructionsButton", "InstructionsAlternativeButton", "PlaySecretButton", "QuitButton" }) {
			buttons.Add(MakeButton(name, opening));
		}
		buttons.Add(MakeButton("ExitInstructionsButton", instructions));
		buttons.Add(MakeButton("BackButton", instructions));
		foreach (ButtonLogic button in buttons) {
			button.OpeningScreen = opening;
			// Each screen goes only to the buttons that open or close it: every button that holds
			// it counts its time.
			button.InstructionsScreen = button.name.Contains("Instructions") ? instructions : null;
		}
		ExtremeModeActivate extreme = Make("ExtremeMode", null, typeof(ExtremeModeActivate)).GetComponent<ExtremeModeActivate>();
		// Entry 3 is InstructionsButton, 4 InstructionsAlternativeButton and 5 PlaySecretButton;
		// the last two start hidden.
		extreme.InstructionsButton = buttons[3].gameObject;
		extreme.InstructionsAlternativeButton = Inactive(buttons[4].gameObject);
		extreme.PlaySecret = Inactive(buttons[5].gameObject);
	}

	static void BuildGame()
	{
		// LoadLevel sets the level name before calling the builder, so this is the scene being
		// built.
		string level = Application.loadedLevelName;
		Camera camera;
		GameObject prefabs = Common(out camera);
		// All the effect prefabs carry ImminentDeath and live under the inactive prefab root until
		// copied.
		GameObject wallHit = Make("WallHit", prefabs, typeof(ParticleEmitter), typeof(ParticleAnimator), typeof(ImminentDeath));
		GameObject ballHit = Make("BallHit", prefabs, typeof(ParticleSystem), typeof(ImminentDeath));
		GameObject explosion = Make("Explosion", prefabs, typeof(ParticleSystem), typeof(ImminentDeath));
		GameObject explosionSparks = Make("ExplosionSparks", prefabs, typeof(ParticleSystem), typeof(ImminentDeath));
		Make("Sparks", explosionSparks, typeof(ParticleSystem), typeof(InheritColor));

		GameObject player = Make("Player", prefabs, typeof(Properties), typeof(AudioSource), typeof(AudioSource));
		// Each of the player's two audio sources gets its own non-null clip.
		foreach (AudioSource source in player.GetComponents<AudioSource>()) {
			source.clip = new AudioClip();
		}
		Properties properties = player.GetComponent<Properties>();
		properties.Ball = Make("Ball", player, typeof(Rigidbody), typeof(SphereCollider), typeof(SpriteRenderer), typeof(BallControl), typeof(BallControlSimple), typeof(Sparks));
		properties.Ball.GetComponent<SphereCollider>().radius = 0.25f;
		properties.Ball.GetComponent<BallControl>().MAX_SPEED = 9;
		// Small enough that one step's push can't carry the ball through a wall.
		properties.Ball.GetComponent<BallControl>().SCALE_SPEED_FACTOR = 20;
		properties.Ball.GetComponent<Sparks>().go = wallHit;
		properties.Ball.GetComponent<Sparks>().sparks = ballHit;
		Make("Trail", properties.Ball, typeof(ParticleSystem), typeof(ColorTrail));
		properties.MeshObject = Make("MeshObject", player, typeof(MeshFilter), typeof(MeshRenderer));
		// Only the bizarre level gives the player prefab a decoy that follows the ball.
		if (level == "Voronoi_bizarre") {
			GameObject decoy = Make("Decoy", player, typeof(Rigidbody), typeof(TrailRenderer), typeof(ColorTrailDecoy));
			decoy.GetComponent<ColorTrailDecoy>().Ball = properties.Ball;
			Make("Particles1", decoy, typeof(ParticleSystem));
			Make("Particles2", decoy, typeof(ParticleSystem));
		}
		if (level == "Voronoi_zecret") {
			for (int i = 0; i < 2; i++) {
				// The pillars are roots, not prefabs, so they exist in the scene from the start,
				// at x = -4 and x = 4.
				GameObject pillar = Make("Pillar" + i, null, typeof(Rigidbody), typeof(SphereCollider), typeof(PillarWander));
				pillar.transform.position = new Vector3(i == 0 ? -4 : 4, 0, 0);
				pillar.GetComponent<SphereCollider>().radius = 0.5f;
			}
		}

		GameObject master = Make("GameMaster", null, typeof(GameSetup), typeof(AudioSource), typeof(SpawnerScript));
		master.GetComponent<AudioSource>().clip = new AudioClip();
		GameSetup setup = master.GetComponent<GameSetup>();
		setup.PlayerPrefab = player;
		setup.ExplosionPrefab = explosion;
		setup.ExplosionSparksPrefab = explosionSparks;
		setup.PlayerEliminatedVoicePrefab = Make("EliminatedVoice", prefabs, typeof(AudioSource), typeof(ImminentDeath));
		SpawnerScript spawner = master.GetComponent<SpawnerScript>();
		spawner.Sparkles = Make("Sparkles", prefabs, typeof(ParticleSystem), typeof(ImminentDeath));
		spawner.Explosions = explosion;
		spawner.GameSetupScript = setup;
		// Engine.Step calls OnPostRender on behaviours of enabled cameras, which is how DrawLines
		// fills the GL.lines count that Show reports.
		camera.gameObject.AddComponent<DrawLines>().gameSetup = setup;
		camera.gameObject.AddComponent<MotionBlur>();

		GameObject canvas = Make("Canvas", null);
		MakeText("SurfacePercentageText", canvas);
		setup.CountDownText = MakeText("CountDownText", canvas);
		setup.EliminatedText = MakeText("EliminatedText", canvas);
		setup.WinLoseText = MakeText("WinLoseText", canvas);
		setup.ScoreText = MakeText("ScoreText", canvas);
		GameObject follow = Make("FollowCanvas", null);
		MakeText("PlayerText", Make("PlayerTextParent", follow));
		MakeText("EliminationText", Make("EliminationTextParent", follow));
		// These start hidden at root level for GameSetup to show.
		setup.PlayerTag = Inactive(Make("PlayerTag", null));
		setup.TooSmall = Inactive(Make("TooSmall", null));

		GameObject replay = setup.ReplayMenu = Inactive(Make("ReplayMenu", null));
		GameObject questionnaire = setup.QuestionnaireMenu = Inactive(Make("QuestionnaireMenu", null));
		GameObject instructions = Inactive(Make("InstructionsScreen", null));
		GameObject form = Make("Questionnaire", questionnaire, typeof(CanvasGroup));
		// The form starts invisible and not interactable while its parent menu is also hidden.
		form.GetComponent<CanvasGroup>().alpha = 0;
		form.GetComponent<CanvasGroup>().interactable = false;
		GameObject[] items = new GameObject[16];
		for (int i = 0; i < items.Length; i++) {
			// The format 00 names them Item01 to Item16, each with toggles named 1 to 5, so toggle
			// Item01/3 addresses the third answer once the questionnaire is shown.
			items[i] = Make("Item" + (i + 1).ToString("00"), form, typeof(Image), typeof(HighLighting));
			for (int answer = 1; answer <= 5; answer++) {
				Make(answer.ToString(), items[i], typeof(Toggle), typeof(ToggleLogic));
			}
		}
		List<ButtonLogic> buttons = new List<ButtonLogic>();
		foreach (string name in new[] { "ReplayButton", "QuitToMenuButton", "InstructionsButton", "QuestionnaireButton" }) {
			buttons.Add(MakeButton(name, replay));
		}
		buttons.Add(MakeButton("SubmitButton", form));
		buttons.Add(MakeButton("GoToQuestionnaireButton", Make("QuestionnaireIntro", questionnaire)));
		buttons.Add(MakeButton("ExitInstructionsButton", instructions));
		foreach (ButtonLogic button in buttons) {
			button.GameMaster = master;
			button.ReplayScreen = replay;
			// InstructionsButton and ExitInstructionsButton match and get the instructions screen;
			// the others get null.
			button.InstructionsScreen = button.name.Contains("Instructions") ? instructions : null;
			// Only QuestionnaireButton and SubmitButton are given the questionnaire screen.
			button.QuestionnaireScreen = button.name == "QuestionnaireButton" || button.name == "SubmitButton" ? questionnaire : null;
			// Every button shares the same items array.
			button.Items = items;
		}
	}
}

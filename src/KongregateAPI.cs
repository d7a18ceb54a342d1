/*
 * Holds the player's session statistics in static fields, connects to the game portal through the
 * hosting page's JavaScript, and reports the statistics to two servers. Start resets the
 * statistics, asks the page for the browser's user agent, and loads the stored record under the
 * name Guest. It then looks up the profile and begins an Update post every three seconds. When the
 * page calls OnKongregateAPILoaded, the real username replaces Guest, the record and profile load
 * again, and the repeating post restarts. Each post action runs one coroutine per server, each
 * building its form from the static fields and making at most five requests.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SimpleJSON;

public class KongregateAPI : MonoBehaviour
{
	/// <summary>
	/// The statistics are static, so any script can read or set them without a reference. Start
	/// resets them, LoadSavedData restores the stored ones, and CreateForm sends them.
	/// </summary>
	public static float StartPlayTime;
	public static float EndPlayTime;
	public static int NumberOfLosses;
	public static int NumberOfWins;
	public static float QuestionnaireStartTime;
	public static float QuestionnaireEndTime;
	public static float QuestionnaireTime;
	public static bool AlreadyFilled;
	public static string Name;
	public static string IP;
	public static string LastRound;
	public static string Version;
	/// <summary>
	/// Level, Points, NumberOfFriends and Age stay -1 until a successful profile lookup supplies
	/// them.
	/// </summary>
	public static int Level;
	public static int Points;
	public static int NumberOfFriends;
	public static bool Private;
	public static string Gender;
	public static int Age;
	public static string OperatingSystem;
	public static string Browser;
	public static string Others;
	public static int InstructionsCount;
	public static float InstructionsTime;
	public static float StartInstructionsTime;
	public static float EndInstructionsTime;
	public static string Portal;
	/// <summary>
	/// Set by LoadSavedData. Start skips its guest load when this is already true.
	/// </summary>
	public bool loaded;
	/// <summary>
	/// Set only when a profile lookup reports success.
	/// </summary>
	public static bool GetInfo;

	public GameObject LogPanel;
	public Text IDText;
	public Text NameText;
	public Text IPText;
	public Text NumberOfDeathsText;
	public Text NumberOfWinsText;
	public Text TotalPlayTimeText;
	public Text QuestionnaireText;
	public Text VersionText;
	public Text BrowserText;

	public static float PlayTime = 0;

	public static bool Connected { get; private set; }
	public static int UserId { get; private set; }
	public static string Username { get; private set; }
	public static string GameAuthToken { get; private set; }
	/// <summary>
	/// The first instance to start. Only that instance connects from Start.
	/// </summary>
	public static KongregateAPI Instance { get; private set; }

	/// <summary>
	/// JavaScript that returns navigator.userAgent to GetBrowser on the object named
	/// KongregateAPIObject(Clone), the same name KongregateLoader looks for.
	/// </summary>
	private const string BrowserQuery = "kongregateUnitySupport.getUnityObject().SendMessage(\"KongregateAPIObject(Clone)\", \"GetBrowser\", navigator.userAgent );";

	private void Awake()
	{
		// Outside a web player, the window is fixed at 1024 by 576 and is not full screen.
		if (!Application.isWebPlayer)
		{
			Screen.SetResolution(1024, 576, false);
		}
	}

	private void Start()
	{
		// Only the first instance connects, but any later instance still clears Connected and
		// resets the statistics below.
		Connected = false;
		if (Instance == null)
		{
			Instance = this;
			Connect();
		}

		// Defaults are -1 for unknown counts, "none" for unknown text and zero for times.
		// CreateForm sends these as they stand until they are replaced.
		PlayTime = 0f;
		StartPlayTime = 0f;
		EndPlayTime = 0f;
		NumberOfLosses = 0;
		NumberOfWins = 0;
		QuestionnaireStartTime = 0f;
		QuestionnaireEndTime = 0f;
		QuestionnaireTime = 0f;
		AlreadyFilled = false;
		IP = "none";
		LastRound = "none";
		Version = "none";
		Level = -1;
		Points = -1;
		NumberOfFriends = -1;
		Private = false;
		Gender = "none";
		Age = -1;
		OperatingSystem = "none";
		Browser = "none";
		Others = "none";
		InstructionsCount = -1;
		InstructionsTime = 0f;
		StartInstructionsTime = 0f;
		EndInstructionsTime = 0f;

		// The reply arrives later, through GetBrowser.
		Application.ExternalEval(BrowserQuery);

		// Guest is the key for stored data and the name used for the profile lookup until the
		// portal supplies a real one.
		Username = "Guest";
		StartCoroutine("GetUserInfo");
		// A web player reports as itch.io and anything else as Desktop, until
		// OnKongregateAPILoaded sets the portal name.
		Portal = Application.isWebPlayer ? "itch.io" : "Desktop";
		// Guest data is loaded now; if the portal later connects, OnKongregateAPILoaded loads
		// again under the real username.
		if (!loaded)
		{
			LoadSavedData();
		}
		// The first Update post goes out after three seconds, then one every three seconds.
		InvokeRepeating("PostUpdate", 3f, 3f);
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.I) && Input.GetKey(KeyCode.LeftShift))
		{
			IDText.text = "ID: " + UserId;
			NameText.text = "Name: " + Username;
			IPText.text = "IP: " + IP;
			NumberOfDeathsText.text = "Losses: " + NumberOfLosses;
			NumberOfWinsText.text = "Wins: " + NumberOfWins;
			TotalPlayTimeText.text = "PlayTime: " + PlayTime;
			QuestionnaireText.text = "Questionnaire: " + AlreadyFilled;
			VersionText.text = "Version: " + Version;
			BrowserText.text = "Browser: " + Browser;
			LogPanel.SetActive(!LogPanel.activeSelf);
		}
		if (Input.GetKeyDown(KeyCode.Q) && Input.GetKey(KeyCode.LeftShift))
		{
			// Shift+Q erases every stored username record in PlayerPrefs. The statistics in memory
			// keep their values.
			PlayerPrefs.DeleteAll();
		}
	}

	public void Connect()
	{
		Connect(this);
	}

	/// <summary>
	/// Sends page JavaScript that initialises the portal API when its support object exists, naming
	/// this object and OnKongregateAPILoaded as the callback. Connected is set only when that
	/// callback arrives, not here.
	/// </summary>
	public static void Connect(KongregateAPI APIInstance)
	{
		if (APIInstance == null)
		{
			Debug.LogWarning("Attempting to connect with a null KongregateAPI instance.");
			return;
		}
		if (Instance == null)
		{
			Instance = APIInstance;
		}
		if (!Connected)
		{
			Application.ExternalEval("if(typeof(kongregateUnitySupport) != 'undefined') {kongregateUnitySupport.initAPI('" + Instance.gameObject.name + "', 'OnKongregateAPILoaded');}");
		}
		else
		{
			Debug.LogWarning("You are attempting to connect to Kongregate's API multiple times. You only need to connect once.");
		}
	}

	public static void Submit(string statisticName, int value)
	{
		if (Connected)
		{
			Application.ExternalCall("kongregate.stats.submit", statisticName, value);
		}
		else
		{
			Debug.LogWarning("You are attempting to submit a statistic without being connected to Kongregate's API. Connect first, then submit.");
		}
	}

	/// <summary>
	/// userInfoString is split on '|' as id, name and token, and the id must parse as an integer.
	/// The Connected guard makes this run once per connection.
	/// </summary>
	public void OnKongregateAPILoaded(string userInfoString)
	{
		if (!Connected)
		{
			Connected = true;
			string[] parts = userInfoString.Split('|');
			UserId = System.Convert.ToInt32(parts[0]);
			Username = parts[1];
			GameAuthToken = parts[2];
			Portal = "Kongregate";
			// Profile and stored record are fetched again under the real name. The guest record
			// stays in PlayerPrefs.
			StartCoroutine("GetUserInfo");
			LoadSavedData();
			// One repeating PostUpdate at a time: the one Start began is replaced.
			CancelInvoke();
			InvokeRepeating("PostUpdate", 3f, 3f);
		}
	}

	private void PostUpdate()
	{
		StartPost("Update");
	}

	/// <summary>
	/// A record is a set of PlayerPrefs keys prefixed by the username, plus the username stored
	/// under its own key as a marker. A missing marker creates a fresh record with zero counts and
	/// a version number from 1 to 4 (the integer Random.Range excludes 5), or 1 when the
	/// questionnaire is already filled.
	/// </summary>
	private void LoadSavedData()
	{
		if (PlayerPrefs.GetString(Username) == string.Empty)
		{
			PlayerPrefs.SetString(Username, Username);
			PlayerPrefs.SetInt(Username + " Losses", 0);
			PlayerPrefs.SetInt(Username + " Wins", 0);
			PlayerPrefs.SetString(Username + " LastRound", LastRound);
			PlayerPrefs.SetFloat(Username + " PlayTime", 0f);
			PlayerPrefs.SetInt(Username + " QuestionnaireFlag", 0);
			PlayerPrefs.SetFloat(Username + " QuestionnaireTime", 0f);
			PlayerPrefs.SetInt(Username + " Version", AlreadyFilled ? 1 : Random.Range(1, 5));
			PlayerPrefs.SetInt(Username + " InstructionsCount", 0);
			PlayerPrefs.SetFloat(Username + " InstructionsTime", 0f);
		}

		// When the marker matches, the stored values replace the statistics in memory.
		if (PlayerPrefs.GetString(Username) == Username)
		{
			NumberOfLosses = PlayerPrefs.GetInt(Username + " Losses");
			NumberOfWins = PlayerPrefs.GetInt(Username + " Wins");
			LastRound = PlayerPrefs.GetString(Username + " LastRound");
			PlayTime = PlayerPrefs.GetFloat(Username + " PlayTime");
			AlreadyFilled = PlayerPrefs.GetInt(Username + " QuestionnaireFlag") != 0;
			QuestionnaireTime = PlayerPrefs.GetFloat(Username + " QuestionnaireTime");
			InstructionsCount = PlayerPrefs.GetInt(Username + " InstructionsCount");
			InstructionsTime = PlayerPrefs.GetFloat(Username + " InstructionsTime");

			// A filled questionnaire always gives Voronoi. Otherwise the stored number picks the
			// version, so 3 gives Voronoi_simple and any number outside 1 to 4 gives ???.
			if (AlreadyFilled)
			{
				Version = "Voronoi";
			}
			else
			{
				switch (PlayerPrefs.GetInt(Username + " Version"))
				{
					case 1:
						Version = "Voronoi";
						break;
					case 2:
						Version = "Voronoi_bizarre";
						break;
					case 3:
						Version = "Voronoi_simple";
						break;
					case 4:
						Version = "Voronoi_speed";
						break;
					default:
						Version = "???";
						break;
				}
			}
		}
		// Set even when the marker did not match and nothing was read.
		loaded = true;
	}

	/// <summary>
	/// Each action starts its coroutine once per server, and the two requests run side by side. An
	/// unlisted action does nothing. QuestionnaireEnd posts with the action name Submit.
	/// </summary>
	public void StartPost(string action)
	{
		string firstServer = "http://battle-stats.example/";
		string secondServer = "http://research-host.example/experiment/";

		switch (action)
		{
			case "QuestionnaireEnd":
				StartCoroutine("Submit", firstServer);
				StartCoroutine("Submit", secondServer);
				break;
			case "Access":
				StartCoroutine("Access", firstServer);
				StartCoroutine("Access", secondServer);
				break;
			case "Quit":
				StartCoroutine("QuitCoroutine", firstServer);
				StartCoroutine("QuitCoroutine", secondServer);
				break;
			case "Update":
				StartCoroutine("UpdateCoroutine", firstServer);
				StartCoroutine("UpdateCoroutine", secondServer);
				break;
		}
	}

	// Collects the player's statistics into a form for the given action
	private WWWForm CreateForm(string action)
	{
		WWWForm form = new WWWForm();
		form.AddField("Action", action);
		form.AddField("Name", Username);
		form.AddField("Portal", Portal);
		// Times are sent as whole hundredths, so a PlayTime of 12.345 becomes (int)1234.5, which
		// is 1234.
		form.AddField("PlayTime", (int)(PlayTime * 100f));
		form.AddField("Losses", NumberOfLosses);
		form.AddField("Wins", NumberOfWins);
		form.AddField("QuestionnaireTime", (int)(QuestionnaireTime * 100f));
		form.AddField("LastRound", LastRound);
		form.AddField("Version", Version);
		form.AddField("Level", Level);
		form.AddField("Points", Points);
		form.AddField("PrivateFlag", Private ? 1 : 0);
		form.AddField("Gender", Gender);
		form.AddField("Age", Age);
		form.AddField("NumberOfFriends", NumberOfFriends);
		form.AddField("OperatingSystem", OperatingSystem);
		// Browser is cut to 500 characters and Others (the raw profile JSON) to 1490.
		form.AddField("Browser", Browser.Length > 500 ? Browser.Substring(0, 500) : Browser);
		form.AddField("InstructionsCount", InstructionsCount);
		form.AddField("InstructionsTime", (int)(InstructionsTime * 100f));
		form.AddField("Others", Others.Length > 1490 ? Others.Substring(0, 1490) : Others);
		// Adds one field per ToggleLogic.results entry, numbered Item_1, Item_2 and so on.
		for (int i = 0; i < ToggleLogic.results.Length; i++)
		{
			form.AddField("Item_" + (i + 1), ToggleLogic.results[i]);
		}
		return form;
	}

	private IEnumerator Submit(string server)
	{
		// Stops the repeating Update posts while this post runs.
		CancelInvoke();
		WWWForm form = CreateForm("Submit");

		// Retries only while the reply body is exactly "error", up to five requests. A transport
		// error with any other body ends the loop.
		int attempts = 0;
		WWW link;
		do
		{
			link = new WWW(server, form);
			attempts++;
			yield return link;
			Debug.Log(link.text);
			Debug.Log(link.error);
		} while (link.text == "error" && attempts < 5);

		// After the post, Version becomes Voronoi and the three-second Update posts resume.
		Version = "Voronoi";
		// The other server's Submit may have restarted it already.
		CancelInvoke();
		InvokeRepeating("PostUpdate", 3f, 3f);
	}

	private IEnumerator Access(string server)
	{
		WWWForm form = CreateForm("Access");

		int attempts = 0;
		WWW link;
		do
		{
			link = new WWW(server, form);
			attempts++;
			yield return link;
			Debug.Log(link.text);
			Debug.Log(link.error);
		} while (link.text == "error" && attempts < 5);
	}

	private IEnumerator QuitCoroutine(string server)
	{
		WWWForm form = CreateForm("Quit");

		int attempts = 0;
		WWW link;
		do
		{
			link = new WWW(server, form);
			attempts++;
			yield return link;
			Debug.Log(link.text);
			Debug.Log(link.error);
		} while (link.text == "error" && attempts < 5);
	}

	private IEnumerator GetUserInfo()
	{
		// Retries on a transport error up to five requests, then parses the body of the last one.
		int attempts = 0;
		WWW link;
		do
		{
			link = new WWW("http://api.kongregate.com/api/user_info.json?username=" + Username);
			attempts++;
			yield return link;
		} while (link.error != null && attempts < 5);

		JSONNode node = JSONNode.Parse(link.text);
		// Fields missing from a successful reply keep their defaults, and a gender given as the
		// text "null" is ignored. The whole reply is kept in Others.
		if (node["success"].AsBool)
		{
			GetInfo = true;
			if (node["user_vars"]["level"] != null)
			{
				Level = node["user_vars"]["level"].AsInt;
			}
			if (node["user_vars"]["points"] != null)
			{
				Points = node["user_vars"]["points"].AsInt;
			}
			if (node["friends"] != null)
			{
				NumberOfFriends = node["friends"].Count;
			}
			if (node["private"] != null)
			{
				Private = node["private"].AsBool;
			}
			if (node["user_vars"]["gender"] != null && node["user_vars"]["gender"] != "null")
			{
				Gender = node["user_vars"]["gender"].Value;
			}
			if (node["user_vars"]["age"] != null)
			{
				Age = node["user_vars"]["age"].AsInt;
			}
			Others = link.text;
		}
		// Sends an Access post after each lookup, successful or not, so connecting to the portal
		// produces a second Access post.
		OperatingSystem = Application.platform.ToString();
		StartPost("Access");
	}

	/// <summary>
	/// Called from the page's JavaScript. A null or empty reply leaves the previous value in place.
	/// </summary>
	private void GetBrowser(string browser)
	{
		if (browser != null && browser != string.Empty)
		{
			Browser = browser;
		}
	}

	private IEnumerator UpdateCoroutine(string server)
	{
		// Asks for the user agent again, but the form is built at once from whatever Browser
		// already holds.
		Application.ExternalEval(BrowserQuery);
		WWWForm form = CreateForm("Update");

		int attempts = 0;
		WWW link;
		do
		{
			link = new WWW(server, form);
			attempts++;
			yield return link;
		} while (link.text == "error" && attempts < 5);
	}
}

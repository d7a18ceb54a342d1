/*
 * Runs one round of a Voronoi area game: Start builds the play area, its walls and eight or ten
 * ball players, with player 0 human and the rest bots. Update rebuilds a Voronoi diagram from the
 * alive balls every frame and turns each cell into its owner's mesh. The Eliminator coroutine
 * repeatedly waits, then tracks the player whose cell is smallest and removes it. Players,
 * number_of_players_alive and current_time are shared state, and list position i in Players is the
 * site index handed to the Voronoi, so a removal shifts indices until the next Update rebuilds
 * them from the shrunk list. When one player remains or the human is removed, Eliminator records
 * the result in PlayerPrefs and opens the questionnaire or the replay menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Delaunay;
using Delaunay.Geo;

[System.Serializable]
public class GameSetup : MonoBehaviour
{

	public GameObject BallPrefab;
	public GameObject PlayerPrefab;
	public GameObject ExplosionPrefab;
	public GameObject ExplosionSparksPrefab;
	/// <summary>
	/// Spawned only in the "Voronoi_simple" scene when a player is eliminated.
	/// </summary>
	public GameObject PlayerEliminatedVoicePrefab;

	public Text EliminatedText;
	public Text CountDownText;
	public Text WinLoseText;
	public Text ScoreText;


	/// <summary>
	/// Active while the smallest cell belongs to a bot and hidden while it belongs to player 0.
	/// </summary>
	public GameObject PlayerTag;
	/// <summary>
	/// Marker kept just above the ball of the smallest cell during the flashing window.
	/// </summary>
	public GameObject TooSmall;


	public GameObject ReplayMenu;
	public GameObject QuestionnaireMenu;

	// Is referenced by a speedup script
	public float current_time;

	// This is needed for the event when the player got eliminated
	public static int number_of_players_alive;

	/// <summary>
	/// Start resets this to 10 or 8, and it must not exceed the ten entries of DefaultColors.
	/// </summary>
	public static int number_of_players = 8;


	/// <summary>
	/// Guards CountFade so only one copy runs at a time.
	/// </summary>
	private bool running;
	/// <summary>
	/// True while rounds are running; Update adds play time only while it is set.
	/// </summary>
	private bool playing;

	// List with all the other players
	public List<GameObject> Players;

	private List<LineSegment> edges;
	private List<Vector2> sites;
	private List<Vector2> points;

	private Voronoi voronoi;

	// These are the boundaries of the current scene
	public Rect bounds;


	// Kinda works like a constructor
	void Start ()
	{  


		QualitySettings.vSyncCount = 0;

		// Special Event for the speed scene
		if (Application.loadedLevelName == "Voronoi_speed")
		{
			// Increase speed
			Time.timeScale = 1.15f;

			Debug.Log ("Hello"); 
			// With the default 10 this gives 7 + 5.75 = 12.75 seconds between eliminations, and
			// flashing_time becomes 3 × 1.15 = 3.45.
			interval_time = 1.4f * interval_time /2 + 1.15f * interval_time / 2;
			Debug.Log ("IntervalTime" + interval_time);
			flashing_time *= Time.timeScale;
		}

		if (Application.loadedLevelName != "Voronoi_speed" && Application.loadedLevelName != "Voronoi_simple")
		{
			// "Voronoi_simple" keeps the field default of 10 seconds.
			interval_time = 8.3f;
		}

		running = false;


		// Music continues from the position ButtonLogic.time holds.
		GetComponent<AudioSource>().time = ButtonLogic.time;
		GetComponent<AudioSource>().Play ();

		// Create the Players
		Players = new List<GameObject> ();

		// Store the cams position
		camPos = Camera.main.transform.position;

		// Easteregg nr1
		if (Application.loadedLevelName == "Voronoi_zecret")
		{
			number_of_players = 10;
		}
		else
		{
			number_of_players = 8;
		}

		// Eliminator, started further down, reads this before its first yield, while Players is
		// filled only afterwards; it touches Players only once its first wait has elapsed.
		number_of_players_alive = number_of_players;



		// These are the dimensions, so basically they determine the size of the game
		Vector2[] hull = new Vector2[5];
		// Corners are inset 35 pixels from the screen edges, and hull[4] repeats hull[0] to close
		// the outline.
		hull[0] = Camera.main.ScreenToWorldPoint(new Vector3(35f,35f,0));
		hull[1] = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - 35f,35f,0));
		hull[2] = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - 35f,Screen.height - 35f,0));
		hull[3] = Camera.main.ScreenToWorldPoint(new Vector3(35f,Screen.height - 35f,0));
		hull[4] = Camera.main.ScreenToWorldPoint(new Vector3(35f,35f,0));

		// Used to clip the Voronoi diagram and to normalise cell areas in CalculateScore.
		bounds = new Rect(hull[0].x, hull[0].y, hull[1].x - hull[0].x, hull[2].y - hull[1].y);


		// Create walls
		GameObject top =  new GameObject("TopWall");
		GameObject bottom = new GameObject("BottomWall");
		GameObject right = new GameObject("RightWall");
		GameObject left = new GameObject("LeftWall");


		top.transform.parent = this.gameObject.transform;
		bottom.transform.parent = this.gameObject.transform;
		right.transform.parent = this.gameObject.transform;
		left.transform.parent = this.gameObject.transform;

		top.transform.position -= new Vector3(0, 0, 1);
		bottom.transform.position -= new Vector3(0, 0, 1);
		right.transform.position -= new Vector3(0, 0, 1);
		left.transform.position -= new Vector3(0, 0, 1);



		top.transform.tag = "Wall";
		bottom.transform.tag = "Wall";
		right.transform.tag = "Wall";
		left.transform.tag = "Wall";


		// Each wall is 0.5 thick and its centre is pushed 0.25 outward, so its inner face lies on
		// the hull edge.
		top.AddComponent<BoxCollider> ().center = hull[3] + (hull[2] - hull[3])/2 + new Vector2(0, 0.25f);
		top.GetComponent<BoxCollider> ().size = new Vector3((hull[2] - hull[3]).magnitude, 0.5f, 2);

		right.AddComponent<BoxCollider> ().center = hull[2] + (hull[1] - hull[2])/2 + new Vector2(0.25f, 0);
		right.GetComponent<BoxCollider> ().size = new Vector3( 0.5f, (hull[1] - hull[2]).magnitude , 2);

		bottom.AddComponent<BoxCollider> ().center = hull[1] + (hull[0] - hull[1])/2 + new Vector2(0, -0.25f);
		bottom.GetComponent<BoxCollider> ().size = new Vector3((hull[0] - hull[1]).magnitude, 0.5f , 2);

		left.AddComponent<BoxCollider> ().center = hull[0] + (hull[3] - hull[0])/2 + new Vector2(-0.25f, 0);
		left.GetComponent<BoxCollider> ().size = new Vector3( 0.5f, (hull[3]-hull[0]).magnitude, 2);


		// All four walls share layer 10.
		top.layer = 10;
		bottom.layer = 10;
		right.layer = 10;
		left.layer = 10;

		// IEnumerator that runs the game
		StartCoroutine(Eliminator());




		RenderSettings.ambientIntensity = 10f;

		// Initialise attributes that hold the site sorted colors and indices resp.
		points = new List<Vector2>();
		// Parallel to points: each site's colour and its position in Players.
		colors = new List<Color>();
		indices = new List<int>();

		// Ten entries, one per possible player; halved here and doubled again for the ball
		// sprites.
		DefaultColors = new List<Color>
		{
			Color.cyan * 0.5f,
			Color.red * 0.5f,
			Color.yellow * 0.5f,
			Color.magenta * 0.5f,
			Color.green * 0.5f,
			Color.blue * 0.5f,
			new Color(0.8f,0.5f,0.1f) * 0.5f,
			new Color(0.67f,0.67f,0.94f) * 0.5f,
			new Color(0.82f,0.82f,0.82f) * 0.5f,
			new Color(1,0.77f,0.795f) * 0.5f
		};


		// Initial creation of all players
		for (int i =0; i < number_of_players; i++)
		{
			Players.Add(Instantiate(PlayerPrefab) as GameObject);

			Players[i].name = "Player " + i;
			Players[i].transform.parent = this.gameObject.transform;
			// Offset is sign(i − n/2) × i × 0.75, and Mathf.Sign(0) is 1: with 8 players, i = 1
			// goes to −0.75, i = 4 to +3, i = 7 to +5.25, and player 0 stays put.
			Players[i].GetComponent<Properties>().Ball.transform.position += new Vector3 (Mathf.Sign(i-number_of_players/2) * i * 0.75f, 0, 0);
			// Own means a bot, so we set its behaviour
			Players[i].GetComponent<Properties>().Ball.GetComponent<BallControl>().enabled = false;
			// Every ball starts as a bot; player 0 is switched back to manual control after the
			// loop.
			Players[i].GetComponent<Properties>().Ball.GetComponent<BallControlSimple>().enabled = true;

			// Initialise each mesh
			Players[i].GetComponent<Properties>().MeshObject.GetComponent<MeshFilter>().mesh = new Mesh();
			// CalculateScore reads this mesh, while UpdateMeshes writes through the MeshFilter.
			Players[i].GetComponent<Properties>().Mesh = Players[i].GetComponent<Properties>().MeshObject.GetComponent<MeshFilter>().mesh;
			
			// Default indexing
			Players[i].GetComponent<Properties>().Index = i;


			// This near-black colour reaches the cell material through the Voronoi site colours in
			// UpdateMeshes.
			Players[i].GetComponent<Properties>().Color = new Color(0.03f,0.03f,0.03f); 
			// this is the default color
			Players[i].GetComponent<Properties>().DefaultColor = new Color(0.03f,0.03f,0.03f); 

			// color coding
			Players[i].GetComponent<Properties>().Ball.GetComponent<SpriteRenderer>().color = DefaultColors[i] * 2 ;
			// Doubling undoes the halving in DefaultColors, so balls show the full-strength
			// colour.
			Players[i].GetComponent<Properties>().Ball.GetComponent<SpriteRenderer>().material.color = DefaultColors[i] * 2 ;
		}


		// Let the first player be the player, the others are bots
		Players[0].GetComponent<Properties>().Ball.GetComponent<BallControl>().enabled = true;
		// Index 0 is the human, and the win and loss checks rely on its name staying "Player 0".
		Players[0].GetComponent<Properties>().Ball.GetComponent<BallControlSimple>().enabled = false;
		Players[0].tag = "Player";

		// Score viewer
		Players[0].GetComponent<Properties>().Ball.AddComponent<PlayerTextScript>().playerText = GameObject.Find("PlayerText").GetComponent<Text>();
		// UI texts are looked up by object name, so both objects must exist in the scene.
		Players[0].GetComponent<Properties>().Ball.GetComponent<PlayerTextScript>().eliminationText = GameObject.Find("EliminationText").GetComponent<Text>();



		// Start of the play-time interval that Update accumulates.
		KongregateAPI.StartPlayTime = Time.realtimeSinceStartup;

	}


	// Appends SiteCoord and its color at coordIndex
	List<Color> colors;
	List<int> indices;
	

	/// <summary>
	/// Its z is reused by CameraShake while x and y are replaced.
	/// </summary>
	Vector3 camPos;
	
	/// <summary>
	/// Seconds per round including the flashing window; Start overrides it per scene.
	/// </summary>
	float interval_time = 10f;
	/// <summary>
	/// Length of the final window in which the smallest cell is tracked and the countdown flashes.
	/// </summary>
	public float flashing_time = 3f;
	


	/// <summary>
	/// Indexed by player number, so it needs at least number_of_players entries.
	/// </summary>
	public List<UnityEngine.Color> DefaultColors;


	/// <summary>
	/// Replaced every Update and null before the first one; Sites and Voronoi behave the same way.
	/// </summary>
	public List<Delaunay.Geo.LineSegment> Edges
	{
		get { return edges; }
	}
	
	public List<Vector2> Sites
	{
		get { return sites; }
	}

	public Delaunay.Voronoi Voronoi 
	{
		get { return voronoi; }
	}




	// Update is called once per frame
	void Update ()
	{



		// Emptying meshes first lets new vertex arrays be assigned without clashing with last
		// frame's triangles.
		ClearMesh();
		points.Clear();
		colors.Clear();
		indices.Clear();

		// Create the point sets for the voronoi diagram with the current player ball's position
		for (int i = 0; i < number_of_players_alive; i++)
		{
			// Only the first number_of_players_alive entries are used, which matches the list
			// because eliminated players are removed from it.
			Properties properties = Players[i].GetComponent<Properties>();
			points.Add(properties.Ball.transform.position);
			colors.Add(properties.Color);
			indices.Add(i);
		}

		voronoi = new Voronoi (points, colors, indices, bounds);
		edges = voronoi.VoronoiDiagram();
		sites = voronoi.SiteCoords();

		UpdateMeshes (Players, voronoi);


		// Update the time
		KongregateAPI.EndPlayTime = Time.realtimeSinceStartup;
		// Only increase if you are playing
		if (playing == true)
		{
			// Adds real time since the last frame, so slow motion from Blur does not shrink the
			// count.
			KongregateAPI.PlayTime += KongregateAPI.EndPlayTime - KongregateAPI.StartPlayTime;
			KongregateAPI.StartPlayTime = KongregateAPI.EndPlayTime;
			
			PlayerPrefs.SetFloat (KongregateAPI.Username + " PlayTime", KongregateAPI.PlayTime);
		}
	}


	void UpdateCountDown()
	{
		// Shows the countdown
		if (number_of_players_alive > 1)
		{
			// Seconds and the fraction scaled by 99: current_time 2.25 gives "02" and 24.75 →
			// "25", shown as "02:25".
			CountDownText.text =  string.Empty + Mathf.FloorToInt(current_time).ToString("00") + ":" + ((current_time - (int)current_time)*99f).ToString("00") ;
			// Longer text means 100 or more seconds or a negative value, and it is logged.
			if (CountDownText.text.Length > 5)
			{
				Debug.LogError (string.Empty + current_time + string.Empty + ((int) current_time));
			}

			CountDownText.text = "The smallest area will be eliminated in: " + CountDownText.text;
			current_time -= Time.deltaTime;
			// Keeps the countdown from going below zero.
			current_time = Mathf.Clamp(current_time, 0 , current_time);
			
			if (current_time > flashing_time)
			{
				CountDownText.color = Color.white;
			}
			else if (running == false)
			{
				// Starts the flashing once inside the final window; running stops it from starting
				// again each frame.
				StartCoroutine("CountFade");
			}
		}
		else
		{
			CountDownText.enabled = false;
		}
	}


	/// <summary>
	/// Ping-pongs the countdown between white at scale 1 and red at scale 1.1, one leg every third
	/// of a second, until current_time rises above flashing_time.
	/// </summary>
	IEnumerator CountFade()
	{
		running = true;
		Color from = Color.white;
		Color to = Color.red;
		Vector3 scale_from = Vector3.one;
		Vector3 scale_to = Vector3.one * 1.1f;

		Transform transf = CountDownText.gameObject.transform;

		
		float time = 0;
		
		while (current_time <= flashing_time)
		{

			time += Time.deltaTime;
			
			// red flashing count down
			CountDownText.color = Color.Lerp(from, to, time * 3);
			// time × 3 reaches 1 at 0.333 s, where the endpoints are swapped and time restarts.
			transf.localScale = Vector3.Lerp(scale_from, scale_to, time * 3);

			if (time >= 0.333f)
			{
				Color tmp = from;
				from = to;
				to = tmp;

				Vector3 scale_tmp = scale_from;
				scale_from = scale_to;
				scale_to = scale_tmp;

				
				time = 0;
			}
			yield return new WaitForEndOfFrame ();
		}


		// Restores the text's look before releasing the running guard.
		transf.localScale = Vector3.one;
		CountDownText.color = Color.white;
		running = false;
		yield return null;
	}






	/// <summary>
	/// Returns the cell's area as a percentage of bounds: each fan triangle's cross product is
	/// twice its area, so doubleArea/area × 50 equals area/area × 100; an empty mesh scores 0.
	/// </summary>
	public float CalculateScore(Mesh mesh)
	{
		float doubleArea = 0;
		if (mesh.vertexCount > 0)
		{
			Vector3[] verts = mesh.vertices;
			int length = verts.Length;
			Vector3 middle = verts[length-1];
			for (int i =0; i < mesh.vertexCount-1; i++)
			{
				// The last vertex is the site centre, and the next index wraps to 0 after the last
				// region vertex, closing the fan.
				doubleArea += Vector3.Cross(middle - verts[i], middle - mesh.vertices[((i+1 == length-1)? 0 : i+1)]).magnitude;
			}
		}
		// A cell covering a quarter of bounds gives doubleArea = 0.5 × area, so the score is 25.
		return doubleArea/(bounds.width*bounds.height) * 50;
	}




	/// <summary>
	/// One loop pass per elimination until one player is left or the human is gone; the result is
	/// then recorded and a menu opened.
	/// </summary>
	IEnumerator Eliminator ()
	{
		while (number_of_players_alive > 1)
		{
			playing = true;
			Properties property = null;
			current_time = flashing_time;
			// Waits the round minus the flashing window, for example 8.3 − 3 = 5.3 seconds, in
			// scaled time.
			yield return new WaitForSeconds(interval_time - flashing_time);
			int current_last = -1;
			int last_last = -1;
			// Each frame of the flashing window re-picks the smallest cell, so players can still
			// escape before it ends.
			while (current_time >= 0)
			{
				TooSmall.SetActive(true);
				float min = Mathf.Infinity;

				// The strict comparison gives ties to the lowest index.
				for (int i =0; i < number_of_players_alive; i++)
				{
					float score = CalculateScore (Players[i].GetComponent<Properties>().Mesh);
				
					if (min > score )
					{
						min = score;
						current_last = i;
					}
				}


				if (current_last == 0)
				{
					PlayerTag.SetActive(false);
				}
				else
				{
					PlayerTag.SetActive(true);
				}

				// Clears InDanger on the previous smallest player when it changes, so only one
				// player is flagged.
				if (current_last != last_last && last_last != -1)
				{
					Players[last_last].GetComponent<Properties>().InDanger = false;
				}
				last_last = current_last;
				property = Players[current_last].GetComponent<Properties>();
				property.InDanger = true;


				TooSmall.transform.position = property.Ball.transform.position + Vector3.up * 0.05f;
				
				yield return null;
				
				current_time -= Time.deltaTime;
			}

			TooSmall.SetActive(false);
			// Plays the second AudioSource on the eliminated player.
			AudioSource.PlayClipAtPoint(Players[current_last].GetComponents<AudioSource>()[1].clip, Players[current_last].transform.position);
			
			GameObject explo_up;
			GameObject explo_spark_up;
			if (Application.loadedLevelName != "Voronoi_bizarre")
			{
				explo_up = Instantiate(ExplosionPrefab, property.Ball.transform.position, Quaternion.identity) as GameObject;
				explo_spark_up = Instantiate(ExplosionSparksPrefab, property.Ball.transform.position, Quaternion.identity) as GameObject;
			}
			else
			{
				// "Voronoi_bizarre" scatters the explosion within 6 units and gives the sparks a
				// random rotation.
				explo_up = Instantiate(ExplosionPrefab, property.Ball.transform.position + (Vector3) Random.insideUnitCircle * 6, Quaternion.identity) as GameObject;
				explo_spark_up = Instantiate(ExplosionSparksPrefab, property.Ball.transform.position, Quaternion.AngleAxis(Random.Range(0,360), Vector3.forward)) as GameObject;
			}
			explo_spark_up.GetComponent<ParticleSystem>().startColor = property.GetComponent<Properties>().Ball.GetComponent<SpriteRenderer>().color;


			// Outside "Voronoi_simple" explosions self-destruct and the shake and slow-motion
			// effects run; the simple scene only fades and plays a voice.
			if (Application.loadedLevelName != "Voronoi_simple") // Not on simple
			{
				explo_up.GetComponent<ImminentDeath> ().time = 5;
				explo_spark_up.GetComponent<ImminentDeath> ().time = 20;
				StartCoroutine("CameraShake");
				StartCoroutine("Blur");
			}
			else
			{
				StartCoroutine("Simple");
				GameObject playerVoice = Instantiate(PlayerEliminatedVoicePrefab, property.Ball.transform.position, Quaternion.identity) as GameObject;
				playerVoice.GetComponent<ImminentDeath> ().time = 5;

			}
			property.Mesh.Clear();

			number_of_players_alive--;
			GameObject eliminated = Players[current_last];
			// Removal shifts later players down one index; the next Update rebuilds Voronoi
			// indices from the new order.
			Players.Remove(Players[current_last]);
			Destroy(eliminated);



			// A different name at index 0 means the human was removed, which ends the game as a
			// loss.
			if (Players[0].name != "Player 0")
			{
				break;
			}
		}
		

 
		// cam behaviour
		GameObject.Find ("FollowCanvas").SetActive(false);
		playing = false;



		yield return new WaitForSeconds(1f);

		// Win only when the human is the last one left.
		if (number_of_players_alive == 1 && Players[0].GetComponent<Properties>().name == "Player 0")
		{
			Players[0].GetComponent<Properties>().CancelInvoke();
			GameObject.Find("SurfacePercentageText").GetComponent<Text>().text = "SurfacePercentage: 100";
			WinLoseText.text = "You Won";
			KongregateAPI.NumberOfWins++;
			PlayerPrefs.SetInt (KongregateAPI.Username + " Wins", KongregateAPI.NumberOfWins);
			PlayerPrefs.SetString(KongregateAPI.Username + " LastRound", "Win");
			KongregateAPI.LastRound = "Win";
		}
		else
		{
			GameObject.Find("SurfacePercentageText").GetComponent<Text>().text = "SurfacePercentage: 0";
			WinLoseText.text = "You Lost";
			KongregateAPI.NumberOfLosses++;
			KongregateAPI.LastRound = "Lost";
			PlayerPrefs.SetInt (KongregateAPI.Username + " Losses", KongregateAPI.NumberOfLosses);
			PlayerPrefs.SetString(KongregateAPI.Username + " LastRound", "Lost");
		}



		// The questionnaire appears once 95 seconds of play time have accumulated and it has not
		// been filled.
		if (KongregateAPI.AlreadyFilled == false && KongregateAPI.PlayTime >= 95)
		{

			QuestionnaireMenu.SetActive(true);
			GetComponent<AudioSource>().Stop();

			Camera.main.GetComponent<DrawLines>().enabled = false;
			// Deactivates every child, including players and walls, leaving only the
			// questionnaire.
			for (int i =0; i < this.gameObject.transform.childCount; i++)
			{
				this.gameObject.transform.GetChild(i).gameObject.SetActive(false);
			}
		}
		else
		{
			ReplayMenu.SetActive(true);
		}
	}





	// Updates the mesh data
	void UpdateMeshes (List<GameObject> Players, Voronoi voronoi)
	{
		// Site Index is the Players position given in Update, linking each cell back to its
		// player.
		foreach (Site s in voronoi.SiteList.Sites)
		{
			GameObject meshObject = Players[s.Index].GetComponent<Properties>().MeshObject;
			meshObject.GetComponent<MeshRenderer>().material.color = s.Color;

			List<Vector2> region = voronoi.Region(s.Coord);
			Mesh mesh = meshObject.GetComponent<MeshFilter>().mesh;
			
			// Vertices are set first so the triangle indices that follow refer to existing
			// vertices.
			UpdateVertices (Players, s, region, mesh);
			UpdateTriangles (Players, s, region, mesh);
			UpdateUVs (Players, s, region, mesh);
		}

	}

	/// <summary>
	/// Region corners come first and the site centre is appended last, the layout CalculateScore
	/// and UpdateTriangles expect.
	/// </summary>
	void UpdateVertices (List<GameObject> Players, Site site, List<Vector2> region, Mesh mesh)
	{
		Vector3[] vertices = new Vector3[region.Count +1];
		for (int i =0; i < region.Count; i++)
		{
			vertices[i] = region[i];
		}

		vertices[region.Count] = new Vector3(site.Coord.x, site.Coord.y, 0);

		mesh.vertices = vertices;
	}

	/// <summary>
	/// Builds a fan around the centre: a 4-corner region gives (1,0,4), (2,1,4), (3,2,4), (0,3,4);
	/// an empty region gives no triangles.
	/// </summary>
	void UpdateTriangles (List<GameObject> Players, Site site, List<Vector2> region, Mesh mesh)
	{
		int[] triangles = new int[region.Count * 3];
		for (int j= 0; j + 2 < region.Count*3; j+=3)
		{
			triangles[j] = (j/3 + 1 == region.Count ? 0 : j/3 + 1);
			triangles[j+1] = j/3;
			triangles[j+2] = region.Count;
		}
		mesh.triangles = triangles;
	}


	/// <summary>
	/// Corners alternate between (0,0) and (1,0), the last corner gets (0.5,0) and the centre
	/// (0.5,1), so each fan triangle maps from a bottom edge up to the top middle.
	/// </summary>
	void UpdateUVs (List<GameObject> Players, Site site, List<Vector2> region, Mesh mesh)
	{
		Vector2[] uvs = new Vector2[region.Count + 1];
		// Big mess, did not understand why I was getting weird results, did find a way in the end
		for (int i=0; i < region.Count-1; i++)
		{
			uvs[i] = (i % 2 == 0? new Vector2(0,0) : new Vector2(1,0));
		}
		if (region.Count > 0)
		{
			uvs[region.Count-1] = new Vector2(0.5f, 0);
		}
		uvs[region.Count] = new Vector2(0.5f, 1);
		mesh.uv = uvs;
	}




	/// <summary>
	/// Empties the mesh of each remaining player, run at the start of Update.
	/// </summary>
	void ClearMesh () 
	{
		for (int i =0; i < Players.Count; i++)
		{
			Players[i].GetComponent<Properties> ().MeshObject.GetComponent<MeshFilter> ().mesh.Clear ();
		}

		
	}


	/// <summary>
	/// Shakes the camera with Perlin noise for 0.5 s, then eases it back to where it started over
	/// another 0.5 s.
	/// </summary>
	IEnumerator CameraShake()
	{
		float elapsed = 0.0f;
		float duration = 0.5f;
		float speed = 100.0f;
		float magnitude = 0.75f;
		
		float randomStart = Random.Range(-1000.0f, 1000.0f);
		Vector3 startCamPos = Camera.main.transform.position;

		while (elapsed < duration)
		{
			elapsed += Time.deltaTime;         
			
			float percentComplete = elapsed / duration;         
			// Stays 1 until two thirds of the shake, then falls to 0.5; at 80% it is 1 − 0.2 =
			// 0.8.
			float damper = 1.0f - Mathf.Clamp(1.5f*percentComplete - 1.0f, 0.0f, 1.0f);
			

			float alpha = randomStart + speed * percentComplete;
			float x = Mathf.PerlinNoise(alpha, 0.0f) * 2.0f - 1.0f;
			float y = Mathf.PerlinNoise(0.0f, alpha) * 2.0f - 1.0f;
			
			x *= magnitude * damper;
			y *= magnitude * damper;
			
			// Offsets are taken around the origin in x and y, not around the start position.
			Camera.main.transform.position = new Vector3(x, y, camPos.z);
				
			yield return 0;
		}

		float time = 0;
		Vector3 endCamPos = Camera.main.transform.position;
		// time × 2 reaches 1 after 0.5 s, and the final assignment removes any leftover offset.
		while (time < 0.5f)
		{
			Camera.main.transform.position = Vector3.Lerp(endCamPos, startCamPos, time*2f);
			time += Time.deltaTime;
			yield return null;
		}
		Camera.main.transform.position = startCamPos;
	}

	
	// Causes some slow down effect
	IEnumerator Blur()
	{
		// After an elimination, ramps time scale, motion blur, music pitch and volume from their
		// start values to their end values while fading EliminatedText out.
		UnityStandardAssets.ImageEffects.MotionBlur blur = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.MotionBlur>();
		blur.blurAmount = 1.02f;
		
		float time = 0;
		float duration = 2.5f;

		float fromScale = 0.25f;
		float toScale = 1f;

		float volumeTo = 0.75f;
		float volumeFrom = 0.15f;
		
		float pitchFrom = 0.75f;
		float pitchTo = 1f;

		float blurFrom = 1.75f;

		// Special settings for speed map
		if (Application.loadedLevelName == "Voronoi_speed")
		{
			// The speed map starts fast at 2× and settles at its base 1.15, with no blur.
			duration = 5;
			fromScale = 2f;
			toScale = 1.15f;
			volumeFrom = 0.05f;
			volumeTo = 0.6f;
			pitchFrom = 1.25f;
			blurFrom = 0;
		}

		while (time <= duration)
		{
			EliminatedText.color = Color.Lerp(new Color(1f,1f,1f,1f), new Color (1f,1f,1f,0f), time/duration);
			// time grows by scaled deltaTime, so a low time scale makes the ramp take longer in
			// real time.
			Time.timeScale = Mathf.Lerp(fromScale, toScale, time/duration);
			blur.blurAmount = Mathf.Lerp(blurFrom,0,time/duration);
			GetComponent<AudioSource>().pitch = Mathf.Lerp(pitchFrom, pitchTo, time/duration);
			GetComponent<AudioSource>().volume = Mathf.Lerp(volumeFrom, volumeTo, time/duration);

			yield return null;
			time += Time.deltaTime;
		}

		// Snaps to the end values, since the last step may stop short of them.
		if (time > duration)
		{
			GetComponent<AudioSource>().pitch = pitchTo;
			Time.timeScale = toScale;
			GetComponent<AudioSource>().volume = volumeTo;
			blur.blurAmount = 0f;
		}
	}

	// No causing slow down, but a simple transition blending
	IEnumerator Simple()
	{
		// Fades EliminatedText out and the music volume up over 2.5 s without touching time scale.
		float time = 0;
		float duration = 2.5f;
		
		float volumeTo = 0.75f;
		float volumeFrom = 0.15f;

		while (time <= duration)
		{
			EliminatedText.color = Color.Lerp(new Color(1f,1f,1f,1f), new Color (1f,1f,1f,0f), time/duration);
			GetComponent<AudioSource>().volume = Mathf.Lerp(volumeFrom, volumeTo, time/duration);
			
			yield return null;
			time += Time.deltaTime;
		}
		
		if (time > duration)
		{
			GetComponent<AudioSource>().volume = volumeTo;
		}

	}











}

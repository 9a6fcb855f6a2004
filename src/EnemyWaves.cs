/*
 * Runs the round loop of a map: saved round, per-wave enemy count and enemy health and speed are
 * loaded at start, and the NextRound button begins each round. BeginNextWave scales the pooled
 * enemies for the round through ResetEnemy, then EnemyPool activates them one at a time at the
 * map's spawn point until the wave's count is reached, clearing WaveStart. Update then waits until
 * no active object is tagged "enemy". It pays out, saves the next round, one more enemy per wave
 * and the round's health and speed, and shows the end-of-round panel. Every third round begun in a
 * session also sends flying enemies, one more each time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class EnemyWaves : MonoBehaviour {
	public GoogleAnalyticsV4 googleAnalytics;

	public GameObject GlobalScript;
	public Money MoneyScript;

	public GameObject Sounds;

	public GameObject[] Enemies;
	public GameObject[] SpecialEnemies;
	public GameObject WaveUI;
	public Text WaveText;
	public Text WaveTextButton;
	public Text RoundMoneyEarnedText;
	public Text RoundEnemyKilledText;
	public Text Advice;

	/// <summary>
	/// Round about to be played or in play; it follows the saved round, which Update raises as soon
	/// as a round is cleared.
	/// </summary>
	public int WaveLevel = 1;
	/// <summary>
	/// True while a wave is still spawning, and true from the start so Update reports no cleared
	/// round before the first wave; EnemyPool clears it once the last enemy is out.
	/// </summary>
	public bool WaveStart = true;
	public bool WaveRunning = false;

	public List<GameObject> EnemyWave = new List<GameObject>();

	public GameObject EndOfRoundUI;

	public List<string> RandomAdvice = new List<string>();

	/// <summary>
	/// Coordinate along the spawn line: x on most maps, z on mini_island; StartWave moves it 1 to 2
	/// units per enemy in the direction EnemyPositionPlus picks.
	/// </summary>
	private float EnemyPosition;
	private bool EnemyPositionPlus;

	/// <summary>
	/// Enemies released so far in the current wave; each spawning loop runs until it equals
	/// EnemiesSpawned and then sets it back to 0.
	/// </summary>
	private int EnemyCount = 0;
	private int EnemyPlace = 0;

	/// <summary>
	/// Number of enemies a wave releases, loaded from save (5 on a fresh save) and raised by one
	/// for each cleared round.
	/// </summary>
	private int EnemiesSpawned = 0;
	private int SpecialEnemiesSpawned = 0;
	private int SpecialEnemyCount =0;

	public Button NextRound;
	
	public bool EndOfRound;

	private float EnemyHealth;
	private float SpecialEnemyHealth;
	private float EnemySpeed;

	private bool GameStart = false;
	private bool AddEnemy = false;

	/// <summary>
	/// Flying enemies sent per special wave; it grows by one each time BeginNextWave starts
	/// SpawnSpecial.
	/// </summary>
	private int AirSpawnCount = 0;

	private Sounds SoundsComponent;
	private AudioSource AudioComponent;

	private float SpecialEnemyPosition = 7f;

	public List<GameObject> ShadowsList = new List<GameObject>();

	public GameObject NextRoundOverlay;

	public Text testing;

	private GlobalScript GlobalScriptComponent;

	private Vector3 SpawnPoint;

	private int BestRound;

	/// <summary>
	/// Counts BeginNextWave calls in this session, wrapping at 3; it is not tied to WaveLevel, so a
	/// session resumed at round 10 sends its first flying enemies on the third round it begins.
	/// </summary>
	private int SpawnSpecialRound = 0;

	public MB3_MeshBaker SkinBaker;

	public MB3_MeshBaker RedBaker;

	public MB3_MeshBaker ShadowBaker;

	public GameObject[] EnemyPoolObjects;
	
	/// <summary>
	/// Pool objects free to spawn; Start fills it from EnemyPoolObjects and EnemyPool removes each
	/// object it activates.
	/// </summary>
	public  List<GameObject> DeadEnemyObjects = new List<GameObject>();

	/// <summary>
	/// Health and speed ResetEnemy computed for the current round; Update saves them when the round
	/// is cleared, and EnemyPool divides its spawn gap by the speed.
	/// </summary>
	private float RoundEnemyHealth;

	private float RoundEnemySpeed;

	private Quaternion OriginalEnemyRotation;

	/// <summary>
	/// Seeds the saved round (1), enemy health (100), speed (1) and per-wave count (5) on first run
	/// so the loads in Start find values; health and speed are seeded together, keyed on health
	/// alone.
	/// </summary>
	private void Awake()
	{
		if (!ES2.Exists("gamedata.es?tag=round"))
		{
			ES2.Save(1, "gamedata.es?tag=round&encrypt=true&password=CHANGE_ME");
		}
		
		if (!ES2.Exists("enemy.es?tag=health"))
		{
			ES2.Save(100f, "enemy.es?tag=health&encrypt=true&password=CHANGE_ME");
			ES2.Save(1f, "enemy.es?tag=speed&encrypt=true&password=CHANGE_ME");
		}

		if (!ES2.Exists("enemy.es?tag=spawn"))
		{
			ES2.Save(5, "enemy.es?tag=spawn&encrypt=true&password=CHANGE_ME");
		}


	}

	// Use this for initialization
	void Start () {
		WaveLevel = ES2.Load<int> ("gamedata.es?tag=round&encrypt=true&password=CHANGE_ME");
		WaveText.text = ES2.Load<int>("gamedata.es?tag=round&encrypt=true&password=CHANGE_ME").ToString();
		WaveTextButton.text = "BEGIN ROUND " + WaveLevel.ToString ();
		NextRound.onClick.AddListener (() => BeginNextWave ());

		RandomAdvice.Add ("Turrets deal low damage but have the fastest firerate!\n Cheap yet effective.");
		RandomAdvice.Add ("Lasers deal high damage but have a slow firerate!\n Don't underestimate their large range!");
		RandomAdvice.Add ("Missiles deal very high damage but have a very slow firerate!\n A single blast can hit multiple enemies!");
		RandomAdvice.Add ("Freezers slow the enemy down but deal no damage.\nDon't underestimate the power of these little things.");
		RandomAdvice.Add ("The Super Turret is simply a beast. Enough said.\nStart saving your money for this baby!");

		SoundsComponent = Sounds.GetComponent<Sounds> ();
		AudioComponent = Sounds.GetComponent<AudioSource>();
		GlobalScriptComponent = GlobalScript.GetComponent<GlobalScript>();

		// BestRound is read from a separate key per map and is used only in the analytics calls;
		// any other map name leaves it 0.
		if (PlayerPrefs.GetString ("map") == "meadow_island") {
			BestRound = PlayerPrefs.GetInt("BestRound");
		}
		if (PlayerPrefs.GetString ("map") == "candy_island") {
			BestRound = PlayerPrefs.GetInt("CandyBestRound");
		}
		if (PlayerPrefs.GetString ("map") == "mini_island") {
			BestRound = PlayerPrefs.GetInt("MiniBestRound");
		}

		googleAnalytics.StartSession ();

		googleAnalytics.LogScreen ("Wave: " + WaveLevel  + " | Coins: " + ES2.Load<int>("coinsdata.es?encrypt=true&password=CHANGE_ME") + " | Best: " + BestRound + " | Map: " + PlayerPrefs.GetString("map") + " | Gems: " + ES2.Load<int>("gemsdata.es?encrypt=true&password=CHANGE_ME"));
		googleAnalytics.LogEvent ("Best", "Wave", PlayerPrefs.GetInt ("BestRound").ToString (), 5);
		googleAnalytics.LogEvent ("Current", "Wave", WaveLevel.ToString (), 5);

		SpecialEnemiesSpawned = 0;

		// The empty map name, meadow_island and candy_island share a spawn line along x starting
		// at 9 and moving up; mini_island runs along z from -15 downward at x = -2. Other names
		// leave SpawnPoint at the origin.
		if (PlayerPrefs.GetString ("map") == string.Empty) {
			EnemyPosition = 9f;
			EnemyPositionPlus = true;
			SpawnPoint = new Vector3 (EnemyPosition, 0.22f, -4f);
		}

		if (PlayerPrefs.GetString ("map") == "meadow_island") {
			EnemyPosition = 9f;
			EnemyPositionPlus = true;
			SpawnPoint = new Vector3 (EnemyPosition, 0.22f, -4f);
		}

		if (PlayerPrefs.GetString ("map") == "candy_island") {
			EnemyPosition = 9f;
			EnemyPositionPlus = true;
			SpawnPoint = new Vector3 (EnemyPosition, 0.22f, -4f);
		}

		if (PlayerPrefs.GetString ("map") == "mini_island") {
			EnemyPosition = -15;
			EnemyPositionPlus = false;
			SpawnPoint = new Vector3 (-2,0.22f, EnemyPosition);
		}

		EnemiesSpawned = ES2.Load<int> ("enemy.es?tag=spawn&encrypt=true&password=CHANGE_ME");
		// The bases that the multipliers scale from, so a session that starts past the first rounds
		// goes on from the saved health and speed and from the flying enemy's own health.
		EnemyHealth = ES2.Load<float> ("enemy.es?tag=health&encrypt=true&password=CHANGE_ME");
		EnemySpeed = ES2.Load<float> ("enemy.es?tag=speed&encrypt=true&password=CHANGE_ME");
		SpecialEnemyHealth = SpecialEnemies[0].GetComponent<Enemy>().health;

		// The whole pool starts out free to spawn.
		DeadEnemyObjects.AddRange (EnemyPoolObjects);

		// Pushes the saved health and speed into every pool object so that this session's first
		// ResetEnemy compounds from them. Example: saved health 240 going into round 5 becomes 240
		// × 1.2 = 288.
		SetEnemy ();
	}
	
	// Update is called once per frame
	void Update () {
		// WaveStart goes false only once a spawning loop has finished, so gaps between spawns are
		// not mistaken for a cleared field, and EndOfRound keeps this block from running every
		// frame until BeginNextWave resets it. FindWithTag skips inactive objects, so idle pool
		// objects keeping the "enemy" tag do not hold the round open.
		if (!WaveStart && GameObject.FindWithTag ("enemy") == null && !EndOfRound) {

			ShadowsList.Clear();

			AudioComponent.PlayOneShot(SoundsComponent.EnemiesCleared, 1f);
			
			// Pays a flat 200 per cleared round whatever the round number.
			MoneyScript.AddMoney(200);
			MoneyScript.SaveMoney();
			
			// Reads the saved round, writes it plus one and reads it back, so WaveLevel and the
			// label both show the next round. Example: clearing round 4 saves and shows 5.
			WaveLevel = ES2.Load<int>("gamedata.es?tag=round&encrypt=true&password=CHANGE_ME");
			ES2.Save (WaveLevel + 1, "gamedata.es?tag=round&encrypt=true&password=CHANGE_ME");
			WaveText.text = ES2.Load<int>("gamedata.es?tag=round&encrypt=true&password=CHANGE_ME").ToString();
			WaveLevel = ES2.Load<int> ("gamedata.es?tag=round&encrypt=true&password=CHANGE_ME");

			EnemiesSpawned = ES2.Load<int> ("enemy.es?tag=spawn&encrypt=true&password=CHANGE_ME");

			// One more enemy per wave for each cleared round: a fresh save releases 5 on round 1
			// and 6 on round 2. The round's health and speed are stored so SetEnemy restores them
			// next session.
			ES2.Save (++EnemiesSpawned, "enemy.es?tag=spawn&encrypt=true&password=CHANGE_ME");
			ES2.Save (RoundEnemyHealth, "enemy.es?tag=health&encrypt=true&password=CHANGE_ME");
			ES2.Save (RoundEnemySpeed, "enemy.es?tag=speed&encrypt=true&password=CHANGE_ME");

			if (!GlobalScriptComponent.GameOver) {
				StartCoroutine(ShowEndOfRoundUI(0f));
			}
			
			WaveRunning = false;
			EndOfRound = true;
			// WaveLevel is already the next round here, so 2 means the round just cleared was 1.
			if (PlayerPrefs.GetInt ("TutorialNotification1") == 1 && WaveLevel == 2) {
				StartCoroutine (TutorialNotification1 ());
			}

			// These checks use the round about to start, so the laser hint follows clearing round
			// 2.
			if (WaveLevel == 3) {
				GlobalScriptComponent.NotificationsComponent.AddNotification("Use lasers to destroy air enemies", "laser");
			}

			if (WaveLevel == 4) {
				GlobalScriptComponent.NotificationsComponent.AddNotification("Add perks to your weapons to make them stronger!", "info");
			}

			// The flag persists, so the round-2 message above can appear on any later pass through
			// round 2.
			if (WaveLevel == 8) {
				GlobalScriptComponent.NotificationsComponent.AddNotification("Build Freezers to slow the enemy!", "freezer");
				PlayerPrefs.SetInt("TutorialNotification1", 1);
			}
		}
	}

	/// <summary>
	/// Shows two messages one second apart.
	/// </summary>
	private IEnumerator TutorialNotification1() {		
		GlobalScriptComponent.NotificationsComponent.AddNotification("Well done! Keep building and upgrading!", "info");
		yield return new WaitForSeconds(1f);
		GlobalScriptComponent.NotificationsComponent.AddNotification("Enemies get stronger and faster every round!", "info");
		yield return null;
	}


	/// <summary>
	/// Flags are set before the spawners start because EnemyPool spawns only while WaveStart is
	/// true and SpawnSpecial only while WaveRunning is true; clearing EndOfRound re-arms the
	/// round-clear check in Update, which WaveStart holds off until spawning ends.
	/// </summary>
	private void BeginNextWave() {
		StartCoroutine (AnimateRoundUI());
		AudioComponent.PlayOneShot(SoundsComponent.StartNextWaveUISound, 1f);
		PlayerPrefs.SetInt ("CurrentRound", WaveLevel);
		WaveText.text = WaveLevel.ToString ();
		WaveStart = true;
		WaveRunning = true;
		EndOfRoundUI.SetActive (false);
		EndOfRound = false;
		PlayerPrefs.SetInt ("RoundMoneyEarned", 0);
		PlayerPrefs.SetInt ("RoundEnemyKilled", 0);
		ShadowsList.Clear();
		NextRoundOverlay.transform.GetChild (0).gameObject.GetComponent<Text> ().text = "ROUND " + WaveLevel;
		// Turning the overlay off and on again restarts it, so its enable-time behaviour runs
		// again each round.
		NextRoundOverlay.SetActive (false);
		NextRoundOverlay.SetActive (true);
		googleAnalytics.LogScreen ("Wave: " + WaveLevel  + " | Coins: " + ES2.Load<int>("coinsdata.es?encrypt=true&password=CHANGE_ME") + " | Best: " + BestRound + " | Map: " + PlayerPrefs.GetString("map") + " | Gems: " + ES2.Load<int>("gemsdata.es?encrypt=true&password=CHANGE_ME"));
		googleAnalytics.LogEvent ("Current", "Wave", WaveLevel.ToString (), 5);

		// Steps flying-enemy health on every round begun, before SpawnSpecial can instantiate this
		// round's flyers.
		SpecialEnemyHealthMultiplier ();

		SpawnSpecialRound++;
		// The third, sixth and ninth calls send 1, 2 and 3 flying enemies.
		if (SpawnSpecialRound == 3) {
			AirSpawnCount++;
			SpawnSpecialRound = 0;
			StartCoroutine(SpawnSpecial());
		}

		if (WaveLevel == 1) {
			GlobalScriptComponent.NotificationsComponent.AddNotification("Wait for your turret to kill the enemies", "info");
		}
		StartWave2 ();
	}

	private IEnumerator ShowEndOfRoundUI(float waitTime) {
		yield return new WaitForSeconds (waitTime);
		AudioComponent.PlayOneShot (SoundsComponent.BeginNextWaveUISound, 1f);
		// Update has already advanced WaveLevel, so the button offers the next round.
		WaveTextButton.text = "BEGIN ROUND " + WaveLevel.ToString ();
		EndOfRoundUI.SetActive (true);
	}

	/// <summary>
	/// WaveRunning is checked once, when the coroutine starts. Each flyer is instantiated rather
	/// than pooled, after a 2 s wait, at (9, 0.22, -4.02) on every map. With AirSpawnCount 2,
	/// flyers appear at about 2 s and 4 s.
	/// </summary>
	private IEnumerator SpawnSpecial() {
		int InstantiateCount = 0;
		GameObject SpawnedAirEnemy = null;

		if (WaveRunning) {
			while (InstantiateCount < AirSpawnCount) {
				InstantiateCount++;
				yield return new WaitForSeconds (2f);
				SpawnedAirEnemy = Instantiate (SpecialEnemies [0], new Vector3 (9f, 0.22f, -4.02f), Quaternion.identity) as GameObject;
				SpawnedAirEnemy.SetActive (true);
				yield return null;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// The checks are not else-if, so a later match overwrites an earlier one: rounds 4–12 end at
	/// ×1.2, 13–17 at ×1.15 and 18 on at ×1.1, thresholds unlike ResetEnemy's. It writes to the
	/// Enemies prefabs StartWave instantiates, then reads Enemies[0] back into EnemyHealth and
	/// EnemySpeed so the next call compounds. Example: EnemyHealth 200 on round 4 gives 240.
	/// </summary>
	private void EnemyHealthMultiplier() {
		foreach (GameObject Enemy in Enemies) {
			if (WaveLevel == 1) {
				Enemy.GetComponent<Enemy>().health = 100f;
				Enemy.GetComponent<Enemy>().speed = 1;
				Enemy.GetComponent<Enemy>().OriginalSpeed = 1;
			}
			if (WaveLevel == 2) {
				Enemy.GetComponent<Enemy>().health = 100f;
				Enemy.GetComponent<Enemy>().speed = EnemySpeed + 0.1f;
				Enemy.GetComponent<Enemy>().OriginalSpeed = EnemySpeed + 0.1f;
			}
			if (WaveLevel == 3) {
				Enemy.GetComponent<Enemy>().health = EnemyHealth + 100;
				Enemy.GetComponent<Enemy>().speed = EnemySpeed + 0.1f;
				Enemy.GetComponent<Enemy>().OriginalSpeed = EnemySpeed + 0.1f;
			}
			if (WaveLevel > 3) {
				Enemy.GetComponent<Enemy>().health = EnemyHealth * 1.2f;
				Enemy.GetComponent<Enemy>().speed = EnemySpeed + 0.1f;
				Enemy.GetComponent<Enemy>().OriginalSpeed = EnemySpeed + 0.1f;
			}
			if (WaveLevel > 12) {
				Enemy.GetComponent<Enemy>().health = EnemyHealth * 1.15f;
				Enemy.GetComponent<Enemy>().speed = EnemySpeed + 0.1f;
				Enemy.GetComponent<Enemy>().OriginalSpeed = EnemySpeed + 0.1f;
			}
			if (WaveLevel > 17) {
				Enemy.GetComponent<Enemy>().health = EnemyHealth * 1.1f;
				Enemy.GetComponent<Enemy>().speed = EnemySpeed + 0.1f;
				Enemy.GetComponent<Enemy>().OriginalSpeed = EnemySpeed + 0.1f;
			}
		}
		
		EnemyHealth = Enemies[0].GetComponent<Enemy>().health;
		EnemySpeed = Enemies[0].GetComponent<Enemy>().speed;
	}

	/// <summary>
	/// Flying health is left alone on rounds 1 and 2, set to 50 on round 3 and multiplied by 1.1 on
	/// each call after that, compounding through SpecialEnemyHealth: 50, 55, 60.5.
	/// </summary>
	private void SpecialEnemyHealthMultiplier() {
		foreach (GameObject Enemy in SpecialEnemies) {
			if (WaveLevel == 3) {
				Enemy.GetComponent<Enemy>().health = 50;
			} else if (WaveLevel > 3) {
				Enemy.GetComponent<Enemy>().health = SpecialEnemyHealth * 1.1f;
			}
		}
		SpecialEnemyHealth = SpecialEnemies[0].GetComponent<Enemy>().health;
	}

	/// <summary>
	/// Writes the saved health and speed to every pool object as current and original values, and
	/// as the health bar's maximum and value.
	/// </summary>
	public void SetEnemy() {
		foreach (GameObject Enemy in EnemyPoolObjects) {
			Enemy.GetComponent<Enemy>().health = ES2.Load<float> ("enemy.es?tag=health&encrypt=true&password=CHANGE_ME");
			Enemy.GetComponent<Enemy>().HealthBar.value = ES2.Load<float> ("enemy.es?tag=health&encrypt=true&password=CHANGE_ME");
			Enemy.GetComponent<Enemy>().HealthBar.maxValue = ES2.Load<float> ("enemy.es?tag=health&encrypt=true&password=CHANGE_ME");
			Enemy.GetComponent<Enemy>().OriginalHealth = ES2.Load<float> ("enemy.es?tag=health&encrypt=true&password=CHANGE_ME");
			Enemy.GetComponent<Enemy>().speed = ES2.Load<float> ("enemy.es?tag=speed&encrypt=true&password=CHANGE_ME");
			Enemy.GetComponent<Enemy>().OriginalSpeed = ES2.Load<float> ("enemy.es?tag=speed&encrypt=true&password=CHANGE_ME");
		}
	}

	/// <summary>
	/// Rounds 1 and 2 fix health at 100 and round 3 adds 100, so round 3 gives 200. Health then grows
	/// ×1.2 a round on rounds 4 to 7, ×1.15 on 8 to 16 and ×1.1 from 17 on.
	/// </summary>
	public void ResetEnemy() {
		foreach (GameObject Enemy in EnemyPoolObjects) {
			// Tags every pool object, whether it is out on the field or waiting in the pool.
			Enemy.tag = "enemy";
			
			// The tests run from highest to lowest so each round gets exactly one factor, applied
			// to each object's own OriginalHealth; a second call in the same round would scale
			// again. Speed is 1 on round 1 and rises 0.1 each round after, so a fresh save reaches
			// 1.3 on round 4.
			if (WaveLevel == 1) {
				Enemy.GetComponent<Enemy>().OriginalHealth = 100;
				Enemy.GetComponent<Enemy>().OriginalSpeed = 1;
			} else if (WaveLevel == 2) {
				Enemy.GetComponent<Enemy> ().OriginalHealth = 100;
				Enemy.GetComponent<Enemy> ().OriginalSpeed += 0.1f;
			} else if (WaveLevel == 3) {
				Enemy.GetComponent<Enemy> ().OriginalHealth += 100;
				Enemy.GetComponent<Enemy> ().OriginalSpeed += 0.1f; 
			} else if (WaveLevel > 16) {
				Enemy.GetComponent<Enemy>().OriginalHealth *= 1.1f;
				Enemy.GetComponent<Enemy>().OriginalSpeed += 0.1f;
			} else if (WaveLevel > 7) {
				Enemy.GetComponent<Enemy>().OriginalHealth *= 1.15f;
				Enemy.GetComponent<Enemy>().OriginalSpeed += 0.1f;
			} else if (WaveLevel > 3) {
				Enemy.GetComponent<Enemy>().OriginalHealth *= 1.2f;
				Enemy.GetComponent<Enemy>().OriginalSpeed += 0.1f;
			}
		}

		// Element 0 stands for the whole pool, as all pool objects go through the same steps.
		RoundEnemyHealth = EnemyPoolObjects[0].GetComponent<Enemy>().OriginalHealth;
		RoundEnemySpeed = EnemyPoolObjects[0].GetComponent<Enemy>().OriginalSpeed;
	}
	
	/// <summary>
	/// Scales the pool before EnemyPool reads OriginalHealth, OriginalSpeed and RoundEnemySpeed;
	/// any round of 1 or more starts one EnemyPool, and a round below 1 starts none.
	/// </summary>
	public void StartWave2(){
		ResetEnemy ();

		if (WaveLevel == 1) {
			StartCoroutine (EnemyPool ());
		}

		if (WaveLevel > 1) {
			StartCoroutine (EnemyPool ());
		}
	}
	
	/// <summary>
	/// Releases one pooled enemy per step until EnemyCount reaches EnemiesSpawned, then clears
	/// WaveStart so Update can detect the cleared round.
	/// </summary>
	public IEnumerator EnemyPool() {
		
		if (WaveStart) {
			while (EnemiesSpawned != EnemyCount) {
				float RandomTime = Random.Range(1f, 2f);
				
				// A gap of 1–2 s divided by the round's speed, so faster rounds spawn more often:
				// 1.5 s at speed 1.3 is about 1.15 s.
				yield return new WaitForSeconds (RandomTime / RoundEnemySpeed);
				
				// The integer overload of Random.Range excludes its upper bound, so the index
				// stays inside the list.
				int RandomEnemy = Random.Range(0, DeadEnemyObjects.Count);
				
				// Resets everything a previous life may have left: position, freeze, bubble,
				// rotation, direction, tag, and health, speed and health bar taken from the
				// Original values.
				DeadEnemyObjects[RandomEnemy].transform.position = SpawnPoint;
				DeadEnemyObjects[RandomEnemy].SetActive(true);
				DeadEnemyObjects[RandomEnemy].GetComponent<Enemy>().alive = true;
				DeadEnemyObjects[RandomEnemy].GetComponent<Enemy>().direction = 1;
				DeadEnemyObjects[RandomEnemy].tag = "enemy";
				DeadEnemyObjects[RandomEnemy].GetComponent<Enemy>().frozen = false;
				DeadEnemyObjects[RandomEnemy].GetComponent<Enemy>().FrozenTime = 0;
				DeadEnemyObjects[RandomEnemy].GetComponent<Enemy>().IceBox.SetActive(false);
				DeadEnemyObjects[RandomEnemy].GetComponent<Enemy>().bubbled = false;
				DeadEnemyObjects[RandomEnemy].transform.rotation = Quaternion.identity;
				DeadEnemyObjects[RandomEnemy].GetComponent<Enemy>().health = DeadEnemyObjects[RandomEnemy].GetComponent<Enemy>().OriginalHealth;
				DeadEnemyObjects[RandomEnemy].GetComponent<Enemy>().speed = DeadEnemyObjects[RandomEnemy].GetComponent<Enemy>().OriginalSpeed;
				DeadEnemyObjects[RandomEnemy].GetComponent<Enemy>().HealthBar.maxValue = DeadEnemyObjects[RandomEnemy].GetComponent<Enemy>().OriginalHealth;
				DeadEnemyObjects[RandomEnemy].GetComponent<Enemy>().HealthBar.value = DeadEnemyObjects[RandomEnemy].GetComponent<Enemy>().OriginalHealth;
				// Removing it stops this wave from picking the same object twice.
				DeadEnemyObjects.Remove(DeadEnemyObjects[RandomEnemy]);
				
				EnemyCount++;
				yield return null;
			}
		}
		
		WaveStart = false;
		EnemyCount = 0;
	}

	/// <summary>
	/// Spawns by instantiating Enemies prefabs instead of using the pool. EnemyHealthMultiplier
	/// runs on every call in round 1, and on later rounds once until AddEnemy is reset at the end.
	/// Each enemy appears at the current spawn point before the coordinate moves on, and gets
	/// EnemyPlace 1, 2, 3 in spawn order.
	/// </summary>
	public IEnumerator StartWave () {
		EnemyCount = 0;
		
		if (WaveLevel == 1) {
			EnemyHealthMultiplier ();
		}
		
		if (WaveLevel > 1  && !AddEnemy) {
			EnemyHealthMultiplier();
			AddEnemy = true;
		}

		while (EnemiesSpawned != EnemyCount) {
			if (PlayerPrefs.GetString ("map") == string.Empty) {
				SpawnPoint = new Vector3 (EnemyPosition, 0.22f, -4f);
			}

			if (PlayerPrefs.GetString ("map") == "meadow_island") {
				SpawnPoint = new Vector3 (EnemyPosition, 0.22f, -4f);
			}

			if (PlayerPrefs.GetString ("map") == "candy_island") {
				SpawnPoint = new Vector3 (EnemyPosition, 0.22f, -4f);
			}
			
			if (PlayerPrefs.GetString ("map") == "mini_island") {
				SpawnPoint = new Vector3 (-2, 0.22f, EnemyPosition);
			}

			if (EnemyPositionPlus) {
				EnemyPosition += Random.Range (1f, 2f);
			} else {
				EnemyPosition -= Random.Range (1f, 2f);
			}

			EnemyCount++;
			EnemyPlace ++;
			GameObject SpawnedEnemy = Instantiate(Enemies[Random.Range(0, Enemies.Length)], SpawnPoint, Quaternion.identity) as GameObject;
			SpawnedEnemy.SetActive(true);
			SpawnedEnemy.GetComponent<Enemy>().EnemyPlace = EnemyPlace;
			yield return null;
		}
		
		// The loop exits only with the counts equal, so this block runs at every finish: it
		// records EnemyWave.Count as the round's kill count and resets the counters for the next
		// call.
		if (EnemiesSpawned == EnemyCount) {
			PlayerPrefs.SetInt("RoundEnemyKilled", EnemyWave.Count);
			WaveStart = false;
			EnemyCount = 0;
			EnemyPlace = 0;
			AddEnemy = false;
			yield break;
		}
	}

	/// <summary>
	/// At time scale 1 the scale grows from 1 to 1.5 over 0.2 s. After that, each frame blends the
	/// previous frame's scale toward 1 by t / 0.4, reaching 1 at t = 0.4 and holding it until the
	/// loop ends at 0.6 s.
	/// </summary>
	private IEnumerator AnimateRoundUI() {
		float t = 0f;

		while (0.6f > t) {
			Vector3 wavelocalscale = WaveUI.transform.localScale; 

			WaveUI.transform.localScale = new Vector3(Mathf.Lerp(1f, 1.5f, t / 0.2f
			                                                    *Time.timeScale), 
			                                          Mathf.Lerp(1f, 1.5f, t / 0.2f
			                                                    *Time.timeScale),
			                                          Mathf.Lerp(1f, 1.5f, t / 0.2f
			                                         			*Time.timeScale));

			if(WaveUI.transform.localScale == new Vector3(1.5f,1.5f,1.5f)) {
				WaveUI.transform.localScale = new Vector3(Mathf.Lerp(wavelocalscale.x, 1f, t / 0.4f
				                                                     *Time.timeScale),
				                                          Mathf.Lerp(wavelocalscale.x, 1f, t / 0.4f
				                                                     *Time.timeScale),
				                                          Mathf.Lerp(wavelocalscale.x, 1f, t / 0.4f
				                                                     *Time.timeScale));
			}
			t += Time.deltaTime;
			yield return null;
		}
	}
}

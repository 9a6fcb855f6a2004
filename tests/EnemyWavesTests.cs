/*
 * Tests EnemyWaves on the scene that Scene.Build wires, stepping Engine.Frame by hand at 0.02
 * seconds a frame. Each test gets its own temporary save folder from the constructor and a fresh
 * scene from Engine.NewScene, and Dispose deletes the folder. Parallel runs are turned off because
 * the save folder path, PlayerPrefs and Engine's object list are all static. Build runs one frame
 * before a test acts, RunUntil steps frames until a condition holds, and Output captures what the
 * stubs print.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays on the example's scene in a fresh temporary save folder, stepped with a fixed
/// frame time; the tests stand in for the towers by setting enemies' health to 0.
/// </summary>
public class EnemyWavesTests : IDisposable {
	/// <summary>
	/// Each constant must match the path EnemyWaves uses exactly, since ES2 splits it into file,
	/// tag and password; a tag that is not in the file loads as 0.
	/// </summary>
	const string Round = "gamedata.es?tag=round&encrypt=true&password=CHANGE_ME";
	const string Health = "enemy.es?tag=health&encrypt=true&password=CHANGE_ME";
	const string Speed = "enemy.es?tag=speed&encrypt=true&password=CHANGE_ME";
	const string Spawn = "enemy.es?tag=spawn&encrypt=true&password=CHANGE_ME";

	EnemyWaves Waves;

	public EnemyWavesTests () {
		// Set before NewScene, because NewScene reloads PlayerPrefs from this folder; the new
		// folder is empty, so every pref reads as empty and every ES2 load as 0.
		Application.persistentDataPath = Path.Combine (Path.GetTempPath (), Guid.NewGuid ().ToString ());
		Engine.NewScene ();
	}

	public void Dispose () {
		if (Directory.Exists (Application.persistentDataPath)) {
			Directory.Delete (Application.persistentDataPath, true);
		}
	}

	void Build () {
		Waves = Scene.Build ();
		// One frame so that each behaviour's Start has run before the test clicks or reads
		// anything.
		Engine.Frame (0.02f);
	}

	static void RunUntil (Func<bool> done) {
		// 20000 frames at 0.02 s is 400 seconds of game time; the final Assert fails the test if
		// the condition never held.
		for (int frame = 0; frame < 20000 && !done (); frame++) {
			Engine.Frame (0.02f);
		}
		Assert.True (done ());
	}

	static void Kill (Func<Enemy, bool> which) {
		foreach (Enemy enemy in Object.FindObjectsOfType<Enemy> ().Where (which)) {
			enemy.health = 0f;
		}
	}

	void PlayRound () {
		Waves.NextRound.onClick.Invoke ();
		// Kills every active enemy on each frame, so enemies that spawn later die as they appear,
		// until EndOfRoundUI is shown.
		RunUntil (() => { Kill (e => true); return Waves.EndOfRoundUI.activeSelf; });
	}

	string Notifications () {
		return Waves.GlobalScript.GetComponent<GlobalScript> ().NotificationsComponent.NotificationText.text;
	}

	static string Output (Action action) {
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter ();
		// The analytics, label and sound lines from the stubs land in this writer; finally puts
		// the console back even if action throws.
		Console.SetOut (output);
		try {
			action ();
		} finally {
			Console.SetOut (console);
		}
		return output.ToString ();
	}

	[Fact]
	public void AwakeSeedsAFirstRunAndKeepsWhatIsSaved () {
		// Adding the component to an active object runs Awake at once, without a frame.
		new GameObject ("EnemyWaves").AddComponent<EnemyWaves> ();
		Assert.Equal (new object[] { 1, 100f, 1f, 5 }, new object[] { ES2.Load<int> (Round), ES2.Load<float> (Health), ES2.Load<float> (Speed), ES2.Load<int> (Spawn) });

		ES2.Save (4, Round);
		ES2.Save (200f, Health);
		ES2.Save (9, Spawn);
		new GameObject ("EnemyWaves").AddComponent<EnemyWaves> ();
		Assert.Equal (new object[] { 4, 200f, 1f, 9 }, new object[] { ES2.Load<int> (Round), ES2.Load<float> (Health), ES2.Load<float> (Speed), ES2.Load<int> (Spawn) });
	}

	[Fact]
	public void FrameTimeReadoutSettlesOnTheFrameTime () {
		Build ();
		for (int frame = 0; frame < 200; frame++) {
			Engine.Frame (0.02f);
		}
		// 0.02 s a frame is 20.0 ms, and 1 / 0.02 gives 50 fps.
		Assert.Contains ("20.0 ms (50 fps)", Output (Engine.DrawGUI));
	}

	[Fact]
	public void StartRestoresSavedProgressAndReportsTheBestRound () {
		ES2.Save (4, Round);
		ES2.Save (200f, Health);
		ES2.Save (1.2f, Speed);
		PlayerPrefs.SetString ("map", "meadow_island");
		PlayerPrefs.SetInt ("BestRound", 7);
		string output = Output (Build);

		Assert.Equal ("4", Waves.WaveText.text);
		Assert.Equal ("BEGIN ROUND 4", Waves.WaveTextButton.text);
		Assert.All (Waves.EnemyPoolObjects.Select (o => o.GetComponent<Enemy> ()), e => {
			Assert.Equal (new[] { 200f, 200f, 200f, 200f }, new[] { e.health, e.OriginalHealth, e.HealthBar.value, e.HealthBar.maxValue });
			Assert.Equal (new[] { 1.2f, 1.2f }, new[] { e.speed, e.OriginalSpeed });
		});
		// Coins read 0 because the new folder has no coinsdata entry, so Money.Start's ES2.Load
		// returns the default.
		Assert.Contains ("screen Wave: 4 | Coins: 0 | Best: 7 | Map: meadow_island", output);
	}

	[Fact]
	public void BeginningARoundSpawnsTheSavedCountFromThePoolAtTheMapsSpawnPoint () {
		PlayerPrefs.SetString ("map", "mini_island");
		Build ();
		Waves.NextRound.onClick.Invoke ();
		Assert.False (Waves.EndOfRoundUI.activeSelf);
		// Child 0 is the RoundLabel that Scene.Build put under the overlay.
		Assert.Equal ("ROUND 1", Waves.NextRoundOverlay.transform.GetChild (0).gameObject.GetComponent<UnityEngine.UI.Text> ().text);
		Assert.Contains ("[info] Wait for your turret to kill the enemies", Notifications ());

		RunUntil (() => !Waves.WaveStart);
		Enemy[] spawned = Object.FindObjectsOfType<Enemy> ();
		Assert.Equal (5, spawned.Length);
		// Five of the twenty pooled enemies are in play, leaving 15 in the pool.
		Assert.Equal (15, Waves.DeadEnemyObjects.Count);
		Assert.All (spawned, e => {
			Assert.Equal (new Vector3 (-2f, 0.22f, -15f), e.transform.position);
			Assert.True (e.alive);
			Assert.Equal (new[] { 100f, 100f, 100f }, new[] { e.health, e.HealthBar.value, e.HealthBar.maxValue });
		});
	}

	[Fact]
	public void EndOfRoundPaysSavesTheNextRoundAndReturnsTheEnemiesToThePool () {
		PlayerPrefs.SetInt ("TutorialNotification1", 1);
		Build ();
		PlayRound ();
		Assert.Equal (200, ES2.Load<int> ("coinsdata.es?encrypt=true&password=CHANGE_ME"));
		Assert.Equal (2, ES2.Load<int> (Round));
		Assert.Equal ("2", Waves.WaveText.text);
		Assert.Equal ("BEGIN ROUND 2", Waves.WaveTextButton.text);
		Assert.Equal (6, ES2.Load<int> (Spawn));
		// All 20 are back, because Enemy.Update adds each pooled enemy that dies to
		// DeadEnemyObjects.
		Assert.Equal (20, Waves.DeadEnemyObjects.Count);
		RunUntil (() => Notifications ().EndsWith ("[info] Well done! Keep building and upgrading!\n[info] Enemies get stronger and faster every round!\n"));

		// The next round in the same session spawns the saved count; at game over the UI stays hidden.
		Waves.GlobalScript.GetComponent<GlobalScript> ().GameOver = true;
		Waves.NextRound.onClick.Invoke ();
		RunUntil (() => !Waves.WaveStart);
		// The second round spawns the saved count of 6, and 20 − 6 leaves 14.
		Assert.Equal (14, Waves.DeadEnemyObjects.Count);
		RunUntil (() => { Kill (e => true); return Waves.EndOfRound; });
		Assert.False (Waves.EndOfRoundUI.activeSelf);
	}

	Enemy PlayToTheFlyingEnemy () {
		PlayRound ();
		PlayRound ();
		Waves.NextRound.onClick.Invoke ();
		Enemy flying = null;
		RunUntil (() => {
			// Only pooled enemies are killed, so the first enemy found that is not from the pool
			// stays alive and is returned.
			Kill (e => Waves.EnemyPoolObjects.Contains (e.gameObject));
			flying = Object.FindObjectsOfType<Enemy> ().FirstOrDefault (e => !Waves.EnemyPoolObjects.Contains (e.gameObject));
			return flying != null && !Waves.WaveStart;
		});
		return flying;
	}

	[Fact]
	public void TheThirdRoundOfASessionEndsOnlyOnceItsFlyingEnemyIsDead () {
		Build ();
		Enemy flying = PlayToTheFlyingEnemy ();
		Assert.Equal (50f, flying.health);
		for (int frame = 0; frame < 100; frame++) {
			Engine.Frame (0.02f);
		}
		// All 20 pooled enemies are back, yet the round has not ended while the flying enemy
		// lives.
		Assert.Equal (20, Waves.DeadEnemyObjects.Count);
		Assert.False (Waves.EndOfRoundUI.activeSelf);

		flying.health = 0f;
		RunUntil (() => Waves.EndOfRoundUI.activeSelf);

		// A session that starts at round 4 grows the flying enemy from its own health of 100.
		Engine.NewScene ();
		// NewScene keeps the save folder, so this Build resumes from what the first session saved.
		Build ();
		Assert.Equal (133.1f, PlayToTheFlyingEnemy ().health, 2);
	}

	[Fact]
	public void StartWaveSpawnsFreshScaledEnemiesInALine () {
		Build ();
		// The expected health of 100 below shows that spawned enemies do not take their health
		// from this prefab's value of 30.
		Waves.Enemies[0].GetComponent<Enemy> ().health = 30f;
		Waves.StartCoroutine (Waves.StartWave ());
		RunUntil (() => !Waves.WaveStart);
		Enemy[] spawned = Object.FindObjectsOfType<Enemy> ();
		Assert.Equal (new[] { 1, 2, 3, 4, 5 }, spawned.Select (e => e.EnemyPlace));
		Assert.All (spawned, e => Assert.Equal (new[] { 100f, 1f, -4f }, new[] { e.health, e.speed, e.transform.position.z }));
		// The (e, i) overload pairs element i + 1 with spawned[i], so each enemy must lie further
		// along x than the one before it.
		Assert.All (spawned.Skip (1), (e, i) => Assert.True (e.transform.position.x > spawned[i].transform.position.x));

		// A session that starts at round 4 grows them from the saved health and speed.
		Engine.NewScene ();
		ES2.Save (4, Round);
		ES2.Save (200f, Health);
		ES2.Save (1.3f, Speed);
		Build ();
		Waves.StartCoroutine (Waves.StartWave ());
		RunUntil (() => !Waves.WaveStart);
		spawned = Object.FindObjectsOfType<Enemy> ();
		Assert.Equal (5, spawned.Length);
		Assert.All (spawned, e => Assert.Equal (new[] { 240f, 1.4f }, new[] { e.health, e.speed }, (a, b) => Math.Abs (a - b) < 0.001f));
	}

	[Theory]
	[InlineData (5, 1.2f)]
	[InlineData (8, 1.15f)]
	[InlineData (17, 1.1f)]
	public void ResetEnemyGrowsHealthByTheStepOfTheRound (int round, float step) {
		Build ();
		foreach (GameObject enemy in Waves.EnemyPoolObjects) {
			enemy.GetComponent<Enemy> ().OriginalHealth = 1000f;
		}
		Waves.WaveLevel = round;
		Waves.ResetEnemy ();
		// With OriginalHealth at 1000, round 5 expects 1200, round 8 1150 and round 17 1100, each
		// to 2 decimal places.
		Assert.Equal (1000f * step, Waves.EnemyPoolObjects[0].GetComponent<Enemy> ().OriginalHealth, 2);
	}
}

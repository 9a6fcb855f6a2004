using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene that the editor would hold, built in code: the camera with its frame-time readout,
/// the global, money and sound objects, analytics, the round UI, the enemy prefabs and the pool,
/// and EnemyWaves wired to them.
/// </summary>
public static class Scene {
	public static EnemyWaves Build () {
		new GameObject ("Camera").AddComponent<FPSDisplay> ();

		GameObject global = new GameObject ("GlobalScript");
		Notifications notifications = global.AddComponent<Notifications> ();
		notifications.NotificationText = global.AddComponent<Text> ();
		global.AddComponent<GlobalScript> ().NotificationsComponent = notifications;

		GameObject sounds = new GameObject ("Sounds");
		Sounds clips = sounds.AddComponent<Sounds> ();
		clips.EnemiesCleared = new AudioClip { name = "EnemiesCleared" };
		clips.StartNextWaveUISound = new AudioClip { name = "StartNextWaveUISound" };
		clips.BeginNextWaveUISound = new AudioClip { name = "BeginNextWaveUISound" };
		sounds.AddComponent<AudioSource> ();

		EnemyWaves waves = new GameObject ("EnemyWaves").AddComponent<EnemyWaves> ();
		waves.googleAnalytics = new GameObject ("GoogleAnalytics").AddComponent<GoogleAnalyticsV4> ();
		waves.GlobalScript = global;
		waves.MoneyScript = new GameObject ("Money").AddComponent<Money> ();
		waves.Sounds = sounds;
		waves.WaveUI = new GameObject ("WaveUI");
		waves.WaveText = Child (waves.WaveUI, "WaveText").AddComponent<Text> ();
		waves.EndOfRoundUI = new GameObject ("EndOfRoundUI");
		waves.NextRound = Child (waves.EndOfRoundUI, "NextRound").AddComponent<Button> ();
		waves.WaveTextButton = Child (waves.EndOfRoundUI, "WaveTextButton").AddComponent<Text> ();
		waves.NextRoundOverlay = new GameObject ("NextRoundOverlay");
		Child (waves.NextRoundOverlay, "RoundLabel").AddComponent<Text> ();
		waves.Enemies = new GameObject[] { NewEnemy ("Enemy") };
		waves.SpecialEnemies = new GameObject[] { NewEnemy ("FlyingEnemy") };
		waves.EnemyPoolObjects = new GameObject[20];
		for (int i = 0; i < waves.EnemyPoolObjects.Length; i++) {
			waves.EnemyPoolObjects[i] = NewEnemy ("PooledEnemy");
		}
		return waves;
	}

	static GameObject Child (GameObject parent, string name) {
		GameObject child = new GameObject (name);
		child.transform.SetParent (parent.transform);
		return child;
	}

	/// <summary>
	/// An inactive enemy tagged "enemy", alive, with its health bar and ice box.
	/// </summary>
	static GameObject NewEnemy (string name) {
		GameObject enemy = new GameObject (name);
		enemy.tag = "enemy";
		enemy.SetActive (false);
		Enemy script = enemy.AddComponent<Enemy> ();
		script.alive = true;
		script.health = 100f;
		script.HealthBar = Child (enemy, "HealthBar").AddComponent<Slider> ();
		script.IceBox = Child (enemy, "IceBox");
		return enemy;
	}
}

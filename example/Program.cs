// Does the Unity player's part: builds the scene and runs frames in real time, about 60 a second,
// for the number of rounds given (1 when none). It stands in for the towers, which are not part of
// this code: every live enemy loses 100 health a second. Saves and prefs go to ./save.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

int rounds = args.Length > 0 ? int.Parse (args[0]) : 1;
Engine.NewScene ();
EnemyWaves waves = Scene.Build ();
Text notifications = waves.GlobalScript.GetComponent<GlobalScript> ().NotificationsComponent.NotificationText;
HashSet<Enemy> spawned = new HashSet<Enemy> ();
Stopwatch clock = Stopwatch.StartNew ();

void Frame () {
	Thread.Sleep (16);
	Engine.Frame ((float)clock.Elapsed.TotalSeconds);
	clock.Restart ();
	foreach (Enemy enemy in Object.FindObjectsOfType<Enemy> ().Where (e => e.alive)) {
		enemy.health -= 100f * Time.deltaTime;
		spawned.Add (enemy);
	}
}

void Show () {
	System.Console.WriteLine ("Round: " + waves.WaveText.text + " | Button: " + waves.WaveTextButton.text + " | Coins: " + waves.MoneyScript.Coins + " | Enemies spawned: " + spawned.Count);
	System.Console.Write (notifications.text);
	Engine.DrawGUI ();
}

Frame ();
Show ();
for (int round = 0; round < rounds; round++) {
	spawned.Clear ();
	waves.NextRound.onClick.Invoke ();
	do {
		Frame ();
	} while (!waves.EndOfRoundUI.activeSelf);
	Show ();
}

using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An enemy's state. The towers do the damage; once a live enemy's health falls to 0 it dies, and a
/// pooled enemy goes back into EnemyWaves.DeadEnemyObjects so that a later round can spawn it again.
/// </summary>
public class Enemy : MonoBehaviour {
	public float health;
	public float OriginalHealth;
	public float speed;
	public float OriginalSpeed;
	public Slider HealthBar;
	public bool alive;
	public bool frozen;
	public bool bubbled;
	public int direction;
	public float FrozenTime;
	public int EnemyPlace;
	public GameObject IceBox;

	void Update () {
		HealthBar.value = health;
		if (alive && health <= 0) {
			alive = false;
			gameObject.SetActive (false);
			EnemyWaves waves = FindObjectOfType<EnemyWaves> ();
			if (waves.EnemyPoolObjects.Contains (gameObject)) {
				waves.DeadEnemyObjects.Add (gameObject);
			}
		}
	}
}

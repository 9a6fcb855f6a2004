using UnityEngine;

/// <summary>
/// The round's sound clips; the AudioSource that plays them sits on the same object.
/// </summary>
public class Sounds : MonoBehaviour {
	public AudioClip EnemiesCleared;
	public AudioClip StartNextWaveUISound;
	public AudioClip BeginNextWaveUISound;
}

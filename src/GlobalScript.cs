/*
 * Holds the game-over flag and the Notifications component reached through it.
 */
using UnityEngine;

public class GlobalScript : MonoBehaviour {
	public bool GameOver = false;

	public Notifications NotificationsComponent;
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows each notification as a line of NotificationText, newest last, its icon's name first.
/// </summary>
public class Notifications : MonoBehaviour {
	public Text NotificationText;

	public void AddNotification(string message, string icon) {
		NotificationText.text += "[" + icon + "] " + message + "\n";
	}
}

using UnityEngine;

/// <summary>
/// The player's coins: read back from the save file when the game starts, so they carry across runs.
/// </summary>
public class Money : MonoBehaviour {
	public int Coins;

	void Start () {
		Coins = ES2.Load<int>("coinsdata.es?encrypt=true&password=CHANGE_ME");
	}

	public void AddMoney(int amount) {
		Coins += amount;
	}

	public void SaveMoney() {
		ES2.Save(Coins, "coinsdata.es?encrypt=true&password=CHANGE_ME");
	}
}

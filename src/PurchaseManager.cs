/*
 * Tracks the selectable characters and the selected one in PlayerPrefs, using IStore for ownership
 * and currency. Awake caches each item's PlayerData. On first run, Start grants a default
 * character one second later. UnlockRandomUniquePlayer buys a random unowned character, selects it
 * and raises OnPlayerPurchased, which Player uses to refresh its sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchaseManager : MonoBehaviour {
	public const string KEY_LAST_PLAYER_ID           = "keyLastPlayerId";
	public const string KEY_LAST_PLAYER_INDEX        = "keyLastPlayerIndex";
	public const string KEY_LAST_PLAYER_NAME         = "keyLastPlayerName";
	const string        KEY_GIVEN_FIRST_ITEM         = "keyGivenFirstItem";

	public static PurchaseManager instance;

	public static System.Action OnPlayerPurchased;

	public GameObject[] purchaseableItems;
	public PlayerData [] playerData;

	public Sprite currentSelectedSprite;

	bool debug = false;

	public int price = 100;

	void Awake () {
		// Keeps the first instance; later managers do not replace it.
		instance = (instance == null) ? this : instance;
		StorePlayerData ();
	}

	void Start () {
		Invoke ("CheckToGiveDefaultCharacter", 1f);
	}

	void CheckToGiveDefaultCharacter () {
		// Gives the default character once and records index 3 as selected, so playerData needs an
		// entry at position 3. Until this runs, GetInt returns 0 for the missing key, so
		// GetLastPlayerSprite reads playerData[0].
		if (!PlayerPrefs.HasKey (KEY_GIVEN_FIRST_ITEM)) {
			IStore.Give ("char3", 1);
			PlayerPrefs.SetString (KEY_LAST_PLAYER_ID, "char3");
			PlayerPrefs.SetInt (KEY_LAST_PLAYER_INDEX, 3);
			PlayerPrefs.SetInt (KEY_GIVEN_FIRST_ITEM, 1);
		}
	}

	void StorePlayerData () {
		// The order of playerData follows purchaseableItems, and the index stored in PlayerPrefs
		// points into this array.
		playerData = new PlayerData[purchaseableItems.Length];

		for (int i = 0; i < purchaseableItems.Length; i++) {
			playerData [i] = purchaseableItems [i].GetComponent<PlayerData> ();
		}
	}

	public bool IsToShowPlayer () {
		if (debug)
			Debug.Log ("IsToShowPlayer : " + (IsCurrencyAvailable () && IsPlayerAvailable ()));
		// True only when the "vc" balance covers GlobalData.playerPrice and at least one character
		// is still unowned.
		return (IsCurrencyAvailable () && IsPlayerAvailable ());
	}

	public string GetLastPlayerId () {
		if (debug)
			Debug.Log ("GetLastPlayerId : " + PlayerPrefs.GetString (KEY_LAST_PLAYER_ID));
		return PlayerPrefs.GetString (KEY_LAST_PLAYER_ID);
	}

	public int GetLastPlayerIndex () {
		if (debug)
			Debug.Log ("GetLastPlayerIndex : " + PlayerPrefs.GetInt (KEY_LAST_PLAYER_INDEX));
		return PlayerPrefs.GetInt (KEY_LAST_PLAYER_INDEX);
	}

	public Sprite GetLastPlayerSprite () {
		if (debug)
			Debug.Log ("GetLastPlayerSprite of index : " + PlayerPrefs.GetString (KEY_LAST_PLAYER_INDEX));
		// Uses the stored index as the array position; a missing key gives 0.
		return playerData [PlayerPrefs.GetInt (KEY_LAST_PLAYER_INDEX)].sprite;
	}

	public string GetLastPlayerName () {
		// name here is the name of the GameObject that carries the PlayerData component.
		return playerData [PlayerPrefs.GetInt (KEY_LAST_PLAYER_INDEX)].name;
	}

	bool IsCurrencyAvailable () {
		if (debug)
			Debug.Log ("IsCurrencyAvailable : " + (IStore.GetBalance ("vc") >= GlobalData.playerPrice));
		return IStore.GetBalance ("vc") >= GlobalData.playerPrice;
	}

	bool IsPlayerAvailable () {
		for (int i = 0; i < playerData.Length; i++) {
			// Returns as soon as it finds one unowned character.
			if (!IStore.IsPurchased (playerData [i].storeId)) {
				return true;
			}
		}
		return false;
	}

	public Sprite UnlockRandomUniquePlayer () {
		List<PlayerData> availablePlayers = new List<PlayerData> ();

		for (int i = 0; i < playerData.Length; i++) {
			if(!IStore.IsPurchased(playerData [i].storeId))
				availablePlayers.Add (playerData [i]);
		}

		// With no unowned character, Count is 0, so n is 0 and the list index below throws
		// ArgumentOutOfRangeException.
		int n = Random.Range (0, availablePlayers.Count);
		if (debug)
			Debug.Log ("UnlockRandomUniqueCharacter : " + availablePlayers [n].name);

		IStore.Buy (availablePlayers [n].storeId);
		SelectPlayer (availablePlayers [n].GetComponent <PlayerData> ());

		// Fires after SelectPlayer has saved the choice, so subscribers that read the last index
		// get the new character.
		if (OnPlayerPurchased != null)
			OnPlayerPurchased ();

		return availablePlayers [n].sprite;
	}

	public void SelectPlayer (PlayerData data) {
		// Stores the item's own index field, not its position in playerData; GetLastPlayerSprite
		// relies on the two matching.
		PlayerPrefs.SetString (KEY_LAST_PLAYER_ID, data.storeId);
		PlayerPrefs.SetInt (KEY_LAST_PLAYER_INDEX, data.index);
	}

}

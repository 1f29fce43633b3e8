/*
 * Runs the game as a state machine over a static string state. StartNewGame resets the level and
 * run stats and enters play. Update watches the player and, on death, pauses, stops recording and
 * offers an ad revive or the restart window. ShowRestartWindow banks the run's coins, saves and
 * stops. The static gameData comes from SaveController.Load in Start, so it must not be used
 * before that.
 */
using UnityEngine;
using SplatterSystem;

public class MainGameController : MonoBehaviour {
	public static MainGameController instance;
	public LevelController levelController;
	public CameraController cameraController;
	public ReplayRecorder replayRecorder;
	public VirtualJoystickController joystickController;
	public BitmapSplatterManager splatterManager;

	/// <summary>
	/// Run coins are stored in gameData.coins, so they are saved with the rest of the data, and
	/// they reset to 0 at each new game.
	/// </summary>
	[HideInInspector]
	public int coins {
		get {
			return gameData.coins;
		}
		set {
			gameData.coins = value;
		}
	}
	private GameObject    _player;
	private PlayerController _playerController;
	public static GameData gameData;
	public static string  state        = STATE_PAUSE;
	public const string   STATE_STOP  = "STATE_STOP";
	public const string   STATE_PLAY  = "STATE_PLAY";
	public const string   STATE_PAUSE = "STATE_PAUSE";
	/// <summary>
	/// Ad revives left in the current run; reset to 3 at each new game and whenever the run ends
	/// without a revive.
	/// </summary>
	private int availableAds = 3;
	void Awake () {
		Application.targetFrameRate = 60;
		instance = this;
		state = STATE_STOP;
	}

	void Start () {
		SaveController.instance.Load();
  }
	/// <summary>
	/// Update dereferences _playerController as soon as the state is play, so a player must have
	/// been set through setPlayer by then.
	/// </summary>
	public void StartNewGame () {
		levelController.ClearLevel ();
		levelController.CreateInitialPartOfLevel ();
		state       = STATE_PLAY;
		coins       = 0;
		gameData.kills = 0;
		availableAds = 3;

		replayRecorder.StartRecording();

		UiController.instance.setCoins (coins);
    // A part unlocked since the last run gets a one-time bubble at its stored position, and then
    // the marker is cleared.
    if (gameData.newLevelPartId != null) {
      UiController.instance.ShowNewRoomBubble(gameData.newLevelPartPosition);
      gameData.newLevelPartId = null;
      gameData.newLevelPartPosition = 0;
    }

		// The tutorial panel appears only while no run has ended yet, because gameplays is
		// incremented in ShowRestartWindow.
		if (gameData.gameplays == 0) {
			EventController.TriggerEvent(Events.SHOW_TUTORIAL_PANEL);
		}
		
	}
	public void Stop () {
		levelController.ClearLevel ();
		state       = STATE_STOP;
	}
	public void StopAndExitToMenu() {
		Stop ();
		UiController.instance.ShowMainMenu ();
	}
	public void ExitToMenu () {
		UiController.instance.ShowMainMenu ();
	}
	public void setPlayer(GameObject player) {
		_player = player;
		if (_player != null) {
			_playerController = 
				_player.GetComponent <PlayerController>();
			_playerController.joystickController = joystickController;
			cameraController.SetPlayer (_player);

			ReplayCameraController r = replayRecorder.gameObject.GetComponent<ReplayCameraController>();
			if (r != null) {
				r.SetPlayer (_player);
			}

		}

	}
	/// <summary>
	/// Only the play state does any work; pause and stop wait for UI calls to change the state.
	/// </summary>
	void Update () {
		switch (state) {
		  case STATE_PLAY:
			  if (!_playerController.alive) {
				  state = STATE_PAUSE;

				  replayRecorder.StopRecording();

					// With 3 ads per run, a player can be revived at most three times before the
					// restart window is forced.
					if (AdvertController.instance.IsAdAvailable() && availableAds > 0) {
						UiController.instance.ShowReviveWindow();
					} else {
						availableAds = 3;
						ShowRestartWindow();
					}
			  }
			  break;
		  case STATE_PAUSE:
			  break;
		  case STATE_STOP:
			  break;
		}
	}
	void OnApplicationQuit() {
		Debug.Log ("OnApplicationQuit");
		SaveController.instance.Save ();
	}

	public void pauseGame() {
		Debug.Log ("MC::pauseGame");
		Time.timeScale = 0;
		state = STATE_PAUSE;
		UiController.instance.ShowPauseWindow ();
	}
	/// <summary>
	/// The high score and total are updated before the result window reads gameData, and the save
	/// happens before Stop clears the level. For example, 30 coins against a high score of 25 sets
	/// the high score to 30 and adds 30 to the total.
	/// </summary>
	public void ShowRestartWindow() {
		bool newHighScore = (gameData.coins > gameData.highScore);
		if (newHighScore) {
			gameData.highScore = gameData.coins;
		}
		gameData.totalCoins += gameData.coins;
		gameData.gameplays++;
		UiController.instance.setFinalResult (gameData, newHighScore);
		GooglePlayManager.instance.IncreaseAchievementCoins (gameData.coins);
		GooglePlayManager.instance.IncreaseAchievementKills (gameData.kills);
		UiController.instance.ShowRestartWindow ();
		SaveController.instance.Save ();
		Stop ();
	}
	public void unPauseGame() {
		Time.timeScale = 1;
		state = STATE_PLAY;
		UiController.instance.HidePauseWindow ();
	}
	public void CloseAllWindowsAndRestart() {
		UiController.instance.HideMainMenu();
		UiController.instance.HideCollectionsWindow ();
		UiController.instance.HideCollectionProfileWindow ();
		RestartGame ();
	}
	public void RestartGame () {
		UiController.instance.HideRestartWindow ();
		StartNewGame ();
	}
	/// <summary>
	/// The counter drops as soon as the ad is shown. ShowAdSuccess then revives the player, and
	/// ShowAdError ends the run.
	/// </summary>
	public void RevivePlayerWithAd() {
		UiController.instance.HideReviveWindow();

		if (AdvertController.instance.IsAdAvailable ()) {
			AdvertController.instance.ShowAd (ShowAdSuccess, ShowAdError);
			availableAds--;
		} else {
			availableAds = 3;
			ShowRestartWindow();
		}
	}
	void ShowAdSuccess() {
		revivePlayer ();
	}
	void ShowAdError() {
		ShowRestartWindow();
	}
	/// <summary>
	/// Moves the player to the current level part's respawn point, or leaves it in place when that
	/// point is null, then revives it and resumes play.
	/// </summary>
	void revivePlayer() {
		Debug.Log("going to revive player");
		if (this._player == null || this._playerController == null) {
			Debug.Log("revive :: no player");
			return;
		}

		GameObject levelPart = this._playerController.currentLevelPart;

		if (levelPart == null) {
			Debug.Log("no level part");
		}

		LevelPartController partController = levelPart.GetComponent<LevelPartController>();
		if (partController == null) {
			Debug.Log("no partController "); 
		}

		Transform spawnPoint = partController.getRespawnPoint();
		if (spawnPoint == null) {
			Debug.Log("no spawnPoint ");
			spawnPoint = this._player.transform;
		}

		this._player.transform.position = spawnPoint.position;
		this._player.transform.rotation = Quaternion.identity;
		this._playerController.Revive ();
		state = STATE_PLAY;
 	}

	public void AddCoin() {
		this.coins++;

		UiController.instance.setCoins (this.coins);
	}
	public void AddKill() {
		gameData.kills++;
	}
	/// <summary>
	/// Only coin-type products add coins; other types just show the completion window.
	/// </summary>
	public void completePurchase(string productId) {
		ShopItemData rewardItem = MainConfig.instance.shopData.GetShopItem(productId);
		if (rewardItem == null) {
			Debug.Log("unknown item " + productId);

			return;
		}
		if (rewardItem.type == ShopItemData.TYPE_COINS) {
			gameData.totalCoins += rewardItem.rewardCoins;
		}
		UiController.instance.ShowPurchaseCompleteWindow (rewardItem);
	}
	public void AddShareCoins() {
		Debug.Log ("old = " + gameData.totalCoins);
		gameData.totalCoins += 20;
		Debug.Log ("new = " + gameData.totalCoins);
	}
	public void CompleteAdForCoins() {
		ShopItemData rewardItem = MainConfig.instance.shopData.GetShopItem("advert");
		if (rewardItem == null) {
			Debug.Log("unknown item advert");

			return;
		}
		if (rewardItem.type == ShopItemData.TYPE_ADVERT) {
			gameData.totalCoins += rewardItem.rewardCoins;
		}
		UiController.instance.ShowPurchaseCompleteWindow (rewardItem);

	}

	/// <summary>
	/// Does nothing unless a part can be generated and the total covers the chest price. For
	/// example, 150 coins at price 100 leaves 50, and a random part is added, saved and shown.
	/// </summary>
	public void OpenChest() {
		if (IsChestOpenAvailable()) {
			gameData.totalCoins -= Constants.CHEST_PRICE;
			string reward = levelController.GenerateRandomPart();

			gameData.AddLevelPart(reward);

			SaveController.instance.Save();
			UiController.instance.SetChestOpenResult (reward);
		}
	}
	/// <summary>
	/// Needs a ready, still-locked collection. A positive price must be covered by the total,
	/// otherwise nothing changes; a price of 0 or less unlocks for free.
	/// </summary>
	public void UnlockLastCollectionPart(CollectionData collection) {
		if (!collection.IsUnlocked() && collection.IsReadyForUnlock()) {
			if (collection.unlockPrice > 0) {
				if (gameData.totalCoins >= collection.unlockPrice) {
					gameData.totalCoins -= collection.unlockPrice;
				} else {
					return;
				}
			}

			string unlockedPart = collection.unlockedPart.id;
			gameData.AddLevelPart(unlockedPart);

			SaveController.instance.Save();
			UiController.instance.SetChestOpenResult(unlockedPart);
		}
	}
	/// <summary>
	/// Adds every locked part id at once and saves; the loop after that only logs the resulting
	/// list.
	/// </summary>
	public void UnlockAllParts() {
		gameData.AddLevelParts(levelController.GetAllLockedPartsIds());

		SaveController.instance.Save();
	

		for (int i = 0; i < gameData.availableParts.Count; i++) {
			Debug.Log(gameData.availableParts[i]);
		}

	}
	public static bool GotEnoughCoinsForChest() {
		return MainGameController.gameData.totalCoins >= Constants.CHEST_PRICE;
	}
	public static bool IsChestOpenAvailable() {
		return instance.levelController.IsGenerationAvailable() && GotEnoughCoinsForChest();
	}
}

/*
 * Wires settings buttons to direct progress and account actions. These are deleting progress,
 * adding coins, unlocking all parts, resetting to a first-play state, preparing collections for
 * unlock and loading or saving through Google Play. Most actions that change game data call
 * SaveController.Save right after.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsWindowController : WindowController {
    public Button deleteProgressButton;
    public Button exitButton;
    public Button giveGoldButton;
    public Button unlockAllButton;
    public Button fistPlayButton;
    public Button prepareCollectionsButton;

    public Button onlineLoadButton;
    public Button onlineSaveButton;

    // Use this for initialization
    void Start () {
        exitButton.onClick.AddListener(OnExitClick);
        deleteProgressButton.onClick.AddListener(OnDeleteProgress);
        giveGoldButton.onClick.AddListener(OnGiveGoldClick);
        unlockAllButton.onClick.AddListener(OnUnlockAllClick);
        fistPlayButton.onClick.AddListener(OnFirstPlayButton);
        prepareCollectionsButton.onClick.AddListener(OnPrepareCollections);
        onlineLoadButton.onClick.AddListener(OnOnlineLoad);
        onlineSaveButton.onClick.AddListener(OnOnlineSave);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnExitClick() {
        Hide();
    }

    void OnDeleteProgress() {
        SaveController.instance.DeleteProgress();
    }

    void OnGiveGoldClick() {
        // The coins are added straight into the shared game data and persisted at once.
        MainGameController.gameData.totalCoins += 100000;
        SaveController.instance.Save();
    }

    void OnUnlockAllClick() {
        MainGameController.instance.UnlockAllParts();
        SaveController.instance.Save();
    }

    void OnFirstPlayButton() {
        // gameplays is zeroed before DeleteProgress runs.
        MainGameController.gameData.gameplays = 0;
        SaveController.instance.DeleteProgress();
    }

    void OnPrepareCollections() {
        CollectionsContainer cc = MainConfig.instance.collections;
        // Each collection is prepared in turn, and one Save follows the whole loop.
        for(int i=0;i<cc.collections.Count;i++) {
            cc.collections[i].PrepareForUnlock();
        }
        SaveController.instance.Save();
    }

    void OnOnlineLoad() {
        GooglePlayManager.instance.LoadGame();
    }

    void OnOnlineSave() {
        GooglePlayManager.instance.SaveGame();
    }
}

/*
 * Connects the game to Google Play Games: it signs the user in, keeps one binary save slot in sync
 * with the cloud and reports achievement progress. Start configures the platform with saved games
 * enabled, activates it and begins authentication. A cloud load starts only once both flagAuth and
 * flagLocalSave are true. Loading and saving each open the same slot asynchronously and then
 * continue through a chain of callbacks: open, then read or commit, then process. Save data is
 * MainGameController.gameData serialized with BinaryFormatter, and a cloud copy replaces the local
 * data only when GameData.Compare returns 1.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.SocialPlatforms;

public class GooglePlayManager : MonoBehaviour
{


    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one this static reference holds.
    /// </summary>
    public static GooglePlayManager instance;
    /// <summary>
    /// This class never sets this flag; CheckFlagsAndLoad needs it to be true before it loads.
    /// </summary>
    public bool flagLocalSave = false;
    public bool flagAuth = false;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        // The callback sets flagAuth whatever success is, so a failed sign-in still reaches
        // CheckFlagsAndLoad. LoadGame's own authenticated check then stops the load.
        Social.localUser.Authenticate((bool success) => {
            flagAuth = true;
            CheckFlagsAndLoad();
        });

    }

    /// <summary>
    /// Called from the authentication callback and also public, so whichever of the two flags is
    /// set last triggers the load.
    /// </summary>
    public void CheckFlagsAndLoad ()
    {
        if (flagLocalSave && flagAuth)
        {
             LoadGame();
        }
    }

    public void LoadGame ()
    {
        if (!Social.localUser.authenticated)
        {
           return;
        }

        var savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        if (savedGameClient != null)
        {

            // With ReadCacheOrNetwork a cached copy may be served. When versions conflict, the one
            // with the longest playtime wins. SaveGame opens the slot with the same settings, so
            // load and save work on one resolved slot.
            savedGameClient.OpenWithAutomaticConflictResolution(SAVE_FILE_NAME, DataSource.ReadCacheOrNetwork,
                    ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpened);

        }
        else
        {

        }
    }

    void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // The open call only resolves the slot; its bytes come from this second asynchronous
            // read.
            PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(game, OnSavedGameLoaded);
        }
        else
        {
        }
    }

    void OnSavedGameLoaded(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            ProcessCloudData(data);
        }
        else
        {

        }

    }

    void ProcessCloudData(byte[] cloudData)
    {
        // An empty slot has nothing to deserialize, so the local data stays as it is.
        if (cloudData.Length == 0)
        {
            return;
        }

        GameData tmpData = DataFromByte (cloudData);
        // Only a result of 1 adopts the cloud copy; any other result leaves the local gameData
        // untouched.
        int result = GameData.Compare( tmpData, MainGameController.gameData);
        if (result == 1)
        {
            MainGameController.gameData = tmpData;
        }


    }

    public void SaveGame()
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }

        var savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        if (savedGameClient != null)
        {
            savedGameClient.OpenWithAutomaticConflictResolution(SAVE_FILE_NAME, DataSource.ReadCacheOrNetwork,
                    ConflictResolutionStrategy.UseLongestPlaytime, OnSaveFileOpened);
        }
        else
        {

        }
    }

    private void OnSaveFileOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // The bytes are produced only after the slot is open, so they reflect gameData at that
            // moment and not at the time SaveGame was called.
            byte[] savedData = ByteFromData(MainGameController.gameData);
            // The builder sets no fields, so the commit writes the data without changing the
            // slot's metadata.
            SavedGameMetadataUpdate updatedMetadata = new SavedGameMetadataUpdate.Builder().Build();
            ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(game, updatedMetadata, savedData, SavedGameWritten);
        }
        else
        {

        }
    }

    void SavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
        } else
        {

        }
    }

    private byte[] ByteFromData(GameData data)
    {

        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, MainGameController.gameData);
        byte[] bytes = ms.ToArray();
        ms.Close();
        return bytes;
    }

    private GameData DataFromByte(byte[] source)
    {
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream(source);
        // The cast expects bytes written by ByteFromData. Content of any other type makes
        // Deserialize or the cast throw.
        GameData dataFromSerialize = (GameData)bf.Deserialize(ms);
        ms.Close();
        return dataFromSerialize;

    }

    public void IncreaseAchievementCoins (int value)
    {
        // Every tier receives the same increment, so one call advances all four coin achievements
        // together.
        ReportProgress("ACHIEVEMENT_ID_COINS_1", value);
        ReportProgress("ACHIEVEMENT_ID_COINS_2", value);
        ReportProgress("ACHIEVEMENT_ID_COINS_3", value);
        ReportProgress("ACHIEVEMENT_ID_COINS_4", value);
    }

    public void IncreaseAchievementRooms(int value)
    {
        ReportProgress("ACHIEVEMENT_ID_ROOMS_1", value);
        ReportProgress("ACHIEVEMENT_ID_ROOMS_2", value);
        ReportProgress("ACHIEVEMENT_ID_ROOMS_3", value);
        ReportProgress("ACHIEVEMENT_ID_ROOMS_4", value);
    }

    public void IncreaseAchievementKills(int value)
    {
        // The first kills tier is unlocked outright rather than incremented; only the other three
        // tiers count value.
        ReportSocialComplete ("ACHIEVEMENT_ID_KILLS_1");
        ReportProgress("ACHIEVEMENT_ID_KILLS_2", value);
        ReportProgress("ACHIEVEMENT_ID_KILLS_3", value);
        ReportProgress("ACHIEVEMENT_ID_KILLS_4", value);
    }

    public void IncreaseAchievementFamily(string type)
    {
       // Type strings other than the four cases below are ignored.
       switch (type)
        {
            case "granny":
                ReportSocialComplete ("ACHIEVEMENT_ID_FAMILY_GRANNY");
                break;
            case "granddaddy":
                ReportSocialComplete("ACHIEVEMENT_ID_FAMILY_GRANDDADDY");
                break;
            case "mother":
                ReportSocialComplete("ACHIEVEMENT_ID_FAMILY_MOTHER");
                break;
            case "father":
                ReportSocialComplete("ACHIEVEMENT_ID_FAMILY_FATHER");
                break;
        }
    }

    private void ReportSocialComplete (string type)
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }

        // A progress of 100 marks the achievement as complete; the callback's result is ignored.
        Social.ReportProgress(type, 100, (bool success) => {
            });



    }

    private void ReportProgress (string type, int value)
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }

        // The increment is added to the progress Play Games already stores, so value is a step,
        // not a total.
        PlayGamesPlatform.Instance.IncrementAchievement(type, value, (bool success) => {

        });

    }

    /// <summary>
    /// The name of the single cloud slot that both LoadGame and SaveGame open.
    /// </summary>
    private static string SAVE_FILE_NAME = "swiporg_save";

}

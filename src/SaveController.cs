/*
 * Keeps GameData in a binary file under the persistent data path and mirrors it through
 * GooglePlayManager. Load falls back to fresh data when the file is missing or cannot be read, and
 * then signals that the local load is done.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Xml.Serialization;

public class SaveController : MonoBehaviour {

	public static SaveController instance;

	void Awake () {
		instance = this;
	}

	public void Load() {
		if (File.Exists(Application.persistentDataPath + "/gameData.dat")) {
			try {
				BinaryFormatter bf = new BinaryFormatter ();
				using FileStream file = File.Open (Application.persistentDataPath + "/gameData.dat", FileMode.Open);
				MainGameController.gameData = (GameData)(bf.Deserialize(file));
				// Runs before the data is used, so null or empty lists in the loaded data are
				// rebuilt.
				MainGameController.gameData.checkAndPrepare();
				file.Close();
			} catch (System.Exception e) {
				Debug.Log("can't load got "+e);
				MainGameController.gameData = new GameData();
			}
		} else {
			MainGameController.gameData = new GameData ();
		}

		GooglePlayManager.instance.flagLocalSave = true;
		GooglePlayManager.instance.CheckFlagsAndLoad ();

	}
	public void Save() {
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(Application.persistentDataPath + "/gameData.dat");
		bf.Serialize (file, MainGameController.gameData);
		file.Close ();

		GooglePlayManager.instance.SaveGame();
	}
	/// <summary>
	/// Replaces all progress with the defaults and writes them over both the local file and the
	/// remote save.
	/// </summary>
	public void DeleteProgress() {
		MainGameController.gameData = new GameData();
		Save();
	}
}

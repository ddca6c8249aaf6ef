using System.IO;
using UnityEngine;

/// <summary>
/// Keeps PlayerSaveData as JSON in a file under Application.persistentDataPath.
/// </summary>
public static class SaveLoadData
{
    const string FILE_NAME = "PlayerSaveData.json";

    static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
    }

    public static void SaveData(PlayerSaveData data)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonUtility.ToJson(data));
    }

    /// <summary>
    /// The saved data, or a new PlayerSaveData (no PlayerName yet) when nothing was saved.
    /// </summary>
    public static PlayerSaveData LoadData()
    {
        if (!File.Exists(FilePath))
            return new PlayerSaveData();
        return JsonUtility.FromJson<PlayerSaveData>(File.ReadAllText(FilePath));
    }
}

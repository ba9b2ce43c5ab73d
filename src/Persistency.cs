/*
 * Reads and writes the whole PlayerData in one JSON file. Load gives a new PlayerData when no file
 * exists, with its lists still null.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the PlayerData as JSON in a file of Application.persistentDataPath.
/// </summary>
public static class Persistency
{
    static string FilePath()
    {
        return Path.Combine(Application.persistentDataPath, "playerData.json");
    }

    public static PlayerData Load()
    {
        if (!File.Exists(FilePath()))
            return new PlayerData();

        return JsonUtility.FromJson<PlayerData>(File.ReadAllText(FilePath()));
    }

    public static void Save(PlayerData data)
    {
        // Replaces the whole file on every save.
        File.WriteAllText(FilePath(), JsonUtility.ToJson(data));
    }

    public static void Delete()
    {
        if (File.Exists(FilePath()))
            File.Delete(FilePath());
    }
}

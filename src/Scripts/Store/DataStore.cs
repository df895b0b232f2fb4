/*
 * Save data asset holding level and exp. Instance finds a loaded DataStore lazily.
 * LoadFromJSONorDefault replaces it, either from the save file or with a copy of the given
 * template. SaveToJSON writes this object's fields to the save file. The file content passes
 * through EncryptorDecryptor both ways, and the version suffix is part of the file name.
 */
using UnityEngine;
using System.IO;
using System.Linq;


[CreateAssetMenu(fileName = "DataStore", menuName = "Data/DataStore", order = 0)]
public class DataStore : ScriptableObject
{
    /// <summary>
    /// Changing this suffix changes the file name, so saves under the old one are no longer read.
    /// </summary>
    private static string version = "_0";
    public int level;
    public int exp;

    static DataStore _instance;
    public static DataStore Instance
    {
        get
        {
            // Unity's bool check is false for destroyed objects too, so a destroyed instance
            // triggers a new search; it yields null if no DataStore is loaded.
            if (!_instance)
            {
                _instance = Resources.FindObjectsOfTypeAll<DataStore>().FirstOrDefault();
            }
            return _instance;
        }
    }


    public static void LoadFromJSONorDefault(DataStore temple)
    {
        string filepath = Utility.SavedDataPath("DataStore" + version);
        if (File.Exists(filepath))
        {
            LoadFromJSON(filepath);
        }
        else
        {
            Debug.Log("LoadDefault , file not exist" + filepath);
            InitializeFromDefault(temple);
        }
    }

    static void InitializeFromDefault(DataStore settings)
    {
        _instance = Instantiate(settings);
        // The copy is hidden, is not saved with the scene, and is not unloaded with unused assets.
        _instance.hideFlags = HideFlags.HideAndDontSave;
    }

    static void LoadFromJSON(string path)
    {
        Debug.Log("LoadFromJSON " + path);
        if (_instance)
        {
            // The old instance is destroyed before it is replaced.
            DestroyImmediate(_instance);
        }
        _instance = ScriptableObject.CreateInstance<DataStore>();
        string json = File.ReadAllText(path);
        // The same function is used on load and save, so the transform must undo itself.
        json = EncryptorDecryptor.EncryptDecrypt(json);
        // Only fields present in the JSON are overwritten; missing ones keep CreateInstance
        // defaults, 0 for level and exp.
        JsonUtility.FromJsonOverwrite(json, _instance);
        _instance.hideFlags = HideFlags.HideAndDontSave;
    }

    public void SaveToJSON()
    {
        string filepath = Utility.SavedDataPath("DataStore" + version);
        Debug.LogFormat("Saving DataStore to {0}", filepath);
        string json = JsonUtility.ToJson(this);
        json = EncryptorDecryptor.EncryptDecrypt(json);
        FileInfo fInfo = new FileInfo(filepath);
        // Creates the save folder if needed; an existing folder is left as is.
        fInfo.Directory.Create();
        File.WriteAllText(filepath, json);
    }
}

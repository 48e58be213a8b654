/*
 * Loads a JSON file of key and value pairs from StreamingAssets into a dictionary during the first
 * instance's Awake, then answers lookups by key. Later instances destroy their own object, so the
 * first one persists across scene loads and stays in the static instance field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO; // File writing and reading

[System.Serializable]
public class LocalizationData
{
    public LocalizationItem[] items;
}

[System.Serializable]
public class LocalizationItem
{
    public string key;
    public string value;
}

public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager instance;

    public string LanguageFile;
    public string DebugKey = string.Empty;

    private Dictionary<string, string> localizedText;
    private bool DataFinishedLoading = false;

    private void Awake()
    {
        //This is opposite to the steam manager and won't support being dropped into a new scene
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            LoadLocalizedText(LanguageFile);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

    }

    public void LoadLocalizedText(string filename)
    {
        localizedText = new Dictionary<string, string>();
        
        // A name without "json" anywhere in it gets the extension appended, so "English" becomes
        // "English.json".
        if (!filename.Contains("json"))
        {
            filename += ".json";
        }
        string path = Path.Combine(Application.streamingAssetsPath, filename);
        if (File.Exists(path))
        {
            string dataAsJson = File.ReadAllText(path);
            LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(dataAsJson);

            for (int i = 0; i < loadedData.items.Length; i++)
            {
                // Literal backslash-n pairs in values become real line breaks; Dictionary.Add
                // throws on a repeated key.
                localizedText.Add(loadedData.items[i].key, loadedData.items[i].value.Replace("\\n", "\n"));
            }

            Debug.Log("Localisation Data Loaded, Found a total of: " + localizedText.Count + " entries.");
        }
        else
        {
            Debug.LogError("Could not find Localization File. DO SOMETHING!");
        }

        // This is set even when the file is missing, so it marks that loading was attempted, not
        // that any entries exist.
        DataFinishedLoading = true;
    }

    public bool GetIsFinishedLoading()
    {
        return DataFinishedLoading;
    }

    public string GetLocalizedValue(string key)
    {
        // An unknown key comes back as the key itself with DebugKey in front, so a missing entry
        // shows up on screen as its key.
        string result = DebugKey + key;
        if (localizedText.ContainsKey(key))
        {
            result = localizedText[key];
        }

        return result;
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Answers text keys in the language saved under the LANGUAGE pref. The tables are read from
/// Resources/Languages on first use, so no scene needs to hold the manager.
/// </summary>
[System.Serializable]
public class LocalizationManager
{
    static LocalizationManager instance;

    public List<Language> languages = new List<Language>();

    public static LocalizationManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = JsonUtility.FromJson<LocalizationManager>(Resources.Load<TextAsset>("Languages").text);
            }
            return instance;
        }
    }

    /// <summary>
    /// The saved language's number; a missing pref gives 0, English.
    /// </summary>
    public static int thisIsTheChoosenLanguage
    {
        get { return PlayerPrefs.GetInt("LANGUAGE"); }
    }

    /// <summary>
    /// Read at each call, so a language saved a moment ago answers at once. An unknown key
    /// answers with the key itself.
    /// </summary>
    public string GetText(string key)
    {
        Language language = languages.Find(l => l.languageID == thisIsTheChoosenLanguage);
        TextKeyValue text = language.textKeyValueList.Find(t => t.key == key);
        return text != null ? text.value : key;
    }
}

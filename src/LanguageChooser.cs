/*
 * A language selection screen. The save button stays disabled until a language is picked. Picking
 * one stores it under LANGUAGE and sets ISLANGUAGECHOOSEN, which LevelLoader reads in scene 0.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LanguageChooser : MonoBehaviour
{
    public Button saveButton;
    public TextMeshProUGUI chooseLanguageText;
    public TextMeshProUGUI buttonText;

    void Start()
    {
        saveButton.interactable = false;
        chooseLanguageText.text = LocalizationManager.Instance.GetText("CHOOSE_LANGUAGE");
        buttonText.text = LocalizationManager.Instance.GetText("SAVE");
    }

    /// <summary>
    /// The language number is stored as given, with no range check here.
    /// </summary>
    public void ChoosenLanguage(int language)
    {
        PlayerPrefs.SetInt("LANGUAGE", language);
        PlayerPrefs.SetInt("ISLANGUAGECHOOSEN", 1);
        chooseLanguageText.text = LocalizationManager.Instance.GetText("CHOOSE_LANGUAGE");
        buttonText.text = LocalizationManager.Instance.GetText("SAVE");
        saveButton.interactable = true;
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns this toggle on only when its language number matches the chosen language.
/// </summary>
public class ThisIsTheChoosenButton : MonoBehaviour
{
    private Toggle toggle;

    public int language;

    /// <summary>
    /// Checked once at start; later language changes do not update the toggle.
    /// </summary>
    void Start()
    {
        toggle = GetComponent<Toggle>();

        // Check if the current button is the chosen one based on language
        if (LocalizationManager.thisIsTheChoosenLanguage == language)
        {
            toggle.isOn = true;
        }
        else
        {
            toggle.isOn = false;
        }
    }
}

using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// This is to handle the main menu screen manly for turning on sound and turnig off sound through the characters
/// </summary>
public class LevelManagerTitleScreen : MonoBehaviour
{
    public AudioManager audioManager;
    public GameObject pauseCanvas;
    public GameObject pauseGreyCanvas;
    public GameObject appVerisonText;
    private bool isPauseMenuActive;
    
    // Start is called before the first frame update
    void Start()
    {        
        audioManager.Play("TitleScreenMusic");
    }

    public void StopMusic()
    {
        audioManager.Stop("TitleScreenMusic");
    }

    public void PauseMenu()
    {
        // Starts closed, so the first call opens the menu. Unlike the game screen, this never
        // changes timeScale.
        if (!isPauseMenuActive)
        {
            pauseCanvas.gameObject.SetActive(true);
            pauseGreyCanvas.gameObject.SetActive(true);
            appVerisonText.gameObject.SetActive(true);
            isPauseMenuActive = true;
        }
        else
        {
            pauseCanvas.gameObject.SetActive(false);
            pauseGreyCanvas.gameObject.SetActive(false);
            appVerisonText.gameObject.SetActive(false);
            isPauseMenuActive = false;

        }
    }

    
    
}

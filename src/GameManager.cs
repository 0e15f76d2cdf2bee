/*
 * Loads the tutorial flag from PlayerPrefs into a static and records the screen aspect once, for
 * other scripts such as CameraSize to read.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static bool showTutorial;

    bool isCamSizeSet;

    float screenHeight;
    float screenWidth;
    public static float aspect;

    
    

    void Awake()
    {

        
        // The first run stores 1, so the tutorial shows. After that, only a stored 0 hides it.
        if (!PlayerPrefs.HasKey("SHOW_TUTORIAL"))
        {
            
            PlayerPrefs.SetInt("SHOW_TUTORIAL", 1);
            showTutorial = true;
            
        }
        else
        {

            
            
            if (PlayerPrefs.GetInt("SHOW_TUTORIAL") == 0)
            {
                showTutorial = false;
            }
            else
            {
                showTutorial = true;
            }
            
           
        }
        
        
        // isCamSizeSet belongs to the instance, so this guard only skips recomputing within the
        // same object.
        if (isCamSizeSet) return;
        CamSize();
        
        
    }

    void CamSize()
    {
        screenHeight = Screen.height;
        screenWidth = Screen.width;
        aspect = screenWidth / screenHeight;
        isCamSizeSet = true;
    }
   
}

/*
 * Loads scenes asynchronously while a slider shows progress. In scene 0 it moves on at once: to
 * scene 2 if no language has been chosen yet, otherwise to scene 1. LoadLevel resets the time
 * scale, shows the load panel and fades the master mixer down while the scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelLoader : MonoBehaviour
{
    public Slider slider;

    public GameObject loadPanel;

    public AudioMixerGroup masterMixer;

    float volumeDrop;

    // Start is called before the first frame update
    void Start()
    {

        

        if(SceneManager.GetActiveScene().buildIndex == 0)
        {
            // GetInt returns 0 for a missing key, so a first run counts as no language chosen.
            if(PlayerPrefs.GetInt("ISLANGUAGECHOOSEN") == 0)
            {
                StartCoroutine(LoadAsynchronously(2));
                
            }
            else
            {
                StartCoroutine(LoadAsynchronously(1));
            }
        }

        
    }

    public void LoadLevel(int sceneIndex)
    {

        // The time scale carries over into the next scene, so it is set back to 1 here.
        Time.timeScale = 1;
        loadPanel.SetActive(true);
        StartCoroutine(MasterVolume());
        StartCoroutine(LoadAsynchronously(sceneIndex));

    }

    IEnumerator LoadAsynchronously(int sceneIndex)
    {
        



        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneIndex);

        while (!operation.isDone)
        {
            // Loading reports progress only up to 0.9, so dividing by 0.9 lets the bar reach full.
            // For example, 0.45 shows as 0.5.
            slider.value = Mathf.Clamp01(operation.progress / 0.9f);
            yield return null;
        }

    }

    IEnumerator MasterVolume()
    {
        // volumeDrop starts at 0 and falls 20 dB per frame through -20, -40, -60 and -80, then
        // stops.
        while(volumeDrop > -80)
        {
            volumeDrop -= 20;
            masterMixer.audioMixer.SetFloat("masterVolume", volumeDrop);

            yield return null;
        }
        
    }
}

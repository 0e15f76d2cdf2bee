/*
 * Sends one Game_Launched custom event to Unity Analytics when this object's Start runs.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class FirstSceneAnalytics : MonoBehaviour
{
    
    void Start()
    {
        Analytics.CustomEvent("Game_Launched");
    }
}

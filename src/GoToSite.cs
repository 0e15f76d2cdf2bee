/*
 * Opens links: GoSite opens any URL it is given, and RateUs opens a fixed store link.
 */
using UnityEngine;

public class GoToSite : MonoBehaviour
{
    public void GoSite(string url)
    {
        Application.OpenURL(url);
    }

    public void RateUs()
    {
        Application.OpenURL("market://details?id=com.BelraVo.ClickRush");
    }
}

/*
 * Shows the on-screen tutorial hints. ShowPointers turns on the panel and waits firstDelay. It
 * then runs FlashFirst, which blinks the top arrow, the match text and the object tagged TutArrow
 * while coroutineRunning is true. After secondDelay it clears that flag, which ends the loop, and
 * hides the hints. StartFromOutSide and TryAgain are public entry points that show localized
 * feedback based on the static timesTried, which Spawner also reads to pace its tutorial spawns.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// Static counter shared with Spawner; the shown code here only reads it.
    /// </summary>
    public static int timesTried = 0;

    public GameObject tutorialPanel;
    public GameObject topArrow;
    public GameObject matchText;
    public GameObject bottomArrow;
    public GameObject signArrow;
    public GameObject movingArrow;
    public GameObject greatTextObject;
    public float firstDelay;
    public float secondDelay;
    public TextMeshProUGUI greatText;
    /// <summary>
    /// Loop flag for FlashFirst; ShowPointers sets and clears it, and clearing it is what ends the
    /// blinking.
    /// </summary>
    private bool coroutineRunning;

    // Start is called before the first frame update
    void Start()
    {
        if (GameManager.showTutorial)
        {
            StartCoroutine(ShowPointers());
        }
    }

    // Called from OutSide. AfterAd Activity
    public void StartFromOutSide()
    {
        // A timesTried of 1 to 3 gives rising praise. A value of 4 shows the final message and
        // stores SHOW_TUTORIAL as 0 in PlayerPrefs. Any other value, including 0, only turns the
        // tutorial off.
        switch (timesTried)
        {
            case 1:
                greatTextObject.SetActive(true);
                greatText.text = LocalizationManager.Instance.GetText("GOOD");
                break;
            case 2:
                greatTextObject.SetActive(true);
                greatText.text = LocalizationManager.Instance.GetText("GREAT");
                break;
            case 3:
                greatTextObject.SetActive(true);
                greatText.text = LocalizationManager.Instance.GetText("AWESOME");
                break;
            case 4:
                greatTextObject.SetActive(false);
                // Turning the object off then on makes its enable-time behaviour run again even if
                // it was already showing.
                greatTextObject.SetActive(true);
                greatText.text = LocalizationManager.Instance.GetText("YOU_GOT_THIS");
                GameManager.showTutorial = false;
                PlayerPrefs.SetInt("SHOW_TUTORIAL", 0);
                break;
            default:
                GameManager.showTutorial = false;
                break;

        }
        // Because case 0 clears showTutorial, pointers in practice reappear only after tries 1 and
        // 2.
        if (GameManager.showTutorial && timesTried <= 2)
        {
            StartCoroutine(ShowPointers());
        }
        else
        {
            StopCoroutine(ShowPointers());
        }
    }

    public void TryAgain()
    {
        greatTextObject.SetActive(false);
        greatTextObject.SetActive(true);
        greatText.text = LocalizationManager.Instance.GetText("TRY_AGAIN");

        if (GameManager.showTutorial && timesTried <= 2)
        {
            StartCoroutine(ShowPointers());
        }
    }

    public IEnumerator ShowPointers()
    {
            tutorialPanel.SetActive(true);
            yield return new WaitForSeconds(firstDelay);
            greatTextObject.SetActive(false);
            // Looked up by tag on each run because Spawner instantiates the arrow at runtime under
            // the tutorial fruit.
            movingArrow = GameObject.FindGameObjectWithTag("TutArrow");
            if (movingArrow != null) // start flashing thingys
            {
                movingArrow.SetActive(false);
            }
            coroutineRunning = true;
            StartCoroutine(FlashFirst());

            // A blink cycle lasts 0.6 s, so a secondDelay of 3 s gives about five cycles.
            yield return new WaitForSeconds(secondDelay);
            coroutineRunning = false;
            StopCoroutine(FlashFirst());
            topArrow.SetActive(false);
            matchText.SetActive(false);
            if (movingArrow != null) // end flashing thingys
            {
                movingArrow.SetActive(false);
            }
    }

    private IEnumerator FlashFirst()
    {
        while (coroutineRunning)
        {
            topArrow.SetActive(true);
            matchText.SetActive(true);
            if (movingArrow != null) // start flashing thingys
            {
                movingArrow.SetActive(true);
            }
            // The arrow is on for 0.4 s and off for 0.2 s; matchText stays on until ShowPointers
            // hides it.
            yield return new WaitForSeconds(0.4f);
            if (movingArrow != null)
            {
                movingArrow.SetActive(false);
            }
            topArrow.SetActive(false);
            yield return new WaitForSeconds(0.2f);
        }
    }
}

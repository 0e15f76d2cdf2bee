/*
 * Hides the GameObject this component sits on whenever DeactivateGameOverCanvas is called.
 */
using UnityEngine;

public class DeactivateCanvas : MonoBehaviour
{
    public void DeactivateGameOverCanvas()
    {
        gameObject.SetActive(false);
    }
}

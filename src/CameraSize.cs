/*
 * Picks the orthographic camera size from the aspect that GameManager stores, with narrower
 * screens getting a larger size. For example, 0.46 gives 5.4, 0.56 gives 4.8 and 0.75 gives 4.3.
 * An aspect of exactly 0.49 or 0.63 matches no branch and keeps the scene's size.
 */
using UnityEngine;

public class CameraSize : MonoBehaviour
{
    private Camera cam;
    // Start is called before the first frame update
    void Start()
    {
        cam = GetComponent<Camera>();

        if (GameManager.aspect < 0.4900f)
        {
            cam.orthographicSize = 5.4f;
            
        }
        else if (GameManager.aspect > 0.4900f && GameManager.aspect < 0.6300f)
        {
            cam.orthographicSize = 4.8f;
        }
        else if (GameManager.aspect > 0.6300f)
        {
            cam.orthographicSize = 4.3f;
        }
    }

    
}

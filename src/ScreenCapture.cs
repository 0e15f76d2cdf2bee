using UnityEngine;
using UnityEngine.UI;

public class ScreenCapture : MonoBehaviour
{
    bool grab = false;
    public SpriteRenderer m_Display;
    public GameObject snapPanel;
    

    private Sprite mySprite;
    private float snapWidth;
    private float snapHeight;

    void Update()
    {
        if (Input.GetKeyDown( KeyCode.Space ))
        {
            grab = true;
        }
    }

    /// <summary>
    /// OnPostRender runs on a camera's GameObject after that camera renders, so ReadPixels sees the
    /// finished frame.
    /// </summary>
    void OnPostRender()
    {
        if ( grab )
        {
            Texture2D snap = new Texture2D(1440, 1440, TextureFormat.RGB24, false);
            // Reads a square of Screen.width per side from the bottom-left corner. The sprite
            // covers the same square at 1000 pixels per unit.
            snap.ReadPixels( new Rect(0, 0, Screen.width, Screen.width), 0, 0, false);
            snap.Apply();
            mySprite = Sprite.Create(snap, new Rect(0, 0, Screen.width, Screen.width), new Vector2(0.5f, 0.5f), 1000.0f);

            if (m_Display != null)
            {
                m_Display.sprite = mySprite;
            }
            
            // Cleared so each Space press captures only one frame.
            grab = false;
        }

    }
}

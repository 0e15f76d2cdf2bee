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
            // The previous capture is released before the next one takes its place.
            if (mySprite != null)
            {
                Destroy(mySprite.texture);
                Destroy(mySprite);
            }
            int side = Mathf.Min(Screen.width, Screen.height);
            Texture2D snap = new Texture2D(side, side, TextureFormat.RGB24, false);
            // Reads a square of the screen's shorter side from the bottom-left corner. The sprite
            // covers the same square at 1000 pixels per unit.
            snap.ReadPixels( new Rect(0, 0, side, side), 0, 0, false);
            snap.Apply();
            mySprite = Sprite.Create(snap, new Rect(0, 0, side, side), new Vector2(0.5f, 0.5f), 1000.0f);

            if (m_Display != null)
            {
                m_Display.sprite = mySprite;
            }
            
            // Cleared so each Space press captures only one frame.
            grab = false;
        }

    }
}

using UnityEngine;

public class FallingFruits : MonoBehaviour
{
    public Sprite[] fruits;
    SpriteRenderer sr;
    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        sr.sprite = fruits[Random.Range(0, fruits.Length)];
        
    }
    /// <summary>
    /// Contact with any trigger destroys the fruit; no tag is checked.
    /// </summary>
    private void OnTriggerEnter2D()
    {
        Destroy(gameObject);
    }
}

/*
 * Moves a block down one unit on each game tick, easing the step over most of the tick. It also
 * tracks whether the block is inside the click area. Update starts another Move coroutine on every
 * frame in which Spawner.gameTick is true. Triggers tagged ClickZone set and clear isClickable,
 * and MonkeyZone reveals the monkey. OnDisable clears isClickable so the block starts unclickable
 * when it is enabled again.
 */
using EZ_Pooling;
using System.Collections;
using UnityEngine;

public class BlockMover : MonoBehaviour
{
    Vector3 targetPosition;
    [SerializeField] public bool isClickable;
    public int idNumber;
    public Transform particles;
    public Transform badParticles;
    public GameObject monkey;
    public GameObject redcross;

    public Color fruitColor;

    void OnEnable()
    {
        
        targetPosition = this.transform.position;
        // monkey and redcross are hidden together on each enable, and redcross is only touched
        // when monkey is set.
        if (monkey != null)
        {
            monkey.SetActive(false);
            redcross.SetActive(false);
        }
        


    }

    // Update is called once per frame
    void Update()
    {
        if (Spawner.gameTick == true)
        {
            StartCoroutine(Move());
        }
    }

    public IEnumerator Move()
    {
        float elapsedTime = 0f;
        // For example, a 1 s tick gives 0.95 s for the step.
        float lerpTime = Spawner.gameTickTime - (Spawner.gameTickTime / 20);
        // The target is one unit below wherever the block is when this step begins.
        targetPosition = new Vector3(this.transform.position.x, this.transform.position.y - 1, this.transform.position.z);

        while (elapsedTime < lerpTime)
        {      

            this.transform.position = Vector3.Lerp(this.transform.position, targetPosition, (elapsedTime / (lerpTime)));
            elapsedTime += Time.deltaTime;
            yield return null;
        }

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {     
            
            if (collision.tag == "ClickZone")
            {               
                isClickable = true;               
            }
        
        if (collision.tag == "MonkeyZone")
        {
            if (monkey != null)
            {
                monkey.SetActive(true);
            }
        }
          

    }

    private void OnTriggerExit2D(Collider2D collision)
    {       
                
            if (collision.tag == "ClickZone")
            {        
                isClickable = false;
            }
                      
    }

    void OnDisable()
    {
        isClickable = false;
    }

}

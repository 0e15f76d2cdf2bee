/*
 * Spawns the fruit prefab at a random drop zone every dropRate seconds, forever, because each
 * DropFruit coroutine starts the next one.
 */
using System.Collections;
using UnityEngine;

public class FruitDropper : MonoBehaviour
{
    public GameObject fruit;

    public GameObject[] dropZone;

    int firstDrop;

    public float dropRate = 1f;

    // Start is called before the first frame update
    void Start()
    {
        // firstDrop is picked once and never changes, so that zone is skipped for every drop, not
        // just the first.
        firstDrop = Random.Range(0, dropZone.Length);
        StartCoroutine(DropFruit());
    }

    IEnumerator DropFruit()
    {
        
        Instantiate(fruit, dropZone[RandomDropZone(firstDrop)].transform.position, Quaternion.identity);
        yield return new WaitForSeconds(dropRate);
        StartCoroutine(DropFruit());
    }

    private int RandomDropZone(int notThisZone)
    {
        int randomPos = Random.Range(0, dropZone.Length);
        // Rerolls until the index differs from the excluded one, so dropZone needs at least two
        // entries for this to finish.
        while(randomPos == notThisZone)
        {
            randomPos = Random.Range(0, dropZone.Length);
        }        

        return randomPos;
    }

}

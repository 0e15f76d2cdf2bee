/*
 * Returns this object to the EZ_Pooling pool time seconds after each activation instead of
 * destroying it, and the timer restarts each time the object is enabled again.
 */
using EZ_Pooling;
using System.Collections;
using UnityEngine;

public class DestroyGameObject : MonoBehaviour
{
    public float time;

    private void OnEnable()
    {
        StartCoroutine(Destroy());
    }

    public IEnumerator Destroy()
    {
        yield return new WaitForSeconds(time);
        EZ_PoolManager.Despawn(transform);
    }

}

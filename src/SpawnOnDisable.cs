using UnityEngine;
using EZ_Pooling;

public class SpawnOnDisable : MonoBehaviour
{
    public Transform particle;
    public Camera m_camera;
    public AudioManager audioManager;

    /// <summary>
    /// Fires on every disable, including pool despawn, so the particle and sound play whenever the
    /// heart is removed.
    /// </summary>
    private void OnDisable()
    {
        if (m_camera != null)
        {
            // Calculate the position in the UI and spawn particle
            Vector2 particlePosition = m_camera.ScreenToWorldPoint(transform.position);
            EZ_PoolManager.Spawn(particle, particlePosition, Quaternion.identity);

            // Play the heart disolve sound
            audioManager.Play("HeartDisolve");
        }
    }
}

/*
 * Destroys its object killTime seconds after Start, first spawning deathPrefab at its position
 * when one is set.
 */
using UnityEngine;

public class TimedDestruct : MonoBehaviour
{
    public float killTime;
    public GameObject deathPrefab;

    private void Start()
    {
        Invoke("Kill", killTime);
    }

    private void Kill()
    {
        if(deathPrefab != null)
        {
            Instantiate(deathPrefab, transform.position, Quaternion.identity);
        }

        Destroy(this.gameObject);
    }
}

/*
 * When it touches Death, moves to height 13 at a random whole x from -6 to 5.
 */
using UnityEngine;

public class RespawnPickup : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.tag == "Death")
        {
            transform.position = new Vector3(Random.Range(-6, 6), 13, 0);
        }
    }
}

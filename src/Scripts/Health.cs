/*
 * Holds hit points that Block and Projectile reduce through SendMessage. Falling to zero or below,
 * or touching a Death-tagged collider, calls Die, which spawns DeadPrefab if set, broadcasts OnDie
 * to the object and its children, and destroys it.
 */
using UnityEngine;

public class Health : MonoBehaviour
{
    public float currentHealth;
    public float maxHealth;
    public GameObject DeadPrefab;

    public void TakeDamage(float damage)
    {
        currentHealth -= damage;
        if(currentHealth <= 0)
        {
            Die();
        }
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.collider.tag == "Death"){
            Die();
        }
    }

    protected virtual void Die()
    {
        if (DeadPrefab != null)
        {
            Instantiate(DeadPrefab, transform.position, Quaternion.identity);
        }

        BroadcastMessage("OnDie", SendMessageOptions.DontRequireReceiver);
        Destroy(this.gameObject);

    }
}

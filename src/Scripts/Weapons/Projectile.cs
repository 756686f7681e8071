/*
 * Moves itself without physics, with gravity pulling on its velocity, and each frame casts ahead
 * on mask by one frame's travel to find a hit. A hit target whose tag is in damagingTags gets
 * TakeDamage with the Init damage. OnHit then spawns deathPrefab, deals splashDamage to tagged
 * colliders within splashRadius, and destroys the projectile. Subclasses can override Move and
 * OnHit.
 */
using System.Collections.Generic;
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public SpriteRenderer sprite;

    public float radius = 0.2f;

    protected Vector2 velocity;
    public float gravity;
    public LayerMask mask;
    public GameObject deathPrefab;
    public List<string> damagingTags = new List<string>();
    float damage;

    public float splashRadius;
    public float splashDamage;

    public void Init(Vector2 vel, float dmg)
    {
        velocity = vel;
        damage = dmg;
        if(velocity.x < 0)
        {
            sprite.flipX = true;
        }

    }
    // Update is called once per frame
    private void Update()
    {
        Move();
        DetectCollision();
    }

    protected virtual void Move()
    {
        transform.Translate(new Vector3(velocity.x, velocity.y, 0) * Time.deltaTime);
        velocity.y -= gravity * Time.deltaTime;
    }

    private void DetectCollision()
    {
        RaycastHit2D hit;
        Vector3 pos = transform.position;
        Debug.DrawRay(pos, velocity * velocity.magnitude);
        // Radii above 0.2 sweep a circle of that radius, and smaller ones use a plain ray.
        if (radius > 0.2f)
        {
            hit = Physics2D.CircleCast(pos, radius, velocity, velocity.magnitude * Time.deltaTime, mask);
        } else
        {
            hit = Physics2D.Raycast(pos, velocity, velocity.magnitude * Time.deltaTime, mask);
        }
        if (hit.collider != null)
        {

            if (damagingTags.Contains(hit.collider.tag))
            {
                hit.collider.SendMessage("TakeDamage", damage);
            }
            OnHit(hit);
        }
    }

    protected virtual void OnHit(RaycastHit2D hit)
    {
        if (deathPrefab != null)
        {
            Instantiate(deathPrefab, hit.point, Quaternion.identity);
        }
        if (splashRadius > 0)
        {
            // A directly hit target inside the radius is found here too, so it can take both
            // damage values.
            foreach (Collider2D col in Physics2D.OverlapCircleAll(hit.point, splashRadius, mask))
            {
                if (damagingTags.Contains(col.tag))
                {
                    Debug.Log("SPLASH");
                    col.SendMessage("TakeDamage", splashDamage);
                }
            }
        }
        Destroy(this.gameObject);
    }

}

/*
 * Fires projectiles while shoot is held, at most once per timeBetweenShots, and animates the
 * weapon with a walk bob and recoil. Fire mirrors the spawn offset and horizontal speed by the
 * facing direction and adds random vertical spread. Recoil shoves the gun, and the Lerp in Update
 * eases it back toward its rest or bob position.
 */
using UnityEngine;

public class Gun : MonoBehaviour
{
    public InputClass inputObject;
    public PlayerMovement movement;

    public Projectile bulletPrefab;

    public PlayerManager manager;

    public AudioClip shootSound;

    public float damage;

    public float timeBetweenShots;
    public Vector2 projectileVelocity;
    public float yDeviance;

    public Vector2 offset;

    private float nextShot;

    public Vector2 walkPosition;
    public float recoil = 0.5f;
    public float lerpSpeed;

    public SpriteRenderer sprite;
    private Vector3 normalPosition;

    void Start()
    {
        normalPosition = transform.localPosition;
        manager = GetComponentInParent<PlayerManager>();
        // PlayerManager creates this object in Awake, so it already exists by Start.
        inputObject = manager.inputInstance;
    }

    // Update is called once per frame
    void Update()
    {
        if (inputObject.Shoot)
        {
            Fire();
        }
        Vector3 bobPosition = normalPosition;
        if (movement.CurrentMoveSpeed > 0.3f)
        {
            bobPosition = new Vector3(walkPosition.x * movement.Direction, walkPosition.y, normalPosition.z);
        }

        transform.localPosition = Vector3.Lerp(transform.localPosition, bobPosition, lerpSpeed * Time.deltaTime);
        if (movement.WallStatus == 0)
        {
            sprite.flipX = movement.SpritesFlipped;
        } else
        {
            sprite.flipX = !movement.SpritesFlipped;
        }
    }

    public void Fire()
    {
        if (Time.time < nextShot)
        {
            return;
        }
        manager.PlayAudio(shootSound);
        nextShot = Time.time + timeBetweenShots;
        int mov = movement.Direction;
        Vector3 spawnOffset = new Vector3(offset.x, offset.y, 0);
        spawnOffset.x *= mov;
        Projectile clone = Instantiate(bulletPrefab, transform.position + spawnOffset, Quaternion.identity);
        // With projectileVelocity (20, 0), yDeviance 1 and Direction -1, the shot gets velocity
        // (-20, y) with y between -1 and 1, and the offset's x flips sign too.
        clone.Init(new Vector2((projectileVelocity.x * mov), projectileVelocity.y + Random.Range(-yDeviance, yDeviance)), damage);

        // The gun moves by +recoil on x when the sprite is flipped and by -recoil otherwise.
        if (sprite.flipX)
        {
            transform.localPosition = transform.localPosition + new Vector3(recoil, 0, 0);
        } else
        {
            transform.localPosition = transform.localPosition - new Vector3(recoil, 0, 0);
        }
    }
}

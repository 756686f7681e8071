/*
 * Makes the worn build hat bob. While the player moves faster than 0.3, it eases toward
 * walkPosition, mirrored on x by the facing direction; otherwise it eases back to its start
 * position. While the player is on a wall, its sprite is flipped opposite to the player's.
 */
using UnityEngine;

public class PlayerBuildHat : MonoBehaviour
{
    public PlayerManager manager;
    public PlayerMovement movement;
    public SpriteRenderer sprite;

    public Vector2 walkPosition;
    public float lerpSpeed;

    private Vector3 normalPosition;

    void Start()
    {
        movement = GetComponentInParent<PlayerMovement>();
        normalPosition = transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 bobPosition = normalPosition;
        if (movement.CurrentMoveSpeed > 0.3f)
        {
            bobPosition = new Vector3(walkPosition.x * movement.Direction, walkPosition.y, normalPosition.z);
        }

        transform.localPosition = Vector3.Lerp(transform.localPosition, bobPosition, lerpSpeed * Time.deltaTime);
        if (movement.WallStatus == 0)
        {
            sprite.flipX = movement.SpritesFlipped;
        }
        else
        {
            sprite.flipX = !movement.SpritesFlipped;
        }
    }
}

/*
 * Copies PlayerMovement state into Animator parameters each frame and fires the jump trigger from
 * the movement's OnJump event, which Start subscribes to.
 */
using UnityEngine;

public class PlayerAnimator : MonoBehaviour
{
    public PlayerMovement movement;
    public SpriteRenderer sprite;
    public Animator animator;

    public float wallJumpOffset;

    private void Start()
    {
        if(movement != null)
        {
            movement.OnJump += TriggerJump;
        }
    }

    private void Update()
    {
        if (animator == null || movement == null) { return; }
        animator.SetBool("grounded", movement.Grounded);
        animator.SetFloat("moveSpeed", Mathf.Abs(movement.CurrentMoveInput));
        animator.SetInteger("wall", movement.WallStatus);

        if (sprite != null)
        {
            if (movement.WallStatus != 0)
            {
                // On a wall the sprite shifts sideways by wallJumpOffset times WallStatus, so 0.2
                // and 1 give x = 0.2. Off the wall it returns to the origin.
                transform.localPosition = new Vector3(wallJumpOffset * movement.WallStatus, 0, 0);
                sprite.flipX = movement.SpritesFlipped;
            }
            else
            {
                transform.localPosition = new Vector3(0, 0, 0);
                sprite.flipX = movement.SpritesFlipped;
            }
        }
    }

    void TriggerJump()
    {
        if (animator != null)
        {
            animator.SetTrigger("jump");
        }
    }
}

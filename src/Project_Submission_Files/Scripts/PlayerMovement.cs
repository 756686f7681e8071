/*
 * Drives a 2D character from the move and jump values that InputClass reports each frame. Update
 * reads the input and calls Move. Move probes the collider's bottom, left and right edges with
 * short raycasts to set the grounded and wall flags, then applies ground, wall or air handling to
 * the Rigidbody2D velocity. Jump and WallJump share one cooldown timestamp, and WallJump briefly
 * locks horizontal control through LockMove and a delayed UnLockMove. Update also damages any
 * Block-tagged collider just above the head.
 */
using UnityEngine;
public delegate void ActionDelegate();
public enum Directions
{
    Up,
    Down,
    Left,
    Right,
}
public class PlayerMovement : MonoBehaviour
{
    public Rigidbody2D body;
    public Collider2D col;
    public InputClass inputInstance;
    [SerializeField]
    int direction = 1;
    public float CurrentMoveSpeed => Mathf.Abs(body.velocity.x);
    public float CurrentMoveInput => inputInstance.MoveInput;
    public Vector2 maxMoveSpeed;
    public float speed;
    public float acceleration;
    public float decceleration;
    public float inAirAcceleration;
    public float jumpForce;
    public float wallJumpForce;
    public bool Grounded => grounded;
    /// <summary>
    /// Negates the stored direction whenever either wall flag is set. During wall contact in the
    /// air, direction equals WallStatus, so this points away from the wall.
    /// </summary>
    public int Direction => WallStatus != 0 ? -direction : direction;
    public int WallStatus => wallLeft ? -1 : wallRight ? 1 : 0;

    private float nextJump;
    public ActionDelegate OnJump;
    bool moveLocked;
    bool grounded;
    bool wallLeft;
    bool wallRight;
    public LayerMask environmentMask;
    public bool SpritesFlipped => direction == -1;

    void Start()
    {

    }
    void Update()
    {
        float moveInput = inputInstance.MoveInput;
        bool jump = inputInstance.Jump;
        Move(moveInput, jump);

        // Casts 0.1 units upward from the top centre of the collider and sends TakeDamage with 300
        // to a Block-tagged hit.
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(transform.position.x, col.bounds.max.y), Vector2.up, 0.1f, environmentMask);
        if (hit.collider != null)
            if (hit.collider.tag == "Block")
                hit.collider.gameObject.SendMessage("TakeDamage", 300);
    }
    void Move(float moveInput, bool jump)
    {

        // Each edge is probed at two points moved 0.05 outward and 0.05 in from the corners, so
        // casts start just outside the collider and avoid the corners.
        Vector2 surface1PointA = new Vector2(col.bounds.min.x, col.bounds.min.y) + new Vector2(0.05f, -0.05f);
        Vector2 surface1PointB = new Vector2(col.bounds.max.x, col.bounds.min.y) + new Vector2(-0.05f, -0.05f);
        grounded = RaycastSurface(surface1PointA, surface1PointB, Vector2.down);

        Vector2 surface2PointA = new Vector2(col.bounds.min.x, col.bounds.min.y) + new Vector2(-.05f, .05f);
        Vector2 surface2PointB = new Vector2(col.bounds.min.x, col.bounds.max.y) + new Vector2(-.05f, -.05f);
        wallLeft = RaycastSurface(surface2PointB, surface2PointA, Vector2.left);

        Vector2 surface3PointA = new Vector2(col.bounds.max.x, col.bounds.min.y) + new Vector2(.05f, .05f);
        Vector2 surface3PointB = new Vector2(col.bounds.max.x, col.bounds.max.y) + new Vector2(.05f, -.05f);
        wallRight = RaycastSurface(surface3PointB, surface3PointA, Vector2.right);

        if (grounded)
        {
            if (moveInput > .2f)
                direction = 1;
            else if (moveInput < -.2f)
                direction = -1;
            if (Mathf.Abs(moveInput) > .2f)
            {
                if (!moveLocked)
                {
                    // Adds input times acceleration times frame time, clamped to plus or minus
                    // speed. For example, input 1, acceleration 50 and deltaTime 0.02 add 1 per
                    // frame.
                    float velocityX = Mathf.Clamp(body.velocity.x + moveInput * (acceleration * Time.deltaTime), -speed, speed);
                    body.velocity = new Vector2(velocityX, body.velocity.y);
                }

            }
            else
            {
                // Inputs inside the 0.2 dead zone stop horizontal motion immediately while
                // grounded.
                body.velocity = new Vector2(0, body.velocity.y);
            }
            if (jump)
                Jump();
        }
        else if (wallLeft || wallRight)
        {
            direction = WallStatus;
            if (jump)
            {
                // Pushes away from the wall with a steep upward part. After normalizing in
                // WallJump, (1, 3) becomes about (0.32, 0.95) times wallJumpForce.
                Vector2 wallJumpDirection = new Vector2((wallLeft) ? 1 : -1, 3f);

                // Clearing the flags makes WallStatus and Direction report no wall until the next
                // Move probes again.
                wallLeft = false;
                wallRight = false;
                WallJump(wallJumpDirection, .2f);
            }
            else
                body.velocity = new Vector2(moveLocked ? body.velocity.x : 0, body.velocity.y);
        }
        else
        {
            if (moveInput > .2f)
                direction = 1;
            else if (moveInput < -.2f)
                direction = -1;
            if (!moveLocked)
            {
                float velocityX = body.velocity.x + moveInput * (inAirAcceleration * Time.deltaTime);
                body.velocity = new Vector2(velocityX, body.velocity.y);
            }
        }
        // This clamp runs after every branch and bounds both axes, including jump and wall-jump
        // velocities, by maxMoveSpeed.
        body.velocity = new Vector2(Mathf.Clamp(body.velocity.x, -maxMoveSpeed.x, maxMoveSpeed.x), Mathf.Clamp(body.velocity.y, -maxMoveSpeed.y, maxMoveSpeed.y));
    }
    void Jump()
    {
        // Jump and WallJump share this 0.2-second cooldown through nextJump, so a held jump input
        // cannot refire every frame.
        if (nextJump > Time.time)
            return;
        OnJump?.Invoke();
        nextJump = Time.time + 0.2f;
        body.velocity = new Vector2(body.velocity.x, jumpForce);
    }
    void WallJump(Vector2 direction, float lockTime)
    {
        if (nextJump > Time.time)
            return;
        nextJump = Time.time + 0.2f;
        body.velocity = direction.normalized * wallJumpForce;
        LockMove(lockTime);
    }
    public bool RaycastSurface(Vector2 pointA, Vector2 pointB, Vector2 direction)
    {
        // Each probe is only 0.01 long, so a surface counts only when nearly touching. A hit from
        // either point returns true.
        RaycastHit2D hit = Physics2D.Raycast(pointA, direction, 0.01f, environmentMask);
        if (hit.collider != null)
            return true;
        hit = Physics2D.Raycast(pointB, direction, 0.01f, environmentMask);
        if (hit.collider != null)
            return true;
        return false;
    }
    public void LockMove(float lockTime)
    {
        // Invoke schedules UnLockMove after lockTime seconds, and each call schedules its own
        // unlock.
        Invoke(nameof(UnLockMove), lockTime);
        moveLocked = true;
    }
    public void UnLockMove()
    {
        moveLocked = false;
    }

}

/*
 * Player-dropped blocks fall under physics until they nearly stop or touch a resting block beside
 * them, then turn kinematic and snap to whole units. Each resting block lists the blocks that rest
 * on or cling to it, and destroying it makes that whole chain dynamic again, so stacks collapse
 * together. BlockSpawner calls Init just after instantiating. A falling block landing on a player
 * sends TakeDamage 101, and one hitting a build hat sends ResetPos.
 */
using System.Collections.Generic;
using UnityEngine;

public class Block : MonoBehaviour
{
    [SerializeField]
    private List<Block> dBlocks = new List<Block>();
    public List<Block> DependingBlocks { get { return dBlocks; } }
    public bool IsFalling { get { return !body.isKinematic; } }

    public Rigidbody2D body;
    public Collider2D col;
    private Collider2D spawningCollider;
    public AudioSource audio;

    public Block holdingBlock;
    public Block mainBlock;
    public LayerMask blockMask;

    public float velocityThreshold;
    /// <summary>
    /// Update will not freeze a block before this time, which gives a new or freed block 0.1 s to
    /// pick up speed.
    /// </summary>
    private float minTime;

    private bool collidingPlayer;

    public void Init(Collider2D playerCol, float initialVelocity)
    {
        spawningCollider = playerCol;
        Physics2D.IgnoreCollision(col, playerCol, true);
        // The block starts at least 10 units per second downward: a player falling at -4 gives
        // -10, and one falling at -15 gives -15.
        body.velocity = new Vector2(0, Mathf.Min(-10, initialVelocity));
        collidingPlayer = false;
    }

    private void Awake()
    {
        minTime = Time.time + 0.1f;
        // Awake runs inside Instantiate, before Init. The collider is off so that the overlap test
        // cannot find this block itself, and a block already in the spot lifts this one by a unit.
        col.enabled = false;
        if (Physics2D.OverlapBox(col.bounds.center, col.bounds.extents, 0, blockMask) != null)
        {
            transform.position += new Vector3(0, 1, 0);
            PositionBlock();
        }
        col.enabled = true;
    }

    private void Update()
    {
        // Collision with the spawning player returns once they are more than 1.5 units apart,
        // unless DisableMovement has already restored it.
        if (spawningCollider != null && !collidingPlayer && Vector3.Distance(transform.position, spawningCollider.transform.position) > 1.5f)
        {
            if (spawningCollider != null)
            {
                Physics2D.IgnoreCollision(col, spawningCollider, false);
            }
            collidingPlayer = true;
        }

        if (!body.isKinematic && minTime < Time.time)
        {
            if (body.velocity.magnitude < velocityThreshold)
            {
                Debug.Log("STILL");
                DisableMovement();
            }
        }

        if (!body.isKinematic)
        {
            CheckSurroundings();
        }
    }

    public void AddDBlock(Block b)
    {
        dBlocks.Add(b);
    }

    private void CheckSurroundings()
    {
        // Rays cast from just outside the top corners look for a neighbouring block, and left wins
        // when both hit.
        RaycastHit2D leftHit = Physics2D.Raycast(new Vector2(col.bounds.min.x - 0.01f, col.bounds.max.y), Vector2.left, 0.2f);

        RaycastHit2D rightHit = Physics2D.Raycast(new Vector2(col.bounds.max.x + 0.01f, col.bounds.max.y), Vector2.right, 0.2f);

        RaycastHit2D hit = new RaycastHit2D();
        if (leftHit.collider != null && leftHit.collider.tag == "Block")
        {
            hit = leftHit;
        }
        else if (rightHit.collider != null && rightHit.collider.tag == "Block")
        {
            hit = rightHit;
        }
        if (hit.collider != null)
        {
            Block target = hit.collider.GetComponent<Block>();
            // Only a resting neighbour can hold the block: it takes that neighbour's height,
            // freezes and becomes its dependant, so it drops again when the neighbour is
            // destroyed.
            if (!target.IsFalling)
            {
                Debug.Log("STUCK");
                transform.position = new Vector3(transform.position.x, target.transform.position.y, 0);
                DisableMovement();
                holdingBlock = target;
                holdingBlock.AddDBlock(this);
            }
        }
    }

    private void DisableMovement()
    {
        audio.Play();

        if (spawningCollider != null)
        {
            Physics2D.IgnoreCollision(col, spawningCollider, false);
        }
        collidingPlayer = true;
        body.velocity = Vector2.zero;
        body.isKinematic = true;
        // Registers this block as a dependant of the block below, skipping duplicates, and marks
        // the block above as held by this one.
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(col.bounds.center.x, col.bounds.min.y - 0.01f), Vector2.down, 0.1f, blockMask);
        if (hit.collider != null && hit.collider.tag == "Block")
        {
            Block other = hit.collider.GetComponent<Block>();
            if (!other.dBlocks.Contains(this))
            {
                other.AddDBlock(this);
            }
        }
        hit = Physics2D.Raycast(new Vector2(col.bounds.center.x, col.bounds.max.y + 0.01f), Vector2.up, 0.1f, blockMask);
        if (hit.collider != null && hit.collider.tag == "Block")
        {
            hit.collider.GetComponent<Block>().holdingBlock = this;
        }

        PositionBlock();
    }
    public void EnableMovement()
    {
        minTime = Time.time + 0.1f;
        body.isKinematic = false;
    }

    public void PositionBlock(bool right = true)
    {
        transform.position = new Vector3(Mathf.Round(transform.position.x), Mathf.Round(transform.position.y), 0);
    }

    public void FreeChildren()
    {
        // The release is recursive: for A holding B holding C, destroying A makes both B and C
        // fall.
        holdingBlock = null;
        foreach (Block b in dBlocks)
        {
            if (b != null)
            {
                b.EnableMovement();
                b.FreeChildren();
            }
        }
        dBlocks.Clear();
    }

    private void OnDestroy()
    {
        FreeChildren();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.collider.tag == "Player")
        {
            Debug.Log("Touching player");
            // Damage applies only while the block is falling and its bottom is more than 0.2 above
            // the player's pivot, so side contact does nothing.
            if(col.bounds.min.y > collision.collider.transform.position.y + 0.2f && IsFalling)
            {
                collision.collider.gameObject.SendMessage("TakeDamage", 101);
            }
        }

        else if (collision.collider.tag == "BuildHat" && IsFalling)
        {
            collision.collider.SendMessage("ResetPos");
        }
    }
}

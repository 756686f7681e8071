/*
 * Lets an airborne player drop blocks. A PlaceBlock press spawns one 0.5 to the left and 1.5
 * below, snaps it to the grid, and passes the player's collider and vertical speed to Init.
 */
using UnityEngine;

public class BlockSpawner : MonoBehaviour
{
    public GameObject buildHat;
    public Collider2D col;
    public InputClass inputObject;
    public PlayerManager manager;
    PlayerMovement movement;

    public Block BlockPrefab;
    public Vector2 SpawnOffset;

    private float nextSpawn;

    private void Start()
    {
        inputObject = manager.inputInstance;
        movement = manager.movement;
    }
    // Update is called once per frame
    void Update()
    {
        if (inputObject.PlaceBlock && nextSpawn < Time.time && !movement.Grounded)
        {
            Vector3 blockSpawnPos = new Vector3(-0.5f, -1.5f, 0);
            Block clone = Instantiate(BlockPrefab, transform.position + blockSpawnPos, Quaternion.identity);
            clone.PositionBlock(movement.Direction == 1);
            clone.Init(col, movement.body.velocity.y);
            // The cooldown is 0.2 s while the build hat is worn and 1.5 s without it.
            if(buildHat.activeSelf)
            {
                nextSpawn = Time.time + 0.2f;
            }
            else
            {
                nextSpawn = Time.time + 1.5f;
            }
        }
    }
}

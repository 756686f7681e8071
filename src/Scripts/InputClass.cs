/*
 * Holds one player's latest input. An InputMethod writes movement and actions, and the manager,
 * movement and weapons read them through the properties. Values stay until the next write.
 */
using UnityEngine;

public class InputClass
{
    private bool jump = false;
    private float input = 0;

    private bool placeBlock;
    private bool shoot;
    private bool interact;

    public bool Jump { get { return jump; } }
    public float MoveInput { get { return input; } }
    public bool PlaceBlock { get { return placeBlock; } }
    public bool Shoot { get { return shoot; } }
    public bool Interact { get { return interact; } }
    
    public void WriteActions(bool block, bool fire, bool use)
    {
        placeBlock = block;
        shoot = fire;
        interact = use;
    }

    public void WriteMovement(float move, bool jmp)
    {
        input = move;
        jump = jmp;
    }
}

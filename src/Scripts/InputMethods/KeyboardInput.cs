/*
 * Reads the keyboard every frame and writes the result into the InputClass shared with the
 * player's other components. Player 1 uses W, A, S, D, E and Left Shift, and the other player uses
 * the arrow keys, Slash and Space. PlayerManager.Awake calls SetInputClass and Init before the
 * first Update.
 */
using UnityEngine;

public class KeyboardInput : InputMethod
{
    public InputClass inputObject;
    /// <summary>
    /// This stays false until Init sets it, so without Init the arrow-key set is used.
    /// </summary>
    bool player1;

    public override InputClass GetInputClass()
    {
        return inputObject;
    }

    public override void SetInputClass(InputClass inputObj)
    {
        inputObject = inputObj;
    }

    public void Init(bool isPlayer1)
    {
        player1 = isPlayer1;
    }
    // Update is called once per frame
    void Update()
    {
        // Jump, PlaceBlock and Interact use GetKeyDown, so they are true only on the frame the key
        // goes down. Shoot and MoveInput use GetKey and stay set while the key is held.
        float move = MoveInput();
        bool use = Interact();
        bool jump = Jump();
        bool fire = Shoot();
        bool block = PlaceBlock();
        inputObject.WriteMovement(move, jump);
        inputObject.WriteActions(block, fire, use);
    }

    bool PlaceBlock()
    {
        if(player1)
        {
            if (Input.GetKeyDown(KeyCode.S))
            {
                return true;
            }
        } else
        {
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                return true;
            }
        }

        return false;
    }
    bool Shoot()
    {
        if (player1)
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                return true;
            }
        } else
        {
            if (Input.GetKey(KeyCode.Space))
            {
                return true;
            }
        }

        return false;
    }

    bool Jump()
    {
        if (player1)
        {
            if(Input.GetKeyDown(KeyCode.W))
            {
                return true;
            }
        } 
        else
        {
            if(Input.GetKeyDown(KeyCode.UpArrow))
            {
                return true;
            }
        }
        return false;
    }

    bool Interact()
    {
        if (player1)
        {
            if (Input.GetKeyDown(KeyCode.E))
            {
                return true;
            }
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.Slash))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns -1, 0 or 1, and when both direction keys are held left wins, giving -1.
    /// </summary>
    float MoveInput()
    {
        if(player1)
        {
            if(Input.GetKey(KeyCode.A))
            {
                return -1;
            }
            else if (Input.GetKey(KeyCode.D))
            {
                return 1;
            }
        } 
        else
        {
            if(Input.GetKey(KeyCode.LeftArrow))
            {
                return -1;
            }
            else if (Input.GetKey(KeyCode.RightArrow))
            {
                return 1;
            }
        }

        return 0;
    }
}

/*
 * Base for components that supply and fill a player's InputClass.
 */
using UnityEngine;

public abstract class InputMethod : MonoBehaviour
{
    public abstract InputClass GetInputClass();
    public abstract void SetInputClass(InputClass inputObj);
}

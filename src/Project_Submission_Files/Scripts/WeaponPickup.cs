/*
 * Holds only an integer weapon index set on the component.
 */
using UnityEngine;

public class WeaponPickup : MonoBehaviour
{
    public int weaponIndex;
}

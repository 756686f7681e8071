/*
 * Sets up a player and handles its pickups. Awake creates the InputClass and hands it to the
 * InputMethod and movement; BlockSpawner and Gun read it in Start, which runs after Awake. A
 * Pickup trigger is remembered until the player moves more than 3 units away, and pressing
 * interact then swaps weapons. A loose build hat is put on if none is worn, and OnDie, broadcast
 * by Health, drops the hat and any active weapons.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public GameObject BuildHat;
    public Rigidbody2D BuildHatPrefab;
    public AudioSource audioSource;
    public AudioClip hatPickup;

    /// <summary>
    /// Each entry pairs a child weapon object with the prefab dropped when it is given up, and
    /// Serializable lets the array be set in the Inspector.
    /// </summary>
    [System.Serializable] public struct Weapon
    {
        public GameObject WeaponObject;
        public GameObject DropPrefab;
        public AudioClip pickupSound;
    }
    public Weapon[] Weapons;

    public InputClass inputInstance;
    public InputMethod inputMethod;
    public PlayerMovement movement;

    private GameObject currentPickup;

    public bool player1;

    private void Awake()
    {
        inputInstance = new InputClass();
        inputMethod = GetComponent<InputMethod>();
        inputMethod.SetInputClass(inputInstance);
        // This is an exact type test, so only a KeyboardInput itself is told which player's keys
        // to use.
        if(inputMethod.GetType() == typeof(KeyboardInput))
        {
            ((KeyboardInput)inputMethod).Init(player1);
        }
        if(movement != null)
        {
            movement.inputInstance = inputInstance;
        }
    }


    private void Update()
    {
        if(inputInstance.Interact && currentPickup != null)
        {
            WeaponPickup pickup = currentPickup.GetComponent<WeaponPickup>();
            // Every active weapon is turned off and dropped at the pickup's spot before the weapon
            // at the pickup's weaponIndex is turned on.
            foreach (Weapon w in Weapons)
            {
                if(w.WeaponObject.activeSelf)
                {
                    w.WeaponObject.SetActive(false);
                    Instantiate(w.DropPrefab, currentPickup.transform.position, Quaternion.identity);
                }
            }
            Weapons[pickup.weaponIndex].WeaponObject.SetActive(true);
            audioSource.PlayOneShot(Weapons[pickup.weaponIndex].pickupSound);
            // The whole pickup hierarchy is removed, and after this frame currentPickup reads as
            // null.
            Destroy(currentPickup.transform.root.gameObject);
        }

        if(currentPickup != null && Vector3.Distance(transform.position, currentPickup.transform.position) > 3)
        {
            currentPickup = null;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.tag == "Pickup")
        {
            currentPickup = collision.gameObject;
        }
        else if(collision.tag == "BuildHat")
        {
            if(!BuildHat.activeSelf)
            {
                audioSource.PlayOneShot(hatPickup);
                BuildHat.SetActive(true);
                Destroy(collision.transform.root.gameObject);
            }
        }
    }

    private void OnDie()
    {
        if(BuildHat.activeSelf)
        {
            Rigidbody2D hat = Instantiate(BuildHatPrefab, transform.position, Quaternion.identity);
            hat.velocity = new Vector2(0, 10);
        }
        foreach (Weapon w in Weapons)
        {
            if (w.WeaponObject.activeSelf)
            {
                Instantiate(w.DropPrefab, transform.position, Quaternion.identity);
            }
        }
    }

    public void PlayAudio(AudioClip clip)
    {
        audioSource.PlayOneShot(clip);
    }
}

/*
 * The first hat to start in a scene leaves a HatSpawn marker at its position. ResetPos, called on
 * Death contact and by falling blocks through SendMessage, returns the hat to that marker.
 */
using UnityEngine;

public class HatPickup : MonoBehaviour
{
    private void Start()
    {
        if(GameObject.FindGameObjectWithTag("HatSpawn") == null)
        {
            GameObject spawner = new GameObject("HatSpawn");
            spawner.tag = "HatSpawn";
            spawner.transform.position = transform.position;
        }
    }
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.tag == "Death")
        {
            ResetPos();
        }
    }

    public void ResetPos()
    {
        Vector3 pos = GameObject.FindGameObjectWithTag("HatSpawn").transform.position;
        transform.position = pos;
    }
}

/*
 * Runs a two-player round. It spawns each player at a random spawnpoint, respawns a player 5
 * seconds after its instance is gone, and ends the round when a grounded player stands within 1
 * unit of its own goal. A win swaps in the open goal, hides the winner, shows a banner loaded from
 * Resources, halves game speed and returns to scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    public PlayerManager player1Prefab;
    public PlayerManager player2Prefab;

    public PlayerManager player1Instance;
    public PlayerManager player2Instance;

    public Transform[] player1Spawnpoints;
    public Transform[] player2Spawnpoints;

    public GameObject player1Goal;
    public GameObject player2Goal;
    public GameObject player1GoalOpen;
    public GameObject player2GoalOpen;

    private float respawnTime = 5;
    private bool spawningPl1;
    private bool spawningPl2;

    private bool gameOver;

    private void Awake()
    {
        // Time.timeScale is global and survives scene loads, so it is reset here after a slowed
        // earlier round.
        Time.timeScale = 1;

        if (player1Instance == null)
        {
            SpawnPlayer1();
        }

        if (player2Instance == null)
        {
            SpawnPlayer2();
        }

        // The open goals sit on the closed ones, so the swap on a win happens in place.
        player1GoalOpen.transform.position = player1Goal.transform.position;
        player2GoalOpen.transform.position = player2Goal.transform.position;
    }
    private void Update()
    {
        // A destroyed player compares equal to null. The flag queues only one delayed spawn per
        // death, and SpawnPlayer clears it.
        if (player1Instance == null && !spawningPl1)
        {
            Invoke("SpawnPlayer1", respawnTime);
            spawningPl1 = true;
        }
        if (player2Instance == null && !spawningPl2)
        {
            Invoke("SpawnPlayer2", respawnTime);
            spawningPl2 = true;
        }

        if (!gameOver)
        {
            if (player1Instance != null && Vector3.Distance(player1Instance.transform.position, player1Goal.transform.position) < 1 && player1Instance.movement.Grounded)
            {
                player1Goal.SetActive(false);
                player1GoalOpen.SetActive(true);
                player1Instance.gameObject.SetActive(false);
                gameOver = true;
                Instantiate(Resources.Load<GameObject>("P1wins"), Vector3.zero, Quaternion.identity);
                Time.timeScale = 0.5f;
                // Invoke counts scaled time, so at time scale 0.5 the menu loads after about 6
                // real seconds.
                Invoke("LoadMenu", 3);
            }
            if (player2Instance != null && Vector3.Distance(player2Instance.transform.position, player2Goal.transform.position) < 1 && player2Instance.movement.Grounded)
            {
                player2Goal.SetActive(false);
                player2GoalOpen.SetActive(true);
                player2Instance.gameObject.SetActive(false);
                gameOver = true;
                Instantiate(Resources.Load<GameObject>("P2wins"), Vector3.zero, Quaternion.identity);
                Time.timeScale = 0.5f;
                Invoke("LoadMenu", 3);
            }
        }
    }
    private void SpawnPlayer1()
    {
        // The integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can
        // be picked.
        Vector3 spawnPos = player1Spawnpoints[Random.Range(0, player1Spawnpoints.Length)].position;
        spawnPos.z = 0;
        player1Instance = Instantiate(player1Prefab, spawnPos, Quaternion.identity);
        spawningPl1 = false;
    }
    private void SpawnPlayer2()
    {
        Vector3 spawnPos = player2Spawnpoints[Random.Range(0, player2Spawnpoints.Length)].position;
        spawnPos.z = 0;
        player2Instance = Instantiate(player2Prefab, spawnPos, Quaternion.identity);
        spawningPl2 = false;
    }

    public void LoadMenu()
    {
        SceneManager.LoadScene(0);
    }
}

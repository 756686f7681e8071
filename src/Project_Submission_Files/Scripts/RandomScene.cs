/*
 * Loads one of Scene1 through Scene5, since the integer Random.Range excludes 6.
 */
using UnityEngine;

public class RandomScene : MonoBehaviour
{
    public void RandomLevel()
    {
        int level = Random.Range(1,6);
       UnityEngine.SceneManagement.SceneManager.LoadScene("Scene" + level);
    }
}

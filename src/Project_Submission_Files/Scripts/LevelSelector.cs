/*
 * Loads whichever scene is named by the string given to LoadLevel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSelector : MonoBehaviour
{



    public void LoadLevel(string levelName)
    {
        SceneManager.LoadScene(levelName);
    }
}

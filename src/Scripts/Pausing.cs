/*
 * Escape or the Resume button toggles the game between stopped and normal speed. While paused,
 * OnGUI draws a label with Resume and Quit buttons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Pausing : MonoBehaviour
{

    bool paused = false;


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            paused = togglePause();
        }
    }

    void OnGUI()
    {
        if (paused == true)
        {
            GUILayout.Label("Game is paused!");
            if (GUILayout.Button("Resume"))
            {
                paused = togglePause();
            }
            if (GUILayout.Button("Quit"))
            {
                // The time scale is reset before leaving, because it carries into the loaded
                // scene.
                Time.timeScale = 1;
                SceneManager.LoadScene(0);
            }
        }
    }

    bool togglePause()
    { 
        if (Time.timeScale == 0)
        {
            Time.timeScale = 1;
            return false;
        }
        else
        {
            Time.timeScale = 0;
            return true;
        }
    }
    
    
}

/*
 * Exposes one method that quits the running application when called.
 */
using UnityEngine;

public class QuitButton : MonoBehaviour
{
  public void doExitGame()
  {
      Application.Quit();
  }
}

using UnityEngine;
using UnityEngine.SceneManagement;

public class Music : MonoBehaviour
{
    /// <summary>
    /// A static flag survives scene loads. The first instance persists and later copies destroy
    /// themselves.
    /// </summary>
    public static bool musicOn;
    // Start is called before the first frame update
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
        if (musicOn == true)
        {
            Destroy(this.gameObject);
        }
        musicOn = true;
    }
}

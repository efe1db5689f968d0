using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Splash timer: loads the "Loading" scene once 3 seconds have passed.
/// </summary>
public class GoToGame : MonoBehaviour
{
    private float t = 0;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        t += Time.deltaTime;
        if (t >= 3)
        {
            // Called every frame after 3 seconds until the scene switch takes effect.
            SceneManager.LoadScene("Loading");
        }
    }
}

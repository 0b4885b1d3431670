using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreen : MonoBehaviour
{
    [SerializeField]
    private float timer = 3;

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Counts down from the serialized timer (3 s by default). Once it drops below zero,
        // "MainMenu" is loaded, and it must be in the build.
        timer -= Time.deltaTime;

        if(timer < 0)
        {
            SceneManager.LoadScene("MainMenu");
        }
	}
}

/*
 * Each menu action plays the chime once if one is assigned, then delays the scene load or the quit
 * by 1.5 seconds.
 */
using UnityEngine;

public class GameOver : MonoBehaviour
{

    [SerializeField] AudioSource chime;


    public void GoToMainMenu()
    {
        if (chime)
        {
            chime.PlayOneShot(chime.clip);
        }
        // Invoke finds the method by its name string. Renaming DoMainMenu or DoQuit would break
        // this call without a compile error.
        Invoke("DoMainMenu", 1.5f);
    }

    public void QuitGame()
    {
        if (chime)
        {
            chime.PlayOneShot(chime.clip);
        }
        Invoke("DoQuit", 1.5f);
    }

    private void DoMainMenu()
    {
        Debug.Log("Returning to Main Menu");
        UnityEngine.SceneManagement.SceneManager.LoadScene("TitleScreen");
    }

    private void DoQuit()
    {
        Debug.Log("Quitting to Desktop");
        Application.Quit();
    }
}

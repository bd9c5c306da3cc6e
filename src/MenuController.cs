using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{
    void Update()
    {
        // Při stisku klávesy Escape se hra vypne
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // In the menu scene, Escape quits instead of returning anywhere.
            QuitGame();
        }
    }

    public void PlayGame()
    {
        // ⚠️ Název scény zůstává SampleScene
        SceneManager.LoadScene("SampleScene");
    }

    public void QuitGame()
    {
        Debug.Log("Hra se vypíná!");
        // Application.Quit is ignored inside the Unity editor, so there only the log appears.
        Application.Quit();
    }
}

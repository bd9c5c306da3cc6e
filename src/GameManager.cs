using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    void Update()
    {
        // 27 je kód pro klávesu Escape. Při stisku se vrátíme do menu.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ReturnToMenu();
        }
    }

    public void ReturnToMenu()
    {
        Debug.Log("Vracíme se do menu...");
        // Loading by name needs a scene called MainMenu in the build's scene list.
        SceneManager.LoadScene("MainMenu");
    }
}

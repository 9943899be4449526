/*
 * Shows the level canvas with the pause menu hidden, pauses and resumes the game by setting
 * Time.timeScale, and loads a level scene chosen by index.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class MyLevelChanger : MonoBehaviour
{
    public GameObject canvas;
    public GameObject pauseMenu;

    void Start()
    {
       
        canvas.SetActive(true);
        pauseMenu.SetActive(false);
    }

    public void Pause()
    {
        // Time-scaled updates and physics stop until Play or changeLevel sets the scale back to 1.
        Time.timeScale = 0f;
        pauseMenu.SetActive(true);
    }

    public void Play()
    {
        Time.timeScale = 1f;
        
        pauseMenu.SetActive(false);
    }

    /// <summary>
    /// Indices 0 to 23 load the scene named by the index followed by dup, e.g. 5 loads 5dup. Any
    /// other value loads nothing, but time is still reset.
    /// </summary>
    public void changeLevel(int level)
    {
        switch (level)
        {
            case 0:
                SceneManager.LoadScene("0dup");
                break;
            case 1:
                SceneManager.LoadScene("1dup");
                break;
            case 2:
                SceneManager.LoadScene("2dup");
                break;
            case 3:
                SceneManager.LoadScene("3dup");
                break;
            case 4:
                SceneManager.LoadScene("4dup");
                break;
            case 5:
                SceneManager.LoadScene("5dup");
                break;
            case 6:
                SceneManager.LoadScene("6dup");
                break;
            case 7:
                SceneManager.LoadScene("7dup");
                break;
            case 8:
                SceneManager.LoadScene("8dup");
                break;
            case 9:
                SceneManager.LoadScene("9dup");
                break;            
            case 10:
                SceneManager.LoadScene("10dup");
                break;            
            case 11:
                SceneManager.LoadScene("11dup");
                break;            
            case 12:
                SceneManager.LoadScene("12dup");
                break;            
            case 13:
                SceneManager.LoadScene("13dup");
                break;            
            case 14:
                SceneManager.LoadScene("14dup");
                break;            
            case 15:
                SceneManager.LoadScene("15dup");
                break;            
            case 16:
                SceneManager.LoadScene("16dup");
                break;            
            case 17:
                SceneManager.LoadScene("17dup");
                break;            
            case 18:
                SceneManager.LoadScene("18dup");
                break;            
            case 19:
                SceneManager.LoadScene("19dup");
                break;            
            case 20:
                SceneManager.LoadScene("20dup");
                break;            
            case 21:
                SceneManager.LoadScene("21dup");
                break;            
            case 22:
                SceneManager.LoadScene("22dup");
                break;            
            case 23:
                SceneManager.LoadScene("23dup");
                break;            
        }

        // Resets time after a load started from the paused menu, so the new scene does not start
        // frozen; the scale is static and carries over between scenes.
        Time.timeScale = 1f;
    }
}

/*
 * Tracks lives and the end-of-game screens. Mon lowers the static lives when a monster reaches the
 * end, and each frame the count is shown. At zero or below, the fail screen appears and time
 * stops. Once Spawn reports all waves done with lives left, the win screen shows after one second,
 * and Escape toggles pause through timeScale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

    static public int lives = 3;

    public GameObject failEnding;
    public GameObject winEnding;
    public GameObject pauseEnding;
    public Text lifeTxt;
    bool isPause;
    // Start is called before the first frame update
    void Start()
    {
        // lives is static and keeps its value across scene loads, so it is reset here on every
        // load.
        lives = 3;
        Time.timeScale = 1;
        failEnding.SetActive(false);
        winEnding.SetActive(false);
        pauseEnding.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        lifeTxt.text  = lives.ToString();
        if (lives <= 0)
        {
            Spawn.alive = 0;
            failEnding.SetActive(true);
            Time.timeScale = 0;
            return;
        }
        else if(lives>0&&Spawn.isDone)
        {
            StartCoroutine(ShowWin());

        }
        if ( Input.GetKeyDown(KeyCode.Escape))
        {
            if (isPause)
            {
                isPause = false;
                pauseEnding.SetActive(false);
                Time.timeScale = 1;
            }
            else
            {
                isPause = true;
                pauseEnding.SetActive(true);
                Time.timeScale = 0;
            }
        }
    }
    IEnumerator ShowWin()
    {
        // WaitForSeconds counts scaled time, so while timeScale is 0 the win screen is held back.
        yield return new WaitForSeconds(1f);
        winEnding.SetActive(true);
    }
    public void backToGame()
    {
        Time.timeScale = 1;
        pauseEnding.SetActive(false);
        isPause = false;
    }
    public void LoadScene(string str)
    {
        Spawn.alive = 0;
        SceneManager.LoadScene(str);
    }
    public void Quit()
    {
        Application.Quit();
    }
}

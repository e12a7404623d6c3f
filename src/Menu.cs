using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    /// <summary>
    /// Plays the clip assigned on the component.
    /// </summary>
    public Animation ani;
    public AudioMixer mixer;

    // Start is called before the first frame update
    void Start()
    {
        Time.timeScale = 1;
    }

    // Update is called once per frame
    void Update()
    {
        // Escape in the menu quits outright rather than pausing.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
    public void LoadScene(string str)
    {
        SceneManager.LoadScene(str);
    }
    public void Quit()
    {
        Application.Quit();
    }
    public void LoadAnim()
    {
        ani.Play();
    }
    /// <summary>
    /// Passes the slider value straight to the exposed "Vol" mixer parameter, which is in decibels.
    /// </summary>
    public void setVol(float vol)
    {
        mixer.SetFloat("Vol", vol);
    }
}

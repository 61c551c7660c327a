/*
 * Menu button handlers. Lowercase start is not Unity's Start message, so Main loads only when
 * start is invoked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI : MonoBehaviour
{
    public void start()
    {
        SceneManager.LoadScene("Main");
    }
    public void exit()
    {
        Application.Quit();
    }
    // Update is called once per frame
    void Update()
    {
    }
    void ESC()
    {
    }

}

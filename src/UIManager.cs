/*
 * Lazily found singleton HUD that redraws the health bar and energy counter from GameManager every
 * frame, and shows the end texts and menu button when asked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public Image HPBar;
    public Text energy;
    public Text victory;
    public Text gameOver;
    public Button menu;


    private static UIManager _instance;
    public static UIManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UIManager>();
            }
            return _instance;
        }
    }

    private void Update()
    {
        // The float casts keep integer division from truncating the ratio to 0 or 1.
        float ratio = (float)GameManager.Instance.player.health / (float)GameManager.Instance.player.maxHealth;
        // Width scales from 0 to 235 with the ratio while the color fades from red to green; half
        // health gives width 117.5.
        HPBar.GetComponent<RectTransform>().sizeDelta = new Vector2(Mathf.Lerp(0f, 235f, ratio), 45f);
        HPBar.color = Color.Lerp(Color.red, Color.green, ratio);
        energy.text = GameManager.Instance.GetCurrentEnergy() + "/" + GameManager.Instance.GetGoalEnergy();
    }

    public void DisplayVictory()
    {
        victory.gameObject.SetActive(true);
    }

    public void DisplayGameOver()
    {
        gameOver.gameObject.SetActive(true);
    }

    public void DisplayMenu()
    {
        menu.gameObject.SetActive(true);
    }


}

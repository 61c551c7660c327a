/*
 * Scene-wide coordinator reached through a lazily found singleton. It holds the energy count, the
 * two sonic prefabs and the player reference, and it drains one player health every
 * lifeLossFrequency seconds from Start onward. Victory and defeat are checked only when other
 * scripts call UpdateVictory or UpdateGameOver. The shared isOver flag makes whichever end comes
 * first final. Escape returns to the Menu scene at any time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public int lifeLossFrequency;
    public int goalEnergy;

    public Sonic senseSonic;
    public Sonic attackSonic;
    public playerctrl player;

    private bool isOver;
    private int energy;


    private static GameManager _instance;
    public static GameManager Instance
    {
        get
        {
            // Searches for the first active GameManager only on first access; later calls reuse
            // the cached reference.
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameManager>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        isOver = false;
        energy = 0;
    }

    private void Start()
    {
        StartCoroutine(lifeLoss());
    }
    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("Menu");
        }
    }
    public void GetEnergy()
    {
        energy++;
    }

    public int GetCurrentEnergy()
    {
        return energy;
    }

    public int GetGoalEnergy()
    {
        return goalEnergy;
    }

    public float GetNormalizedPower(float value)
    {
        // Maps 0..1 linearly onto 40..80, so 0.5 gives 60; inputs outside 0..1 extrapolate past
        // those bounds.
        return (40 + value * (80 - 40));
    }

    public float GetNormalizedDuration(float value)
    {
        // Maps 0..1 onto 2..5, so 0.5 gives 3.5.
        return (2 + value * (5 - 2));
    }

    public Sonic GetSenseSonic()
    {
        return senseSonic;
    }

    public Sonic GetAttackSonic()
    {
        return attackSonic;
    }

    public Vector3 GetPlayerPosition()
    {
        return player.transform.position;
    }

    public void UpdateVictory()
    {
        if (!isOver && (energy >= goalEnergy))
        {
            player.gameObject.SetActive(false);
            UIManager.Instance.DisplayVictory();
            UIManager.Instance.DisplayMenu();
            isOver = true;
            print("Victory");
        }
    }

    public void UpdateGameOver()
    {
        if (!isOver && (player.health <= 0))
        {
            player.gameObject.SetActive(false);
            UIManager.Instance.DisplayGameOver();
            UIManager.Instance.DisplayMenu();
            isOver = true;
            print("Game Over");
        }
    }

    public void LoadMenu()
    {
        SceneManager.LoadScene("Menu");
    }

    private IEnumerator lifeLoss()
    {
        // The wait is built once, so later changes to lifeLossFrequency don't alter the interval;
        // the first point is lost immediately, before any wait.
        WaitForSeconds interval = new WaitForSeconds(lifeLossFrequency);
        while (true)
        {
            player.Damaged(1);
            yield return interval;
        }
    }


}

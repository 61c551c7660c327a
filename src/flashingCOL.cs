/*
 * Reflects incoming sonic pulses. On a sense pulse it plays its flash animation, then returns to
 * idle after Timer_FlashCD seconds. While the flash runs, further pulses pass without being
 * reflected.
 */
using UnityEngine;

public class flashingCOL : MonoBehaviour
{
    private bool isColliding;
    private bool anim_FlashToIdle = false;
    private Animator animator;
    public float Timer_Flash;
    public float Timer_FlashCD;
    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        Timer_Flash = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Cleared every frame, so only the first trigger entry between two Updates is processed.
        isColliding = false;
        if(anim_FlashToIdle)
        { 
            Timer_Flash += Time.deltaTime;
        }

        if (Timer_Flash >= Timer_FlashCD)
        { 
            // The timer runs only while flashing; resetting it here lets the next sense pulse
            // flash again.
            animator.SetTrigger("idel");
            Timer_Flash = 0;
            anim_FlashToIdle = false;
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        if (isColliding)
        {
            return;
        }
        isColliding = true;
        if (col.tag == "sonic" && anim_FlashToIdle == false)
        {
            Sonic sonic = col.GetComponent<Sonic>();
            sonic.Reflect();
            if(sonic.type == SonicType.Sense)
            {
                animator.SetTrigger("Gone");
                animator.SetTrigger("flash");
                anim_FlashToIdle = true;
            }
        }
    }

}

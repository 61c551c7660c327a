/*
 * Pickup that heals the player by value, capped at maxHealth, then destroys itself.
 */
using UnityEngine;

public class LifeObject : MonoBehaviour
{
    public int value;
    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            other.GetComponent<playerctrl>().Healed(value);
            Destroy(gameObject);
        }
    }
}

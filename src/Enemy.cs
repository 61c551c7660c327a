/*
 * Enemy health pool: touching the player deals attackPower damage, attack-type sonic triggers
 * subtract their rounded power, and the GameObject is destroyed once health reaches zero or below.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public int health;
    public int attackPower;


    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            collision.gameObject.GetComponent<playerctrl>().Damaged(attackPower);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "sonic")
        {
            if (other.GetComponent<Sonic>().type == SonicType.Attack)
            {
                // The float power is rounded to the nearest whole number before subtraction, so
                // 47.6 removes 48 health.
                Damaged(Mathf.RoundToInt(other.GetComponent<Sonic>().GetPower()));
            }
        }
    }

    public void Damaged(int value)
    {
        health -= value;
        UpdateDestroy();
    }
    public void UpdateDestroy()
    {
        if (health <= 0)
        {
            Destroy(gameObject);
        }
    }
}

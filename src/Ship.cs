/*
 * Player contact triggers GameManager's victory check against the energy goal.
 */
using UnityEngine;

public class Ship : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            GameManager.Instance.UpdateVictory();
        }
    }
}

/*
 * Pickup that adds one to GameManager energy on player contact, then destroys itself.
 */
using UnityEngine;

public class EnergyObject : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            GameManager.Instance.GetEnergy();
            Destroy(gameObject);
        }
    }
}

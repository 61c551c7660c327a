/*
 * NavMeshAgent steering that re-plans only every sensePeriod seconds. When the player is within
 * senseRadius it chases the player's current position; otherwise it wanders to a random NavMesh
 * point near itself.
 */
using UnityEngine;
using UnityEngine.AI;

public class MovingAI : MonoBehaviour
{
    public float wanderRadius;
    public float senseRadius;
    public float sensePeriod;

    private Transform target;
    private NavMeshAgent agent;
    private float timer;

    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        // Starting the timer at sensePeriod makes the first Update pick a destination at once.
        timer = sensePeriod;
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if(timer >= sensePeriod)
        {
            Vector3 destination;
            if((GameManager.Instance.GetPlayerPosition()-transform.position).magnitude <= senseRadius)
            {
                destination = GameManager.Instance.GetPlayerPosition();
            }
            else
            {
                destination = RandomNavSphere(transform.position, wanderRadius, -1);
            }
            agent.SetDestination(destination);
            timer = 0;
        }
    }


    public static Vector3 RandomNavSphere(Vector3 origin, float dist, int layermask)
    {
        Vector3 randDirection = Random.insideUnitSphere * dist;

        randDirection += origin;

        NavMeshHit navHit;

        // Snaps the random point to the nearest NavMesh position within dist; an area mask of -1
        // accepts all areas.
        NavMesh.SamplePosition(randDirection, out navHit, dist, layermask);

        return navHit.position;
    }

}

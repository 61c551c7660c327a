/*
 * Drives a launched projectile that bounces at precomputed hits and expires on a timer. Launch
 * pushes the Rigidbody, raycasts ahead to store where and in which direction it would reflect, and
 * starts the countdown. Reflect relaunches along that stored direction and raycasts again. When
 * the countdown ends, the particles stop and the object is destroyed 0.6 seconds later.
 */
using UnityEngine;
using System.Collections;
public class Sonic : MonoBehaviour {
	public SonicType type;
    private bool isReflect = false;
    private float timer;
    private float power;
    private Vector3 reflectPoint;
    private Vector3 forwardDirection;
    private Vector3 reflectDirection;

    private Rigidbody rb;
    private void Awake() {
        rb = GetComponent<Rigidbody>();
    }

    public void Launch(Vector3 direction, float power, float timer)
    {
        forwardDirection = direction.normalized;
        this.power = power;
        this.timer = timer;

        GetComponent<Rigidbody>().AddForce(forwardDirection * power);
        isReflect = StartRaycast(forwardDirection);
        StartCoroutine(_CountDown());
    }

    public bool StartRaycast(Vector3 direction)
    {
        RaycastHit hit;
        Ray ray = new Ray(transform.position, direction);

        if (Physics.Raycast(ray, out hit)) {
            reflectPoint = hit.point;
            // The reflection is flattened to the ground plane without renormalizing, so the force
            // shrinks with its vertical part: (0.6,-0.8,0) off an upward normal becomes
            // (0.6,0.8,0), then (0.6,0,0), launching at 60% of power.
            reflectDirection = Vector3.Reflect(direction, hit.normal);
            reflectDirection = new Vector3(reflectDirection.x, 0, reflectDirection.z);
            return true;
        }
        return false;
    }

    public float GetPower() {
        return power;
    }

    public void DestroyObject() {
        Destroy(gameObject);
    }

    public void Reflect() {
        if (isReflect) {
            forwardDirection = reflectDirection;
            // Zeroing velocity first lets the new force set the heading instead of adding to the
            // old motion.
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
            rb.AddForce(forwardDirection * power);
            isReflect = StartRaycast(forwardDirection);
        }
    }

    public IEnumerator SoftDestroyObject() {
        ParticleSystem[] particleComponents = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in particleComponents) {
            ps.Stop();
        }
        yield return new WaitForSeconds(.6f);
        DestroyObject();
    }

    /// <summary>
    /// Counts down with frame time and starts the soft destroy once the timer reaches zero.
    /// </summary>
    private IEnumerator _CountDown() {
        while (true) {
            timer -= Time.deltaTime;
            if (timer <= 0) {
                StartCoroutine(SoftDestroyObject());
                yield break;
            }
            yield return null;
        }
    }
}

// Stand-in for the Unity engine, not the engine itself: plain physics (velocity, axis-aligned box
// contacts, raycasts) and a navigation mesh that is the whole ground plane y = 0.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;

        // One physics step of the default force mode on a mass of 1.
        public void AddForce(Vector3 force) => velocity += force * 0.02f;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    // A box of that size around its object's position, not turned with it.
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public struct Ray
    {
        internal Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
    }

    public static class Physics
    {
        internal static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        static List<BoxCollider> Boxes() =>
            Host.objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<BoxCollider>().ToList();

        // The nearest box face that the ray enters; boxes that hold its origin are skipped.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (var box in Boxes())
            {
                Vector3 o = ray.origin, d = ray.direction, c = box.transform.position;
                float near = float.MinValue, far = float.MaxValue;
                int face = -1;
                for (int k = 0; k < 3; k++)
                {
                    float lo = c[k] - box.size[k] / 2, hi = c[k] + box.size[k] / 2;
                    if (d[k] == 0)
                    {
                        if (o[k] < lo || o[k] > hi) far = -1;
                        continue;
                    }
                    float t1 = (lo - o[k]) / d[k], t2 = (hi - o[k]) / d[k];
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > near) (near, face) = (t1, k);
                    if (t2 < far) far = t2;
                }
                if (face < 0 || near < 0 || near > far || near >= best) continue;
                best = near;
                hitInfo.point = o + d * near;
                hitInfo.normal = new Vector3(face == 0 ? -d.x : 0, face == 1 ? -d.y : 0, face == 2 ? -d.z : 0).normalized;
            }
            return best < float.MaxValue;
        }

        // Moves bodies and agents, then sends the enter message of each pair of boxes that begin to overlap.
        internal static void Step(float deltaTime)
        {
            foreach (var c in Host.objects.Where(o => o.activeSelf).SelectMany(o => o.components).ToList())
            {
                if (c is Rigidbody rb) c.transform.position += rb.velocity * deltaTime;
                if (c is AI.NavMeshAgent agent) agent.Walk(deltaTime);
            }
            var boxes = Boxes();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    if (a.gameObject == b.gameObject || !Enumerable.Range(0, 3).All(k =>
                        Mathf.Abs(a.transform.position[k] - b.transform.position[k]) < (a.size[k] + b.size[k]) / 2)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a, "OnTriggerEnter", b);
                        Send(b, "OnTriggerEnter", a);
                    }
                    else
                    {
                        Send(a, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                        Send(b, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                    }
                }
            touching = now;
        }

        static void Send(Component to, string message, object arg)
        {
            foreach (var m in to.gameObject.components.OfType<MonoBehaviour>().ToList()) Host.Call(m, message, arg);
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Component
    {
        public float speed = 3.5f;
        internal Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        // Walks straight toward the destination at its speed and stops there.
        internal void Walk(float deltaTime)
        {
            if (destination is not Vector3 end) return;
            var way = end - transform.position;
            transform.position = way.magnitude <= speed * deltaTime ? end : transform.position + way.normalized * (speed * deltaTime);
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        // The nearest point of the ground plane y = 0, if it lies within maxDistance.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0, sourcePosition.z) };
            return Mathf.Abs(sourcePosition.y) <= maxDistance;
        }
    }
}

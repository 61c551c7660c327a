// Stand-in for the Unity engine, not the engine itself: nothing is drawn; materials, animators,
// particles and UI only keep what they are told, so the host can show it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material
    {
        internal readonly Dictionary<string, Vector3> vectors = new Dictionary<string, Vector3>();
        public void SetVector(string name, Vector3 value) => vectors[name] = value;
    }

    public class Animator : Component
    {
        internal readonly List<string> triggers = new List<string>();
        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class ParticleSystem : Component
    {
        internal bool stopped;
        public void Stop() => stopped = true;
    }

    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }
}

namespace UnityEngine.Rendering { }

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color;
    }

    public class Text : Component
    {
        public string text;
    }

    public class Button : Component { }
}

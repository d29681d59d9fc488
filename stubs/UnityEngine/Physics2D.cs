// Stand-in for Unity's 2D physics, which can't be had here: circle colliders, overlap queries,
// and the trigger and collision messages that the frame step sends.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal virtual float Extent
        {
            get { return 0f; }
        }

        internal bool Overlaps(Vector2 point, float radius)
        {
            return ((Vector2)transform.position - point).magnitude <= Extent + radius;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float Extent
        {
            get { return radius; }
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; }

        public Collision2D(GameObject other)
        {
            gameObject = other;
        }
    }

    public static class Physics2D
    {
        /// <summary>
        /// The active colliders, triggers too, whose circles meet the given one.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return EngineLoop.Live<Collider2D>().FindAll(c => c.Overlaps(point, radius)).ToArray();
        }
    }
}

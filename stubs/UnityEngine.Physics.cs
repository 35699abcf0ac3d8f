// Stand-in for the Unity engine's physics: rigidbodies, colliders, joints and scene queries. It keeps state only:
// a Rigidbody keeps its velocities (AddForce with VelocityChange adds to velocity), joints keep their settings.
// There is no simulation: nothing falls, moves or collides by itself (the host delivers OnTriggerEnter and
// OnCollisionEnter). A collider's bounds are the axis-aligned box of its transform (a unit box scaled, rotated and
// placed by it); Physics.RaycastAll and OverlapSphere answer from those bounds of the enabled colliders on active
// scene objects, filtered by the layer mask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        VelocityChange = 2
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic)
                return;
            if (mode == ForceMode.VelocityChange)
                velocity = velocity + force;
        }

        // As PhysX does when a body is put to sleep.
        public void Sleep()
        {
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal Bounds bounds => Bounds.Of(transform);

        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);
    }

    public class BoxCollider : Collider
    {
    }

    public class Collision
    {
        internal Collision(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public GameObject gameObject { get; }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public Vector3 connectedAnchor { get; set; }
        public bool autoConfigureConnectedAnchor { get; set; } = true;
    }

    public class SpringJoint : Joint
    {
        public float spring { get; set; } = 10f;
        public float damper { get; set; } = 0.2f;
        public float maxDistance { get; set; }
    }

    public class HingeJoint : Joint
    {
    }

    public class CharacterJoint : Joint
    {
        public float projectionAngle { get; set; } = 5f;
    }

    public struct JointSpring
    {
    }

    public struct RaycastHit
    {
        internal RaycastHit(Vector3 point, Transform transform)
        {
            this.point = point;
            this.transform = transform;
        }

        public Vector3 point { get; }
        public Transform transform { get; }
    }

    public static class Physics
    {
        // Every layer but "Ignore Raycast" (2), as Unity's default.
        const int DefaultRaycastLayers = ~(1 << 2);

        public static Vector3 gravity { get; internal set; } = new Vector3(0f, -9.81f, 0f);

        static IEnumerable<Collider> Colliders(int layerMask)
        {
            foreach (var go in GameObject.SceneObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                    continue;
                foreach (var c in go.GetComponents<Collider>())
                    if (c.enabled)
                        yield return c;
            }
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) =>
            RaycastAll(origin, direction, maxDistance, DefaultRaycastLayers);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layermask)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0f)
                return hits.ToArray();
            foreach (var c in Colliders(layermask))
                if (c.bounds.IntersectRay(origin, dir, out float distance) && distance <= maxDistance)
                    hits.Add(new RaycastHit(origin + dir * distance, HitTransform(c)));
            return hits.ToArray();
        }

        // Unity reports the transform of the collider's rigidbody (on it or a parent), else the collider's own.
        static Transform HitTransform(Collider c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
                if (t.GetComponent<Rigidbody>() != null)
                    return t;
            return c.transform;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var found = new List<Collider>();
            foreach (var c in Colliders(layerMask))
                if ((c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius)
                    found.Add(c);
            return found.ToArray();
        }
    }
}

// Stand-in for Unity's physics and camera (UnityEngine): bodies fly under gravity, rays find the
// nearest sphere or box collider, and a body entering a trigger sends OnTriggerEnter.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Impulse
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool useGravity = true;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force / mass;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;

        // Distance along the ray to the surface; a ray that starts inside finds nothing, as in Unity.
        internal virtual bool Raycast(Ray ray, out float distance)
        {
            // A collider with no override of its own, such as CharacterController here, is never
            // hit by a ray, whereas Unity's CharacterController capsule can be.
            distance = 0;
            return false;
        }

        internal virtual Vector3 ClosestPoint(Vector3 point) { return transform.position; }

        internal virtual Vector3 centre { get { return transform.position; } }

        internal virtual float radius0 { get { return 0; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Vector3 centre { get { return transform.TransformPoint(center); } }

        internal override float radius0 { get { return radius; } }

        internal override bool Raycast(Ray ray, out float distance)
        {
            distance = 0;
            var oc = ray.origin - centre;
            float b = Vector3.Dot(oc, ray.direction);
            float c = Vector3.Dot(oc, oc) - radius * radius;
            float disc = b * b - c;
            if (c < 0 || disc < 0)
            {
                return false;
            }
            distance = -b - (float)Math.Sqrt(disc);
            return distance >= 0;
        }

        internal override Vector3 ClosestPoint(Vector3 point)
        {
            var c = centre;
            var d = point - c;
            return d.magnitude <= radius ? point : c + d.normalized * radius;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal override bool Raycast(Ray ray, out float distance)
        {
            var inv = Quaternion.Inverse(transform.rotation);
            var o = transform.InverseTransformPoint(ray.origin) - center;
            var d = inv * ray.direction;
            float near = float.MinValue, far = float.MaxValue;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-8f)
                {
                    if (Math.Abs(os[i]) > hs[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far && near >= 0;
        }

        internal override Vector3 ClosestPoint(Vector3 point)
        {
            var l = transform.InverseTransformPoint(point) - center;
            var clamped = new Vector3(Mathf.Clamp(l.x, -size.x / 2, size.x / 2), Mathf.Clamp(l.y, -size.y / 2, size.y / 2), Mathf.Clamp(l.z, -size.z / 2, size.z / 2));
            return transform.TransformPoint(clamped + center);
        }
    }

    public class CharacterController : Collider
    {
        public void Move(Vector3 motion)
        {
            // Moves by the full motion without checking any collider, whereas Unity's
            // CharacterController stops against colliders in its path.
            transform.position = transform.position + motion;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider, Collider)> inside = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            var ray = new Ray(origin, direction);
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (var col in Colliders())
            {
                if (col.Raycast(ray, out var d) && d <= maxDistance && (!found || d < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { collider = col, distance = d, point = ray.origin + ray.direction * d };
                }
            }
            return found;
        }

        static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (var go in Engine.objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    foreach (var c in go.components)
                    {
                        if (c is Collider col)
                        {
                            list.Add(col);
                        }
                    }
                }
            }
            return list;
        }

        // Moves the bodies, then sends OnTriggerEnter to both sides when a body's collider enters a trigger.
        internal static void Step(float dt)
        {
            var colliders = Colliders();
            inside.RemoveWhere(p => p.Item1.destroyed || p.Item2.destroyed);
            foreach (var go in Engine.objects.ToArray())
            {
                var body = go.GetComponent<Rigidbody>();
                if (body != null && go.activeInHierarchy && go.transform.parent == null)
                {
                    if (body.useGravity)
                    {
                        body.velocity += gravity * dt;
                    }
                    // Bodies only fall and drift, and nothing stops them against other colliders,
                    // whereas Unity's physics resolves such contacts.
                    go.transform.position = go.transform.position + body.velocity * dt;
                }
            }
            foreach (var col in colliders)
            {
                if (col.isTrigger || col.GetComponent<Rigidbody>() == null)
                {
                    continue;
                }
                foreach (var trigger in colliders)
                {
                    if (!trigger.isTrigger || trigger.gameObject == col.gameObject)
                    {
                        continue;
                    }
                    var centre = col.centre;
                    bool overlap = Vector3.Distance(trigger.ClosestPoint(centre), centre) <= col.radius0;
                    if (overlap && inside.Add((col, trigger)))
                    {
                        foreach (var mb in trigger.gameObject.components.ToArray())
                        {
                            if (mb is MonoBehaviour m)
                            {
                                Engine.Send(m, "OnTriggerEnter", col);
                            }
                        }
                        foreach (var mb in col.gameObject.components.ToArray())
                        {
                            if (mb is MonoBehaviour m)
                            {
                                Engine.Send(m, "OnTriggerEnter", trigger);
                            }
                        }
                    }
                    else if (!overlap)
                    {
                        // Leaving a trigger only forgets the pair, and no OnTriggerExit is sent,
                        // unlike Unity.
                        inside.Remove((col, trigger));
                    }
                }
            }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        float TanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

        float Aspect { get { return (float)Screen.width / Screen.height; } }

        // Screen points run from the bottom left, in pixels.
        public Ray ScreenPointToRay(Vector3 position)
        {
            var local = new Vector3((2 * position.x / Screen.width - 1) * TanHalf * Aspect, (2 * position.y / Screen.height - 1) * TanHalf, 1);
            return new Ray(transform.position, transform.rotation * local);
        }

        // z is the depth in front of the camera; behind it, z is negative.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((l.x / (l.z * TanHalf * Aspect) + 1) / 2 * Screen.width, (l.y / (l.z * TanHalf) + 1) / 2 * Screen.height, l.z);
        }
    }
}

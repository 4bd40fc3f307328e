// Stand-in for Unity (UnityEngine): the camera's screen rays, box colliders, ray casts and
// trigger messages, computed for real from the transforms.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The first active, enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject o in Host.objects)
                {
                    Camera c = o.GetComponent<Camera>();
                    if (c != null && c.enabled && o.tag == "MainCamera" && o.activeInHierarchy) return c;
                }
                return null;
            }
        }

        /// <summary>A perspective ray through a screen point, (0,0) being the bottom left corner.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float x = (position.x / Screen.width * 2f - 1f) * tan * Screen.width / Screen.height;
            float y = (position.y / Screen.height * 2f - 1f) * tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    /// <summary>A box in its object's local space; a quad is a box whose size z is 0.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = new Vector3(1, 1, 1);

        internal Vector3[] Corners()
        {
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
            {
                Vector3 sign = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                corners[i] = transform.TransformPoint(center + Vector3.Scale(size, sign));
            }
            return corners;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();

        static List<BoxCollider> Colliders()
        {
            List<BoxCollider> found = new List<BoxCollider>();
            foreach (GameObject o in Host.objects)
            {
                // Only the first enabled-or-not BoxCollider of each object is looked at, and no
                // other collider type takes part. Unity tests every collider on an object.
                BoxCollider c = o.GetComponent<BoxCollider>();
                if (c != null && c.enabled && o.activeInHierarchy) found.Add(c);
            }
            return found;
        }

        static float Axis(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

        static bool Hit(BoxCollider box, Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 o = box.transform.InverseTransformPoint(ray.origin);
            Vector3 d = box.transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            // With near starting at 0, a ray whose origin is inside a box hits it at distance 0.
            // Unity reports no hit for a collider the ray starts inside.
            float near = 0f, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float low = Axis(box.center, i) - Axis(box.size, i) / 2f;
                float high = Axis(box.center, i) + Axis(box.size, i) / 2f;
                if (Math.Abs(Axis(d, i)) < 1e-9f)
                {
                    if (Axis(o, i) < low || Axis(o, i) > high) return false;
                    continue;
                }
                float t1 = (low - Axis(o, i)) / Axis(d, i);
                float t2 = (high - Axis(o, i)) / Axis(d, i);
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return false;
            }
            hit.distance = near;
            hit.point = ray.origin + ray.direction * near;
            hit.collider = box;
            return true;
        }

        /// <summary>The nearest hit on an active collider.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            bool any = false;
            foreach (BoxCollider box in Colliders())
            {
                RaycastHit hit;
                if (Hit(box, ray, out hit) && (!any || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    any = true;
                }
            }
            return any;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (BoxCollider box in Colliders())
            {
                RaycastHit hit;
                if (Hit(box, ray, out hit) && hit.distance <= maxDistance) hits.Add(hit);
            }
            return hits.ToArray();
        }

        /// <summary>Separating-axis test of two boxes.</summary>
        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3[] ca = a.Corners(), cb = b.Corners();
            float reach = (ca[7] - ca[0]).magnitude / 2f + (cb[7] - cb[0]).magnitude / 2f;
            if (Vector3.Distance((ca[7] + ca[0]) / 2f, (cb[7] + cb[0]) / 2f) > reach) return false;
            List<Vector3> axes = new List<Vector3>();
            Quaternion ra = a.transform.rotation, rb = b.transform.rotation;
            Vector3[] own = { ra * new Vector3(1, 0, 0), ra * Vector3.up, ra * Vector3.forward, rb * new Vector3(1, 0, 0), rb * Vector3.up, rb * Vector3.forward };
            axes.AddRange(own);
            for (int i = 0; i < 3; i++)
            {
                for (int j = 3; j < 6; j++) axes.Add(Vector3.Cross(own[i], own[j]));
            }
            foreach (Vector3 axis in axes)
            {
                if (axis.magnitude < 1e-6f) continue;
                float minA = float.MaxValue, maxA = float.MinValue, minB = float.MaxValue, maxB = float.MinValue;
                for (int k = 0; k < 8; k++)
                {
                    float pa = Vector3.Dot(ca[k], axis), pb = Vector3.Dot(cb[k], axis);
                    minA = Math.Min(minA, pa); maxA = Math.Max(maxA, pa);
                    minB = Math.Min(minB, pb); maxB = Math.Max(maxB, pb);
                }
                if (maxA < minB || maxB < minA) return false;
            }
            return true;
        }

        /// <summary>Sends OnTriggerEnter to both objects when two colliders start to overlap and one is a trigger.</summary>
        internal static void SendTriggers()
        {
            List<BoxCollider> colliders = Colliders();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider a = colliders[i], b = colliders[j];
                    // No Rigidbody is needed on either object here, unlike Unity, which sends
                    // trigger messages only when one of the pair has a Rigidbody. Only
                    // OnTriggerEnter is sent, never OnTriggerStay or OnTriggerExit.
                    if (!(a.isTrigger || b.isTrigger) || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    if (overlapping.Contains((a, b))) continue;
                    foreach (Component c in a.gameObject.components.ToArray())
                    {
                        if (c is MonoBehaviour) Host.Send(c, "OnTriggerEnter", b);
                    }
                    foreach (Component c in b.gameObject.components.ToArray())
                    {
                        if (c is MonoBehaviour) Host.Send(c, "OnTriggerEnter", a);
                    }
                }
            }
            overlapping = now;
        }
    }
}

using System;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// A plain physics step: rigidbodies move by their velocity; sphere colliders that overlap
    /// raise trigger messages (one of them a trigger) or OnCollisionEnter (both solid). No gravity,
    /// no bounce.
    /// </summary>
    public static class Physics {
        const int IgnoreRaycastLayer = 2;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>The nearest collider that the ray meets within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            foreach (SphereCollider s in Colliders()) {
                if (s.gameObject.layer == IgnoreRaycastLayer) { continue; }
                Vector3 toCenter = s.transform.position - ray.origin;
                float along = toCenter.x * ray.direction.x + toCenter.y * ray.direction.y + toCenter.z * ray.direction.z;
                float offSq = toCenter.magnitude * toCenter.magnitude - along * along;
                float r = s.radius;
                if (offSq > r * r) { continue; }
                float enter = along - (float)Math.Sqrt(r * r - offSq);
                // A ray that starts inside a sphere hits it at distance 0 here, while Unity does
                // not detect a collider that contains the ray's origin.
                if (enter < 0f) { enter = 0f; }
                if (along >= 0f && enter <= nearest) {
                    nearest = enter;
                    hitInfo.collider = s;
                }
            }
            return !(hitInfo.collider is null);
        }

        static List<SphereCollider> Colliders() {
            List<SphereCollider> list = new List<SphereCollider>();
            foreach (GameObject go in Player.objects) {
                if (go.activeInHierarchy) {
                    foreach (Component c in go.components) {
                        if (c is SphereCollider s) { list.Add(s); }
                    }
                }
            }
            return list;
        }

        internal static void Step(float dt) {
            foreach (GameObject go in Player.objects.ToArray()) {
                Rigidbody body = go.activeInHierarchy ? go.GetComponent<Rigidbody>() : null;
                if (body != null) {
                    body.velocity = body.velocity * Math.Max(0f, 1f - body.drag * dt);
                    go.transform.position = go.transform.position + body.velocity * dt;
                }
            }
            List<SphereCollider> all = Colliders();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++) {
                for (int j = i + 1; j < all.Count; j++) {
                    SphereCollider a = all[i];
                    SphereCollider b = all[j];
                    // Unlike Unity, touching pairs raise messages with no Rigidbody on either
                    // object, no OnTriggerExit or OnCollisionStay or Exit is sent, and each
                    // Collision passed is empty.
                    if (a.gameObject == b.gameObject || (a.transform.position - b.transform.position).magnitude >= a.radius + b.radius) { continue; }
                    bool isNew = !touching.Contains((a, b));
                    now.Add((a, b));
                    if (a.isTrigger || b.isTrigger) {
                        string message = isNew ? "OnTriggerEnter" : "OnTriggerStay";
                        Player.Call(a.gameObject, message, b);
                        Player.Call(b.gameObject, message, a);
                    } else if (isNew) {
                        Player.Call(a.gameObject, "OnCollisionEnter", new Collision());
                        Player.Call(b.gameObject, "OnCollisionEnter", new Collision());
                    }
                }
            }
            touching = now;
        }
    }
}

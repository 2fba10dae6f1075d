// Stand-in for Unity's 2D physics: bodies, joints and colliders hold their values and nothing is
// simulated. Forces change a body's velocity. Contacts come from the host (EngineHost.Touch/Part);
// they send the collision and trigger messages and are remembered for IsTouchingLayers. Raycasts
// test the circle colliders in the scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public Vector2 centerOfMass;
        public float mass = 1f;
        public float inertia = 1f;
        public float gravityScale = 1f;
        public bool simulated = true;
        public RigidbodyType2D bodyType;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            // Velocity changes at once by force times fixedDeltaTime over mass (force 10, step
            // 0.02, mass 2 adds 0.1), for every body type, whereas Unity applies the force in the
            // next physics step and only to dynamic bodies.
            velocity += force * ((mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime) / mass);
        }

        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(force, mode);
            Vector2 arm = position - (Vector2)transform.position;
            AddTorque(arm.x * force.y - arm.y * force.x, mode);
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            // Torque goes straight into angularVelocity, turned from radians to degrees: torque 1,
            // step 0.02, inertia 1 adds about 1.15 degrees per second, at once as with AddForce.
            angularVelocity += torque * ((mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime) / inertia) * (180f / (float)Math.PI);
        }
    }

    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public float density = 1f;
        public PhysicsMaterial2D sharedMaterial;

        internal Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public ContactPoint2D[] contacts { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public struct JointMotor2D
    {
        public float motorSpeed { get; set; }
        public float maxMotorTorque { get; set; }
    }

    public class WheelJoint2D : Joint2D
    {
        public JointMotor2D motor;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector2 point { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    [Serializable]
    public struct LayerMask
    {
        private static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        /// <summary>Layer numbers as the project's settings give them: Unity's built-in ones, then each
        /// new name gets the next free number on first use.</summary>
        public static int NameToLayer(string layerName)
        {
            // Unity returns -1 for a name not defined in the project; here the result is never
            // negative.
            int index = names.IndexOf(layerName);
            if (index < 0)
            {
                names.Add(layerName);
                index = names.Count - 1;
            }
            return index;
        }
    }

    public static class Physics2D
    {
        private class Touching
        {
            public Collider2D a, b;
            public Vector2 relativeVelocity;
        }

        private static readonly List<Touching> contacts = new List<Touching>();

        public static bool IsTouchingLayers(Collider2D collider, int layerMask)
        {
            return contacts.Any(c => Other(c, collider) is Collider2D other && other != null && (layerMask & (1 << other.gameObject.layer)) != 0);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D best = new RaycastHit2D();
            float length = direction.magnitude;
            Vector2 dir = length > 0f ? direction * (1f / length) : Vector2.zero;
            foreach (CircleCollider2D circle in World.Objects().Where(go => go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                .SelectMany(go => go.GetComponents<CircleCollider2D>()).Where(c => c.enabled))
            {
                Vector2 center = circle.transform.position;
                Vector3 scale = circle.transform.lossyScale;
                float r = circle.radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
                Vector2 toCenter = center - origin;
                float along = toCenter.x * dir.x + toCenter.y * dir.y;
                float off2 = toCenter.x * toCenter.x + toCenter.y * toCenter.y - along * along;
                float hitAt;
                if (toCenter.magnitude <= r)
                {
                    hitAt = 0f;
                }
                else if (length > 0f && along >= 0f && off2 <= r * r)
                {
                    hitAt = along - (float)Math.Sqrt(r * r - off2);
                }
                else
                {
                    continue;
                }
                if (hitAt <= distance && (best.collider == null || hitAt < best.distance))
                {
                    best = new RaycastHit2D { collider = circle, distance = hitAt, point = origin + dir * hitAt };
                }
            }
            return best;
        }

        private static Collider2D Other(Touching c, Collider2D self)
        {
            return c.a == (object)self ? c.b : c.b == (object)self ? c.a : null;
        }

        internal static void Contact(Collider2D a, Collider2D b, bool touching, Vector2 relativeVelocity)
        {
            Touching existing = contacts.FirstOrDefault(c => (c.a == (object)a && c.b == (object)b) || (c.a == (object)b && c.b == (object)a));
            if (touching == (existing != null))
            {
                return;
            }
            if (touching)
            {
                contacts.Add(new Touching { a = a, b = b, relativeVelocity = relativeVelocity });
            }
            else
            {
                contacts.Remove(existing);
            }
            bool trigger = a.isTrigger || b.isTrigger;
            string message = trigger ? (touching ? "OnTriggerEnter2D" : "OnTriggerExit2D") : (touching ? "OnCollisionEnter2D" : "OnCollisionExit2D");
            Deliver(a, b, message, trigger, relativeVelocity);
            Deliver(b, a, message, trigger, relativeVelocity);
        }

        private static void Deliver(Collider2D self, Collider2D other, string message, bool trigger, Vector2 relativeVelocity)
        {
            object arg = other;
            if (!trigger)
            {
                // The one contact point is the midpoint of the two transforms (at (0,0) and (2,0)
                // it is (1,0)), not the surface point Unity reports.
                Vector2 point = ((Vector2)self.transform.position + (Vector2)other.transform.position) * 0.5f;
                arg = new Collision2D
                {
                    collider = other,
                    relativeVelocity = relativeVelocity,
                    contacts = new[] { new ContactPoint2D { point = point, rigidbody = other.attachedRigidbody } }
                };
            }
            World.SendToObject(self.gameObject, message, arg);
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                World.SendToObject(body.gameObject, message, arg);
            }
        }

        internal static void StayAll()
        {
            // Only OnCollisionStay2D is sent for held contacts; pairs with a trigger get no
            // OnTriggerStay2D here, unlike Unity.
            foreach (Touching c in contacts.Where(c => !c.a.isTrigger && !c.b.isTrigger).ToList())
            {
                Deliver(c.a, c.b, "OnCollisionStay2D", false, c.relativeVelocity);
                Deliver(c.b, c.a, "OnCollisionStay2D", false, c.relativeVelocity);
            }
        }

        internal static void Forget(GameObject go)
        {
            contacts.RemoveAll(c => c.a.gameObject == null || c.b.gameObject == null || c.a.destroyed || c.b.destroyed);
        }

        internal static void Reset()
        {
            contacts.Clear();
        }
    }
}

// The contact messages of the physics stand-in (no Unity type): each step, pairs of colliders whose world bounds
// overlap get OnTriggerEnter/Stay/Exit or OnCollisionEnter/Stay/Exit, by Unity's rules for who takes part.
using System.Collections.Generic;

namespace UnityEngine
{
    static class Contacts
    {
        sealed class Pair
        {
            public long key;
            public Collider a;
            public Collider b;
            public bool trigger;
        }

        static readonly List<Pair> touching = new List<Pair>();

        internal static void Clear()
        {
            touching.Clear();
        }

        /// <summary>Enter on the first step two colliders touch, Stay on the later ones, Exit once they part (or one is
        /// disabled, deactivated or destroyed).</summary>
        internal static void Step()
        {
            List<Collider> colliders = new List<Collider>();
            List<Bounds> boxes = new List<Bounds>();
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (Collider c in Engine.AllComponents<Collider>())
            {
                if (c.IsLive && !(c is WheelCollider))
                {
                    colliders.Add(c);
                    boxes.Add(c.WorldBounds());
                    bodies.Add(c.attachedRigidbody);
                }
            }
            Dictionary<long, Pair> before = new Dictionary<long, Pair>();
            foreach (Pair p in touching)
            {
                before[p.key] = p;
            }
            List<Pair> now = new List<Pair>();
            List<KeyValuePair<Pair, bool>> messages = new List<KeyValuePair<Pair, bool>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra == null && rb == null)
                    {
                        continue;
                    }
                    Collider a = colliders[i], b = colliders[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !Moves(ra) && !Moves(rb))
                    {
                        continue;
                    }
                    if ((object)ra == rb || Jointed(ra, rb) || Jointed(rb, ra))
                    {
                        continue;
                    }
                    if (!boxes[i].Intersects(boxes[j]) || Physics.LayersIgnored(a.gameObject.layer, b.gameObject.layer) || Physics.PairIgnored(a, b))
                    {
                        continue;
                    }
                    if (!a.ReachesInto(boxes[j]) || !b.ReachesInto(boxes[i]))
                    {
                        continue;
                    }
                    long key = Physics.PairKey(a, b);
                    Pair pair;
                    bool entered = !before.TryGetValue(key, out pair) || pair.trigger != trigger;
                    if (entered)
                    {
                        pair = new Pair { key = key, a = a, b = b, trigger = trigger };
                    }
                    else
                    {
                        before.Remove(key);
                    }
                    now.Add(pair);
                    messages.Add(new KeyValuePair<Pair, bool>(pair, entered));
                }
            }
            touching.Clear();
            touching.AddRange(now);
            // When a collider is disabled, deactivated or destroyed while it is inside a trigger,
            // the other side still gets OnTriggerExit here. Unity sends no exit message in that
            // case.
            foreach (Pair gone in before.Values)
            {
                Send(gone, gone.trigger ? "OnTriggerExit" : "OnCollisionExit");
            }
            foreach (KeyValuePair<Pair, bool> message in messages)
            {
                Pair p = message.Key;
                // Stay goes out on every step that the bounds still overlap, with no check for a
                // sleeping body. Unity sends no collision stay events for sleeping rigidbodies.
                string name = p.trigger ? (message.Value ? "OnTriggerEnter" : "OnTriggerStay") : (message.Value ? "OnCollisionEnter" : "OnCollisionStay");
                Send(p, name);
            }
        }

        static bool Moves(Rigidbody body)
        {
            return body != null && !body.isKinematic;
        }

        /// <summary>Bodies held together by a joint do not collide (Unity's default).</summary>
        static bool Jointed(Rigidbody body, Rigidbody other)
        {
            if (body == null || other == null)
            {
                return false;
            }
            foreach (Joint joint in body.GetComponents<Joint>())
            {
                if ((object)joint.connectedBody == other)
                {
                    return true;
                }
            }
            return false;
        }

        static void Send(Pair pair, string message)
        {
            SendTo(pair.a, pair.b, message, pair.trigger);
            SendTo(pair.b, pair.a, message, pair.trigger);
        }

        /// <summary>To the behaviours on the collider's object and on its rigidbody's object, disabled ones included.</summary>
        static void SendTo(Collider self, Collider other, string message, bool trigger)
        {
            if (self.destroyed || self.gameObject == null)
            {
                return;
            }
            object argument = trigger ? (object)other : Describe(self, other);
            GameObject own = self.gameObject;
            Rigidbody body = self.attachedRigidbody;
            Deliver(own, message, argument);
            if (body != null && (object)body.gameObject != own)
            {
                Deliver(body.gameObject, message, argument);
            }
        }

        /// <summary>The other side, one contact at the middle of the bounds' overlap, its normal from the other's centre
        /// to this one's, and the other body's velocity less this one's.</summary>
        static Collision Describe(Collider self, Collider other)
        {
            Bounds mine = self.WorldBounds(), theirs = other.WorldBounds();
            Vector3 normal = (mine.center - theirs.center).normalized;
            Rigidbody selfBody = self.attachedRigidbody, otherBody = other.attachedRigidbody;
            Vector3 velocity = (otherBody != null ? otherBody.velocity : Vector3.zero) - (selfBody != null ? selfBody.velocity : Vector3.zero);
            ContactPoint contact = new ContactPoint
            {
                pointValue = (Vector3.Max(mine.min, theirs.min) + Vector3.Min(mine.max, theirs.max)) * 0.5f,
                normalValue = normal == Vector3.zero ? Vector3.up : normal
            };
            return new Collision { colliderValue = other, relativeVelocityValue = velocity, contactsValue = new[] { contact } };
        }

        static void Deliver(GameObject target, string message, object argument)
        {
            if (target.destroyed || !target.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in target.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && target.activeInHierarchy)
                {
                    Engine.Call(mb, message, argument);
                }
            }
        }
    }
}

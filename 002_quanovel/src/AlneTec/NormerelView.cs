using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PelnoTia;
using UnityEngine;

namespace AlneTec
{
    /// <summary>
    /// The network identity of an object: its view id, its owner, the data it was instantiated with,
    /// and remote calls to its [QuanovelRPC] methods. Every view with an id is registered for Find.
    /// Its owner's client sends the object's state (the transform's, and its Rigidbody2D's when it
    /// has one) at each send tick as the synchronization option says; the others apply it.
    /// </summary>
    public class NormerelView : UnityEngine.MonoBehaviour
    {
        private static readonly Dictionary<int, NormerelView> s_views = new Dictionary<int, NormerelView>();

        private int m_viewID;
        private bool m_registered;

        public int viewID
        {
            get { return m_viewID; }
            set
            {
                Unregister();
                m_viewID = value;
                s_views[value] = this;
                m_registered = true;
            }
        }

        /// <summary>The owner's player id; 0 for an object of the room (a scene object).</summary>
        public int ownerId { get; internal set; }

        /// <summary>True for the local player's objects, and offline.</summary>
        public bool isMine
        {
            get { return ownerId == NormerelNetwork.player.ID; }
        }

        public object[] instantiationData { get; internal set; }

        internal string prefabName;
        internal int group;

        /// <summary>How the owner sends the object's state to the other clients; Off sends nothing.</summary>
        public ViewSynchronization synchronization;
        /// <summary>Which of the transform's local position, rotation and scale the state holds.</summary>
        public OnSerializeTransform onSerializeTransformOption;
        /// <summary>Which of the Rigidbody2D's velocity and angular velocity the state holds.</summary>
        public OnSerializeRigidBody onSerializeRigidBodyOption;

        // The slots of a state. A slot the options leave out is null, and so is one that a delta
        // compressed state did not change.
        private const int StatePosition = 0;
        private const int StateRotation = 1;
        private const int StateScale = 2;
        private const int StateVelocity = 3;
        private const int StateAngularVelocity = 4;

        /// <summary>The state last sent; null makes the next one go whole (cleared when a player joins).</summary>
        internal object[] sentState;

        public static NormerelView Find(int viewID)
        {
            NormerelView view;
            return s_views.TryGetValue(viewID, out view) && view != null ? view : null;
        }

        /// <summary>
        /// Calls methodName on the targets. All and AllBuffered also run it here at once; the
        /// others run it where the room relay delivers it.
        /// </summary>
        public void RPC(string methodName, NormerelTargets targets, params object[] parameters)
        {
            NormerelNetwork.RPC(this, methodName, targets, null, parameters);
        }

        /// <summary>Calls methodName on one player's copy of this object.</summary>
        public void RPC(string methodName, NormerelPlayer targetPlayer, params object[] parameters)
        {
            NormerelNetwork.RPC(this, methodName, NormerelTargets.LimitedPlayer, new int[] { targetPlayer.ID }, parameters);
        }

        /// <summary>
        /// Runs the [QuanovelRPC] method of that name on the object's behaviours, private ones and
        /// those of base classes included; arguments are converted to the parameter types.
        /// </summary>
        internal void Invoke(string methodName, object[] parameters)
        {
            bool found = false;
            foreach (UnityEngine.MonoBehaviour behaviour in GetComponents<UnityEngine.MonoBehaviour>())
            {
                for (Type type = behaviour.GetType(); type != null && type != typeof(UnityEngine.MonoBehaviour); type = type.BaseType)
                {
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        ParameterInfo[] types = method.GetParameters();
                        if (method.Name != methodName || types.Length != parameters.Length || !method.IsDefined(typeof(QuanovelRPC), true))
                        {
                            continue;
                        }
                        found = true;
                        object[] args = new object[types.Length];
                        try
                        {
                            for (int i = 0; i < args.Length; i++)
                            {
                                args[i] = Convert(parameters[i], types[i].ParameterType);
                            }
                            method.Invoke(behaviour, args);
                        }
                        catch (TargetInvocationException e)
                        {
                            Debug.LogException(e.InnerException, this);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e, this);
                        }
                    }
                }
            }
            if (!found)
            {
                Debug.LogError("No [QuanovelRPC] method " + methodName + " with " + parameters.Length + " parameters on " + name, this);
            }
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, value);
            }
            return System.Convert.ChangeType(value, type);
        }

        /// <summary>
        /// The state to send at this tick, or null for none: Off sends nothing; UnreliableOnChange
        /// sends a state only when it changed, ReliableDeltaCompressed only the values that changed.
        /// </summary>
        internal object[] SerializeState()
        {
            if (synchronization == ViewSynchronization.Off)
            {
                return null;
            }
            Rigidbody2D body = GetComponent<Rigidbody2D>();
            object[] state = new object[]
            {
                transform.localPosition, transform.localRotation, transform.localScale,
                body == null ? (object)null : body.velocity, body == null ? (object)null : body.angularVelocity
            };
            for (int slot = 0; slot < state.Length; slot++)
            {
                if (!Holds(slot))
                {
                    state[slot] = null;
                }
            }
            object[] sent = sentState;
            if (sent != null && state.SequenceEqual(sent) && synchronization != ViewSynchronization.Unreliable)
            {
                return null;
            }
            sentState = state;
            if (synchronization == ViewSynchronization.ReliableDeltaCompressed && sent != null)
            {
                return state.Select((value, slot) => Equals(value, sent[slot]) ? null : value).ToArray();
            }
            return state;
        }

        /// <summary>A received state: the values that the options name go to the transform and the Rigidbody2D.</summary>
        private void OnNormerelSerializeView(object[] state)
        {
            Rigidbody2D body = GetComponent<Rigidbody2D>();
            for (int slot = 0; slot < state.Length; slot++)
            {
                object value = state[slot];
                if (value == null || !Holds(slot) || (slot >= StateVelocity && body == null))
                {
                    continue;
                }
                switch (slot)
                {
                    case StatePosition:
                        transform.localPosition = (Vector3)value;
                        break;
                    case StateRotation:
                        transform.localRotation = (Quaternion)value;
                        break;
                    case StateScale:
                        transform.localScale = (Vector3)value;
                        break;
                    case StateVelocity:
                        body.velocity = (Vector2)value;
                        break;
                    case StateAngularVelocity:
                        body.angularVelocity = (float)value;
                        break;
                }
            }
        }

        /// <summary>Whether the options put that slot in a state.</summary>
        private bool Holds(int slot)
        {
            OnSerializeTransform t = onSerializeTransformOption;
            switch (slot)
            {
                case StatePosition: return t == OnSerializeTransform.OnlyPosition || t == OnSerializeTransform.PositionAndRotation || t == OnSerializeTransform.All;
                case StateRotation: return t == OnSerializeTransform.OnlyRotation || t == OnSerializeTransform.PositionAndRotation || t == OnSerializeTransform.All;
                case StateScale: return t == OnSerializeTransform.OnlyScale || t == OnSerializeTransform.All;
                case StateVelocity: return onSerializeRigidBodyOption != OnSerializeRigidBody.OnlyAngularVelocity;
                default: return onSerializeRigidBodyOption != OnSerializeRigidBody.OnlyVelocity;
            }
        }

        private void Unregister()
        {
            NormerelView registered;
            if (m_registered && s_views.TryGetValue(m_viewID, out registered) && ReferenceEquals(registered, this))
            {
                s_views.Remove(m_viewID);
            }
            m_registered = false;
        }

        private void OnDestroy()
        {
            Unregister();
        }
    }
}

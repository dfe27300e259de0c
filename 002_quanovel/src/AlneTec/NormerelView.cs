using System;
using System.Collections.Generic;
using System.Reflection;
using PelnoTia;
using UnityEngine;

namespace AlneTec
{
    /// <summary>
    /// The network identity of an object: its view id, its owner, the data it was instantiated with,
    /// and remote calls to its [QuanovelRPC] methods. Every view with an id is registered for Find.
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

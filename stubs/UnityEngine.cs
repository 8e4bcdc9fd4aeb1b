// Stand-in for the Unity engine, which is not rebuilt: only the members that src/ calls, so that its
// scripts run as the engine runs them (components, messages, level loads, the console).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Takes only a GameObject here, throwing InvalidCastException for a component, whereas
        /// Unity also accepts a component and keeps its whole object.
        /// </summary>
        public static void DontDestroyOnLoad(Object p_target)
        {
            ((GameObject)p_target).m_kept = true;
        }
    }

    public class MonoBehaviour : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> s_live = new List<GameObject>();
        internal bool m_kept;
        private readonly List<MonoBehaviour> m_components = new List<MonoBehaviour>();

        public GameObject()
        {
            s_live.Add(this);
        }

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T l_component = new T();
            l_component.gameObject = this;
            m_components.Add(l_component);
            // Only Awake runs here; Unity also calls OnEnable at once.
            Call(l_component, "Awake", null);
            return l_component;
        }

        public void SendMessage(string p_name, object p_value = null)
        {
            // A message no component handles passes silently; Unity by default logs an error.
            foreach (MonoBehaviour l_component in m_components.ToArray())
            {
                Call(l_component, p_name, p_value);
            }
        }

        private static void Call(MonoBehaviour p_component, string p_name, object p_value)
        {
            MethodInfo l_method = p_component.GetType().GetMethod(p_name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (l_method != null)
            {
                l_method.Invoke(p_component, l_method.GetParameters().Length == 0 ? null : new[] { p_value });
            }
        }
    }

    public static class Application
    {
        public static string loadedLevelName;

        public static void LoadLevel(string p_name)
        {
            loadedLevelName = p_name;
            foreach (GameObject l_object in GameObject.s_live.ToArray())
            {
                if (!l_object.m_kept)
                {
                    GameObject.s_live.Remove(l_object);
                    l_object.SendMessage("OnDestroy");
                }
            }
            // There are no build settings, so every level has the index 0.
            foreach (GameObject l_object in GameObject.s_live.ToArray())
            {
                l_object.SendMessage("OnLevelWasLoaded", 0);
            }
        }
    }

    public static class Debug
    {
        public static void Log(object p_message)
        {
            Console.WriteLine(p_message);
        }

        public static void LogWarning(object p_message)
        {
            Console.WriteLine("Warning: " + p_message);
        }
    }
}

// Stand-in for the Unity engine's player loop, for the host's part only (example/ and the tests): one
// call runs a frame, another destroys the whole scene at quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        static readonly List<GameObject> destroyed = new List<GameObject>();

        /// <summary>
        /// The destroys that the host's pointer calls asked for, as Unity does them before the frame's end, then Starts,
        /// Updates, the coroutines that yielded before this frame, and the deferred destroys.
        /// </summary>
        public static void Frame()
        {
            DestroyDeferred();
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                if (Call(behaviour, "Start") is IEnumerator routine) Run(behaviour, routine);
            }
            foreach (MonoBehaviour behaviour in Behaviours()) Call(behaviour, "Update");

            var due = routines.ToList();
            routines.Clear();
            foreach (var (owner, routine) in due.Where(r => !r.owner.destroyed)) Run(owner, routine);
            DestroyDeferred();
        }

        /// <summary>Destroys every object, as quitting does, so each OnDestroy runs.</summary>
        public static void Quit()
        {
            destroyed.AddRange(Objects.Where(g => g.transform.parent == null));
            routines.Clear();
            DestroyDeferred();
        }

        static void DestroyDeferred()
        {
            while (destroyed.Count > 0)
            {
                GameObject gameObject = destroyed[0];
                destroyed.RemoveAt(0);
                if (!Objects.Contains(gameObject)) continue;
                gameObject.transform.SetParent(null);
                DestroyTree(gameObject);
            }
        }

        internal static void Destroy(GameObject gameObject) => destroyed.Add(gameObject);

        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext()) routines.Add((owner, routine));
        }

        /// <summary>Calls a lifecycle method, which may be private or declared in a base class.</summary>
        internal static object Call(Component component, string name)
        {
            for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method != null) return method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            return null;
        }

        static List<MonoBehaviour> Behaviours() =>
            Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.awoken).ToList();

        static void DestroyTree(GameObject gameObject)
        {
            Objects.Remove(gameObject);
            for (int i = 0; i < gameObject.transform.childCount; i++) DestroyTree(gameObject.transform.GetChild(i).gameObject);
            foreach (Component component in gameObject.components)
            {
                component.destroyed = true;
                if (component.awoken) Call(component, "OnDestroy");
            }
        }
    }
}

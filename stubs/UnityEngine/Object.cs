// Stand-in for the Unity engine, not the engine: scene objects, components and their lifecycle, only as
// far as the game's scripts and the example host use them. Positions are world positions; there is no
// rendering, physics or layout.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Clones the whole hierarchy; each clone component gets the original's serialized fields, with
        /// references into the original hierarchy pointing to their clones; then the clones awake.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = Clone(original, map);
            foreach (var pair in map)
            {
                if (pair.Key is not Component component || component is Transform) continue;
                for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!IsSerialized(field)) continue;
                        object value = field.GetValue(component);
                        field.SetValue(pair.Value, value is Object o && map.TryGetValue(o, out Object copy) ? copy : value);
                    }
                }
            }
            clone.transform.SetParent(parent);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.AwakeTree();
            return clone;
        }

        static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(original.name) { tag = original.tag };
            clone.activeSelf = original.activeSelf;
            clone.transform.position = original.transform.position;
            clone.transform.rotation = original.transform.rotation;
            map[original] = clone;
            map[original.transform] = clone.transform;
            foreach (Component component in original.components.Where(c => c is not Transform))
            {
                map[component] = clone.Attach((Component)Activator.CreateInstance(component.GetType(), true));
            }
            for (int i = 0; i < original.transform.childCount; i++)
            {
                Clone(original.transform.GetChild(i).gameObject, map).transform.SetParent(clone.transform);
            }
            return clone;
        }

        /// <summary>What Unity serializes: public or [SerializeField] fields, never delegates or events.</summary>
        internal static bool IsSerialized(FieldInfo field) =>
            !field.IsInitOnly && !typeof(Delegate).IsAssignableFrom(field.FieldType) &&
            (field.IsPublic && !field.IsDefined(typeof(NonSerializedAttribute)) || field.IsDefined(typeof(SerializeField)));

        /// <summary>Deferred to the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.Destroy(obj as GameObject ?? ((Component)obj).gameObject);

        /// <summary>No scene is unloaded here, so there is nothing to keep.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T[] FindObjectsOfType<T>() =>
            Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();

        /// <summary>Every object here is a UI object, so its transform is a RectTransform.</summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = (Transform)Attach(new RectTransform());
            Engine.Objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Activating awakes the components that have not awoken yet, as a loaded scene does.</summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            AwakeTree();
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Attach((Component)Activator.CreateInstance(typeof(T), true));
            AwakeTree();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.Objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal void AwakeTree()
        {
            if (!activeInHierarchy) return;
            foreach (Component component in components.Where(c => !c.awoken).ToList())
            {
                component.awoken = true;
                Engine.Call(component, "Awake");
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.AwakeTree();
            }
        }
    }

    public class Component : Object
    {
        internal bool awoken, started, destroyed;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs to the first yield at once; each yield resumes at the next frame.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();

        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; }
        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public int GetSiblingIndex() => parent == null ? 0 : parent.children.IndexOf(this);

        /// <summary>Keeps the world position.</summary>
        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class RectTransform : Transform { }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        /// <summary>One pixel is one world unit.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }
}

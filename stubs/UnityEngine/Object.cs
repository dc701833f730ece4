// Stand-in for the Unity engine: objects, components and the transform hierarchy (no engine, no rendering).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original)
        {
            // Deep clone: every reference into the original's hierarchy points at the clone's own part.
            var map = new Dictionary<object, object>();
            foreach (GameObject go in original.Hierarchy())
            {
                // MemberwiseClone copies every field, unserialized private ones too, where Unity's
                // Instantiate copies only serialized fields.
                map[go] = go.MemberwiseClone();
                foreach (Component c in go.components)
                    map[c] = c.MemberwiseClone();
            }
            foreach (object clone in map.Values)
                for (Type t = clone.GetType(); t != null; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(clone);
                        if (value != null && map.TryGetValue(value, out object mapped))
                            f.SetValue(clone, mapped);
                        else if (value is IList list)
                        {
                            IList copy = value is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(value.GetType(), list);
                            for (int i = 0; i < copy.Count; i++)
                                if (copy[i] != null && map.TryGetValue(copy[i], out mapped))
                                    copy[i] = mapped;
                            f.SetValue(clone, copy);
                        }
                    }
            var root = (GameObject)map[original];
            root.name += "(Clone)";
            root.transform.m_Parent = null;
            Engine.objects.AddRange(root.Hierarchy());
            Engine.Refresh(root);
            return root;
        }

        public static void DontDestroyOnLoad(GameObject target) { target.kept = true; }

        public static void DestroyImmediate(GameObject obj) { Engine.Destroy(obj); }

        public static T[] FindObjectsOfType<T>() where T : Component { return Engine.Active<T>().ToArray(); }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, kept, destroyed;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Engine.Refresh(this);
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        /// <summary>
        /// An undefined tag gives an empty array here; Unity throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray(); }

        internal IEnumerable<GameObject> Hierarchy() { return transform.children.SelectMany(c => c.gameObject.Hierarchy()).Prepend(this); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public bool CompareTag(string tag) { return gameObject.tag == tag; }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null), methodName); }

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            var coroutine = new Coroutine { routine = routine, owner = this, name = methodName };
            Engine.coroutines.Add(coroutine);
            Engine.Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(string methodName) { Engine.Stop(this, methodName); }
    }

    public class Transform : Component
    {
        internal Transform m_Parent;
        internal List<Transform> children = new List<Transform>();
        float m_Angle;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return m_Parent; } }
        public int childCount { get { return children.Count; } }

        public Vector3 position
        {
            // Parents only add their positions here; Unity also applies the parents' rotation and
            // scale.
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        /// <summary>
        /// Angles are kept as summed, unlike Unity, which returns eulerAngles within 0 to 360.
        /// </summary>
        public Vector3 eulerAngles { get { return new Vector3(0f, 0f, m_Angle); } set { m_Angle = value.z; } }
        public Quaternion rotation { get { return new Quaternion { angle = m_Angle }; } set { m_Angle = value.angle; } }

        /// <summary>
        /// x and y turns are ignored; Unity rotates about all three axes.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) { m_Angle += zAngle; }

        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            m_Parent?.children.Remove(this);
            m_Parent = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
                position = world;
        }
    }

    public class RectTransform : Transform { }
}

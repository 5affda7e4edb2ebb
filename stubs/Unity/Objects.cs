// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Transform, RectTransform, Behaviour, MonoBehaviour, Sprite): a tree of GameObjects with
// components, active flags, component look-ups and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        [SerializeField] private string m_Name = "";

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            if (source == null)
            {
                throw new ArgumentException("Instantiate takes a GameObject or a Component");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from)
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            // With a null parent the copy is in no list of Engine.roots, so the engine's frames
            // and look-ups never reach it; Unity places it at the root of the scene.
            copy.transform.SetParent(parent, false);
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform, false);
            copy.SetActiveQuiet(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components)
            {
                if (component is Transform) continue;
                Component clone = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.AddExisting(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        // Unity copies the serialized fields: public ones and those marked [SerializeField].
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.Attributes & FieldAttributes.NotSerialized) != 0 || field.IsInitOnly) continue;
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                    field.SetValue(to, Remap(field.GetValue(from), field.FieldType, map));
                }
            }
        }

        private static object Remap(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            }
            if (value is UnityEventBase)
            {
                // The clone gets a new event with no listeners; Unity copies the persistent
                // listeners set in the Inspector, though not those added at run time.
                return Activator.CreateInstance(value.GetType(), true);
            }
            if (value is Array array)
            {
                Array result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(Remap(array.GetValue(i), null, map), i);
                }
                return result;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList result = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    result.Add(Remap(item, null, map));
                }
                return result;
            }
            // A field holding a plain serializable class keeps the same instance in the clone
            // here, while Unity gives the clone its own copy.
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, true)
        {
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddExisting((Component)Activator.CreateInstance(type, true));
                }
            }
        }

        internal GameObject(string name, bool rect, bool inScene)
        {
            this.name = name;
            AddExisting(rect ? new RectTransform() : new Transform());
            if (inScene)
            {
                Engine.roots.Add(this);
            }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (was && !activeInHierarchy)
            {
                // Disabling an object stops the coroutines of the behaviours it and its children hold.
                foreach (MonoBehaviour behaviour in AllComponents<MonoBehaviour>(false))
                {
                    behaviour.StopAllCoroutines();
                }
            }
        }

        internal void SetActiveQuiet(bool value)
        {
            active = value;
        }

        internal T AddExisting<T>(T component) where T : Component
        {
            component.owner = this;
            components.Add(component);
            return component;
        }

        /// <summary>
        /// Unity runs the new component's Awake and OnEnable at once; this stub runs neither.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            return AddExisting(new T());
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found) return found;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component component in components)
            {
                if (component is T match) found.Add(match);
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            List<T> found = AllComponents<T>(true);
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return AllComponents<T>(true).ToArray();
        }

        // Depth first, the object itself first; activeOnly: only objects active in the hierarchy.
        internal List<T> AllComponents<T>(bool activeOnly)
        {
            List<T> result = new List<T>();
            if (!activeOnly || activeInHierarchy)
            {
                Collect(this, result, activeOnly);
            }
            return result;
        }

        private static void Collect<T>(GameObject go, List<T> result, bool activeOnly)
        {
            foreach (Component component in go.components)
            {
                if (component is T found) result.Add(found);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (!activeOnly || child.gameObject.activeSelf)
                {
                    Collect(child.gameObject, result, activeOnly);
                }
            }
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return owner.GetComponentsInChildren<T>();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        [SerializeField] private Vector3 m_LocalScale = Vector3.one;
        [SerializeField] private Quaternion m_LocalRotation;
        [SerializeField] private Vector3 m_LocalPosition;

        public Transform parent
        {
            get { return parentTransform; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public virtual Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        // World position: the local positions summed up the tree, each scaled by its parents' scales.
        public Vector3 position
        {
            get
            {
                if (parentTransform == null) return localPosition;
                Vector3 p = parentTransform.position;
                Vector3 s = parentTransform.lossyScale;
                Vector3 l = localPosition;
                // Rotation is left out here; Unity also turns the local position by the parents'
                // rotations.
                return new Vector3(p.x + l.x * s.x, p.y + l.y * s.y, p.z + l.z * s.z);
            }
        }

        public Vector3 lossyScale
        {
            get
            {
                if (parentTransform == null) return localScale;
                Vector3 s = parentTransform.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // The local values are kept: the layers and parents the scripts move things between are not scaled apart.
        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        /// <summary>
        /// worldPositionStays is ignored in this stub; with true, Unity changes the local position,
        /// rotation and scale so that the world ones stay.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                Engine.roots.Remove(gameObject);
            }
            parentTransform = newParent;
            // A null parent leaves the object out of Engine.roots, so the engine's frames and
            // look-ups no longer reach it; in Unity it becomes a root of the scene.
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100, 100);
        [SerializeField] private Vector2 m_AnchoredPosition;
        [SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return m_AnchoredPosition; }
            set { m_AnchoredPosition = value; }
        }

        public override Vector3 localPosition
        {
            // Here localPosition is the anchoredPosition with z dropped; in Unity the two differ
            // wherever the anchor reference point is not at the parent's pivot, and z is kept.
            get { return m_AnchoredPosition; }
            set { m_AnchoredPosition = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        // The size the anchors stretch over the parent's rect, plus sizeDelta.
        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                RectTransform parentRect = parent as RectTransform;
                if (parentRect != null)
                {
                    Vector2 parentSize = parentRect.rect.size;
                    size.x += (anchorMax.x - anchorMin.x) * parentSize.x;
                    size.y += (anchorMax.y - anchorMin.y) * parentSize.y;
                }
                return new Rect(-size.x * pivot.x, -size.y * pivot.y, size.x, size.y);
            }
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.Start(this, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopAll(this);
        }
    }

    /// <summary>
    /// Empty in this stub; Unity's Sprite carries its texture, rect and pivot.
    /// </summary>
    public class Sprite : Object
    {
    }
}

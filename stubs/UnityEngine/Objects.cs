// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour, ScriptableObject). Not Unity: a plain replacement so the game's scripts
// run on dotnet. Destroyed objects compare equal to null, as in Unity. Child and component lookups
// that a prefab would answer (Transform.Find, GetChild, GetComponent) make a blank one when absent;
// TryGetComponent, GetComponent(s)InChildren and GameObject.Find stay strict.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && !obj.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object obj ? this == obj : other == null && !this;

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            // worldPositionStays is ignored here; in Unity, true keeps the copy's world position
            // under the new parent.
            return (T)Cloner.Instantiate(original, parent);
        }

        public static void Destroy(Object obj)
        {
            // Destruction takes effect at once here, while Unity destroys the object at the end of
            // the current frame.
            if (!obj) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component component && !(component is Transform))
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
            else obj.destroyed = true;
        }

        /// <summary>
        /// Does nothing in this stub; Unity keeps the object alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in PlayerLoop.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var component in go.components)
                    if (component is T found) return found;
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool isAsset;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            var t = new RectTransform();
            t.go = this;
            components.Add(t);
            if (!asset) PlayerLoop.roots.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf => active;

        public bool activeInHierarchy =>
            !destroyed && active && (transform.parent == null ? !isAsset : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) PlayerLoop.Wake(this);
        }

        /// <summary>Lenient: a missing component of a concrete type is added, as a prefab would hold it.</summary>
        public T GetComponent<T>()
        {
            foreach (var component in components)
                if (component is T found) return found;
            var type = typeof(T);
            if (destroyed || type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) return default;
            return (T)(object)AddComponent(type);
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = default;
            foreach (var item in components)
            {
                if (item is T found)
                {
                    component = found;
                    return true;
                }
            }
            return false;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.go = this;
            components.Add(component);
            if (activeInHierarchy) PlayerLoop.Wake(this);
            return component;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children.ToList()) Collect(child.gameObject, includeInactive, list);
        }

        public static GameObject Find(string name)
        {
            // Only the name is compared here, so a path such as "Canvas/Panel" finds nothing,
            // unlike Unity's GameObject.Find, which also accepts hierarchy paths.
            return PlayerLoop.SceneObjects().FirstOrDefault(go => go.activeInHierarchy && go.name == name);
        }

        internal void DestroyTree()
        {
            foreach (var child in transform.children.ToList()) child.gameObject.DestroyTree();
            transform.SetParent(null, false);
            PlayerLoop.roots.Remove(this);
            foreach (var component in components) component.destroyed = true;
            destroyed = true;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go.transform;

        public override string name
        {
            get => go.name;
            set => go.name = value;
        }

        public T GetComponent<T>() => go.GetComponent<T>();

        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;

        /// <summary>
        /// Adds local positions only, ignoring the parents' scale and rotation, which Unity
        /// applies.
        /// </summary>
        public Vector3 position => parentTransform == null ? localPosition : parentTransform.position + localPosition;

        /// <summary>
        /// worldPositionStays is ignored, so the local position is kept, whereas Unity with true
        /// adjusts it to keep the world position.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            bool was = go.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            if (newParent == null)
            {
                if (!go.isAsset && !go.destroyed && !PlayerLoop.roots.Contains(go)) PlayerLoop.roots.Add(go);
            }
            else
            {
                PlayerLoop.roots.Remove(go);
                newParent.children.Add(this);
            }
            if (!was && go.activeInHierarchy) PlayerLoop.Wake(go);
        }

        /// <summary>Lenient: a missing child is made blank, as the prefab would hold it.</summary>
        public Transform GetChild(int index)
        {
            while (children.Count <= index) MakeChild("GameObject");
            // Unity's GetChild throws for an index out of range instead of making children.
            return children[index];
        }

        /// <summary>Lenient: each missing part of the path is made as a blank child.</summary>
        public Transform Find(string path)
        {
            var current = this;
            foreach (var part in path.Split('/'))
                current = current.FindChild(part) ?? current.MakeChild(part);
            return current;
        }

        /// <summary>Strict lookup for the host: null when any part of the path is missing.</summary>
        public Transform FindStrict(string path)
        {
            var current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.FindChild(part);
                if (current == null) return null;
            }
            return current;
        }

        internal Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);

        internal Transform MakeChild(string name)
        {
            var child = new GameObject(name, true);
            child.isAsset = go.isAsset;
            child.transform.SetParent(this, false);
            return child.transform;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs here, unlike Unity, which also calls the object's Awake and
        /// OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }
}

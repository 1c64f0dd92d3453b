// Stand-in for Unity's player loop, coroutines and Instantiate. Not Unity: the static driver that the
// host (example or tests) calls to run frames. Awake runs when a behaviour becomes active in the
// scene, Start before its first Update, Update each frame; coroutines resume after Update (null) or at
// the end of the frame (WaitForEndOfFrame). An exception in a message is logged, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Every object in the scene, parents before children.</summary>
        public static List<GameObject> SceneObjects()
        {
            var list = new List<GameObject>();
            foreach (var root in roots.ToList()) Walk(root, list);
            return list;
        }

        private static void Walk(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var child in go.transform.children.ToList()) Walk(child.gameObject, list);
        }

        /// <summary>Runs one frame of the given length.</summary>
        public static void Frame(float deltaTime = 0.1f)
        {
            Time.deltaTime = deltaTime;
            var behaviours = Running();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (var behaviour in behaviours.Where(b => b.isActiveAndEnabled && b.started)) Send(behaviour, "Update");
            // Any value yielded other than WaitForEndOfFrame, such as a nested IEnumerator or a
            // Coroutine, resumes after the next Update pass, where Unity would wait for it; and a
            // coroutine started during Update that yields null is stepped again in this same
            // frame, where Unity resumes it on the next frame.
            Resume(c => !(c.waiting is WaitForEndOfFrame));
            Resume(c => c.waiting is WaitForEndOfFrame);
        }

        /// <summary>Runs frames of the given length until the seconds have passed.</summary>
        public static void Run(float seconds, float deltaTime = 0.1f)
        {
            for (float passed = 0; passed < seconds - 0.0001f; passed += deltaTime) Frame(deltaTime);
        }

        /// <summary>Destroys everything in the scene and every running coroutine.</summary>
        public static void Clear()
        {
            foreach (var root in roots.ToList()) root.DestroyTree();
            roots.Clear();
            coroutines.Clear();
        }

        private static List<MonoBehaviour> Running()
        {
            return SceneObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(b => b.enabled && b.awoken).ToList();
        }

        internal static void Wake(GameObject go)
        {
            var list = new List<GameObject>();
            Walk(go, list);
            foreach (var item in list)
            {
                if (!item.activeInHierarchy) continue;
                foreach (var behaviour in item.components.OfType<MonoBehaviour>().ToList())
                {
                    if (behaviour.awoken || behaviour.destroyed) continue;
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
            }
        }

        private static void Send(MonoBehaviour behaviour, string message)
        {
            for (var type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method == null) continue;
                try
                {
                    method.Invoke(behaviour, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
                return;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        private static void Resume(Func<Coroutine, bool> which)
        {
            foreach (var coroutine in coroutines.Where(which).ToList()) Step(coroutine);
        }

        private static void Step(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.owner && coroutine.owner.gameObject.activeInHierarchy && coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (more) coroutine.waiting = coroutine.routine.Current;
            else coroutines.Remove(coroutine);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waiting;
    }

    public sealed class WaitForEndOfFrame
    {
    }

    /// <summary>Instantiate: copies an object tree and points the references inside it at the copies.</summary>
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent)
        {
            var sourceRoot = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(sourceRoot, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component source && !(source is Transform)) CopyFields(source, pair.Value, map);
            clone.name = sourceRoot.name + "(Clone)";
            clone.transform.SetParent(parent, false);
            if (clone.activeInHierarchy) PlayerLoop.Wake(clone);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, true) { active = source.active };
            map[source] = copy;
            // Every transform is cast to RectTransform, and only its localPosition, localScale and
            // sizeDelta are copied; Unity's Instantiate copies the whole transform, rotation and
            // anchors included.
            var from = (RectTransform)source.transform;
            var to = (RectTransform)copy.transform;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
            map[from] = to;
            foreach (var component in source.components.Skip(1))
            {
                var made = (Component)Activator.CreateInstance(component.GetType(), true);
                made.go = copy;
                copy.components.Add(made);
                map[component] = made;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = to;
                to.children.Add(childCopy.transform);
            }
            return copy;
        }

        /// <summary>The fields Unity serializes: public or [SerializeField], not delegates or readonly.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != null && type != typeof(Component) && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(field.FieldType)) continue;
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField))) yield return field;
                }
            }
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (var field in SerializedFields(source.GetType())) field.SetValue(target, Copy(field.GetValue(source), map));
        }

        private static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out var mapped) ? mapped : obj;
                case Events.UnityEventBase _:
                    // A UnityEvent field comes out as a new empty event, so the clone keeps none
                    // of the original's listeners, not even the persistent ones that Unity copies.
                    return Activator.CreateInstance(value.GetType(), true);
                case string _:
                    return value;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) listCopy.Add(Copy(item, map));
                    return listCopy;
            }
            var type = value.GetType();
            // A field whose class is not [Serializable] keeps the very reference of the original,
            // so both objects share it; Unity does not serialize such a field, so its clone gets
            // what the constructor sets.
            if (type.IsPrimitive || type.IsEnum || !type.IsDefined(typeof(SerializableAttribute), false)) return value;
            var copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
            CopyFields(value, copy, map);
            return copy;
        }
    }
}

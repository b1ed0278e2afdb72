// Stand-in for the Unity engine: the scene, the frame loop, messages, destruction and Instantiate's clone.
// Step, Run, MarkPrefab and Roots are the host-side calls that example/ makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Host
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly List<GameObject> _scene = new List<GameObject>();
        private static readonly List<Component> _pendingAwake = new List<Component>();
        private static readonly List<Object> _pendingDestroy = new List<Object>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        private static bool _loading;

        /// <summary>
        /// The live root objects of the scene, in creation order.
        /// </summary>
        public static IEnumerable<GameObject> Roots => _scene.Where(g => g.transform.parent is null).ToList();

        internal static IEnumerable<GameObject> Scene => _scene.Where(g => !g._destroyed);

        /// <summary>
        /// Makes an object and its children an asset: never awakened, updated or found by physics.
        /// </summary>
        public static void MarkPrefab(GameObject prefab)
        {
            foreach (var t in prefab.transform.Hierarchy())
            {
                t.gameObject._asset = true;
                _scene.Remove(t.gameObject);
            }
        }

        /// <summary>
        /// Runs one frame of Time.deltaTime: Start where due, FixedUpdate, Update, coroutines, then the
        /// destroys of the frame.
        /// </summary>
        public static void Step()
        {
            Time.frameCount++;
            Time.time = (Time.frameCount - 1) * Time.deltaTime;
            var behaviours = _scene.ToList().SelectMany(g => g._components).OfType<MonoBehaviour>().Where(b => b._awoken).ToList();
            IEnumerable<MonoBehaviour> Live() => behaviours.Where(b => !b._destroyed && b.enabled && b.gameObject.activeInHierarchy);
            foreach (var b in Live().Where(b => !b._started))
            {
                b._started = true;
                // A Start that returns IEnumerator is invoked here, but its enumerator is dropped
                // and no coroutine runs, unlike Unity, which starts it as a coroutine.
                Send(b, "Start");
            }
            // FixedUpdate runs exactly once per Step in this stub, unlike Unity, which runs it on
            // its own fixed timestep, zero or more times per frame.
            foreach (var b in Live())
                Send(b, "FixedUpdate");
            foreach (var b in Live())
                Send(b, "Update");
            foreach (var coroutine in _coroutines.ToList())
                coroutine.Advance();
            _coroutines.RemoveAll(c => c._done);
            while (_pendingDestroy.Count > 0)
            {
                var destroyed = _pendingDestroy.ToList();
                _pendingDestroy.Clear();
                destroyed.ForEach(DestroyNow);
            }
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds / Time.deltaTime); i++)
                Step();
        }

        /// <summary>
        /// Destroys the scene's objects, builds the new one, then awakens it in creation order.
        /// </summary>
        internal static void Load(Action setup)
        {
            _scene.ToList().ForEach(DestroyNow);
            _pendingDestroy.Clear();
            _coroutines.Clear();
            _loading = true;
            try
            {
                setup();
            }
            finally
            {
                _loading = false;
            }
            var components = _pendingAwake.ToList();
            _pendingAwake.Clear();
            AwakeAll(components);
        }

        internal static void Register(GameObject gameObject) => _scene.Add(gameObject);

        /// <summary>
        /// Awakens new components now, or after the scene is set up while it loads.
        /// </summary>
        internal static void Added(params Component[] components)
        {
            if (_loading) _pendingAwake.AddRange(components);
            else AwakeAll(components);
        }

        internal static void AwakeAll(IEnumerable<Component> components)
        {
            foreach (var c in components.ToList())
            {
                if (_loading || c._awoken || c._destroyed || c.gameObject._asset || !c.gameObject.activeInHierarchy)
                    continue;
                c._awoken = true;
                // Only Awake is sent on creation. OnEnable, OnDisable and LateUpdate are never
                // sent in this stub, unlike Unity.
                if (c is MonoBehaviour) Send(c, "Awake");
            }
        }

        internal static Coroutine StartCoroutine(Coroutine coroutine)
        {
            if (!coroutine._done) _coroutines.Add(coroutine);
            return coroutine;
        }

        internal static void Destroy(Object obj)
        {
            if (obj is not null) _pendingDestroy.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            if (obj is GameObject g)
            {
                for (int i = g.transform.childCount - 1; i >= 0; i--)
                    DestroyNow(g.transform.GetChild(i).gameObject);
                foreach (var c in g._components.ToList())
                    DestroyNow(c);
                g.transform.SetParent(null);
                _scene.Remove(g);
            }
            else if (obj is Component c)
            {
                if (c._awoken && c is MonoBehaviour) Send(c, "OnDestroy");
                c.gameObject._components.Remove(c);
            }
            obj._destroyed = true;
        }

        /// <summary>
        /// Calls a message method, private or public, as the engine does: an exception is logged and
        /// the loop goes on.
        /// </summary>
        private static void Send(Component target, string message)
        {
            var type = target.GetType();
            if (!_messages.TryGetValue((type, message), out var method))
                _messages[(type, message)] = method = type.GetMethod(message, Members, null, Type.EmptyTypes, null);
            try
            {
                method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        /// <summary>
        /// Clones a GameObject's whole hierarchy, or a ScriptableObject, copying the serialized fields.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            if (original is not GameObject source)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                // The copy keeps the exact name, unlike Unity's Instantiate, which appends
                // "(Clone)".
                copy.name = original.name;
                CopyFields(original, copy, map);
                return (T)copy;
            }
            var root = CloneTree(source, parent, map);
            var components = map.Keys.OfType<Component>().Where(c => c is not Transform).ToList();
            foreach (var c in components)
                CopyFields(c, map[c], map);
            Added(components.Select(c => (Component)map[c]).ToArray());
            return root as T;
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // The clone keeps the source's name, unlike Unity, which appends "(Clone)" to an
            // instantiated root. Find by name can therefore match a clone and a prefab alike.
            var clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            clone.layer = source.layer;
            clone.SetActive(source.activeSelf);
            var t = clone.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            t.SetParent(parent);
            map[source] = clone;
            map[source.transform] = t;
            foreach (var c in source._components.Where(c => c is not Transform))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                clone.Attach(copy);
                map[c] = copy;
            }
            for (int i = 0; i < source.transform.childCount; i++)
                CloneTree(source.transform.GetChild(i).gameObject, t, map);
            return clone;
        }

        private static void CopyFields(object source, object copy, Dictionary<Object, Object> map)
        {
            (source as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            for (var type = source.GetType(); type.Assembly != typeof(object).Assembly; type = type.BaseType)
                foreach (var field in type.GetFields(Members | BindingFlags.DeclaredOnly))
                    if (!field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField))) && IsSerializable(field.FieldType))
                        field.SetValue(copy, CopyValue(field.GetValue(source), map));
            (copy as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        /// <summary>
        /// Every value type counts as serializable here, unlike Unity, which serializes a custom
        /// struct only when it is marked Serializable.
        /// </summary>
        private static bool IsSerializable(Type type) =>
            type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
            || (type.IsArray ? IsSerializable(type.GetElementType())
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? IsSerializable(type.GetGenericArguments()[0])
                : type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly);

        /// <summary>
        /// References into the cloned hierarchy point at the clone; lists, arrays and serializable
        /// classes are copied deep.
        /// </summary>
        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                // A null field of a serializable class stays null in this stub, unlike Unity,
                // which fills it with a new instance.
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string:
                    return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
            }
            var type = value.GetType();
            if (type.IsValueType) return value;
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var newList = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                    newList.Add(CopyValue(item, map));
                return newList;
            }
            var copy = type.GetConstructor(Members, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, copy, map);
            return copy;
        }
    }
}

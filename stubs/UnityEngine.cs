// Stand-in for the Unity engine (UnityEngine): the types the plug-ins use, a scene of GameObjects
// that gets Awake and Update by reflection as Unity sends its messages, coroutines, mouse input,
// ray casts against sphere colliders, and asset bundles read from a placeholder text file. No rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

#pragma warning disable CS0660, CS0661
namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public string name
        {
            get { return this is Component component ? component.gameObject.name : objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object a, Object b) => ReferenceEquals(Alive(a), Alive(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        private static Object Alive(Object obj) => obj is null || obj.destroyed ? null : obj;

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.scene.SelectMany(gameObject => gameObject.components).OfType<T>().ToArray();
        }

        public static void Destroy(Object obj)
        {
            // The object is marked destroyed at once, so it compares equal to null straight away;
            // Unity waits until the end of the current frame.
            obj.destroyed = true;
            if (obj is GameObject gameObject && Engine.scene.Remove(gameObject))
            {
                gameObject.components.ForEach(component => component.destroyed = true);
                gameObject.transform.children.ForEach(child => Destroy(child.gameObject));
            }
        }

        // A copy of the prefab's objects and components put into the scene, then each Awake run.
        public static GameObject Instantiate(GameObject original)
        {
            List<Component> copies = new List<Component>();
            GameObject copy = Copy(original, null, copies);
            copy.name = original.name + "(Clone)";
            copies.ForEach(component => Engine.Send(component, "Awake"));
            return copy;
        }

        private static GameObject Copy(GameObject original, Transform parent, List<Component> copies)
        {
            GameObject copy = new GameObject(original.name);
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.forward = original.transform.forward;
            foreach (Component component in original.components)
            {
                // Clones are shallow: a field that points to another object of the prefab still
                // points to the prefab's object, whereas Unity remaps such references to the
                // matching clone.
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                copies.Add(clone);
            }
            original.transform.children.ForEach(child => Copy(child.gameObject, copy.transform, copies));
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform = new Transform();

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform.gameObject = this;
            if (inScene)
                Engine.scene.Add(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (Engine.scene.Contains(this))
                Engine.Send(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parent;
        public Vector3 localPosition;
        public Vector3 forward = new Vector3(0, 0, 1);

        public Vector3 position
        {
            // The world position is the parent's position plus the local offset; the parent's
            // rotation and scale, which Unity applies, play no part here.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public void SetParent(Transform parent)
        {
            this.parent = parent;
            parent?.children.Add(this);
        }

        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string name in path.Split('/'))
                found = found?.children.FirstOrDefault(child => child.name == name);
            return found;
        }

        public void LookAt(Vector3 worldPosition) => forward = (worldPosition - position).normalized;
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Engine.Step(this, (IEnumerator)method.Invoke(this, null));
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public class Sprite : Object { }
    public class Material : Object { }
    public class MeshRenderer : Component { public Material material; }
    /// <summary>
    /// Raycast treats every collider as a sphere of this radius; Unity's base Collider has no
    /// radius, only SphereCollider does.
    /// </summary>
    public class Collider : Component { public float radius = 0.5f; }
    /// <summary>
    /// Here this is a plain settable field, which PlayerStatus sets; in Unity it is a read-only
    /// property that finds the enabled camera tagged MainCamera.
    /// </summary>
    public class Camera : Component { public static Camera main; }
    public static class Mathf { public static int Min(int a, int b) => Math.Min(a, b); }
    public struct RaycastHit { public Collider collider; }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public float magnitude => (float)Math.Sqrt(Dot(this, this));
        /// <summary>
        /// A zero vector gives NaN components here, whereas Unity returns the zero vector.
        /// </summary>
        public Vector3 normalized => new Vector3(x / magnitude, y / magnitude, z / magnitude);
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public static class Input
    {
        internal static readonly HashSet<int> pressed = new HashSet<int>();

        // The host's part: the button goes down in the next frame.
        public static void PressMouseButton(int button) => pressed.Add(button);
        public static bool GetMouseButtonDown(int button) => pressed.Contains(button);
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            direction = direction.normalized;
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                Vector3 toCenter = collider.transform.position - origin;
                float along = Vector3.Dot(toCenter, direction);
                float inside = collider.radius * collider.radius - Vector3.Dot(toCenter, toCenter) + along * along;
                float distance = along - (float)Math.Sqrt(inside);
                if (inside >= 0 && distance >= 0 && distance <= maxDistance)
                {
                    maxDistance = distance;
                    hitInfo.collider = collider;
                }
            }
            return hitInfo.collider != null;
        }
    }

    public class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // Each line after the first: a type, an asset's name or a prefab's child by path, then ':' and its components.
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
                return null;
            AssetBundle bundle = new AssetBundle();
            foreach (string line in File.ReadAllLines(path).Skip(1))
            {
                string[] parts = line.Split(':'), words = parts[0].Split(' ', 2), names = words[1].Split('/');
                if (!bundle.assets.TryGetValue(names[0], out Object asset))
                    bundle.assets[names[0]] = asset = words[0] == "GameObject" ? new GameObject(names[0], false) : (Object)Activator.CreateInstance(Type(words[0]));
                asset.name = names[0];
                Transform node = (asset as GameObject)?.transform;
                foreach (string name in names.Skip(1))
                    node = node.Find(name) ?? Child(node, name);
                foreach (string component in parts.Skip(1).SelectMany(list => list.Split(',')))
                    node.gameObject.AddComponent(Type(component.Trim()));
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object => assets.GetValueOrDefault(name) as T;

        private static Type Type(string name) => typeof(Object).Assembly.GetTypes().First(type => type.Name == name);

        private static Transform Child(Transform parent, string name)
        {
            GameObject child = new GameObject(name, false);
            child.transform.SetParent(parent);
            return child.transform;
        }
    }

    // The engine's loop, the host's part: each frame, Update on every MonoBehaviour in the scene that has one,
    // then the coroutines whose WaitForSeconds has run out.
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        private static readonly List<(MonoBehaviour owner, IEnumerator routine, float resume)> coroutines = new();
        public static float time;

        public static void Frame(float deltaTime)
        {
            time += deltaTime;
            foreach (MonoBehaviour behaviour in scene.SelectMany(gameObject => gameObject.components).OfType<MonoBehaviour>().ToList())
            {
                if (!behaviour.destroyed)
                    Send(behaviour, "Update");
            }
            foreach (var coroutine in coroutines.Where(coroutine => coroutine.resume <= time).ToList())
            {
                coroutines.Remove(coroutine);
                if (!coroutine.owner.destroyed)
                    Step(coroutine.owner, coroutine.routine);
            }
            Input.pressed.Clear();
        }

        internal static void Send(Component component, string message)
        {
            component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(component, null);
        }

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                coroutines.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }
    }
}

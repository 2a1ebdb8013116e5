// Stand-in for the parts of the Unity engine that the plugin and its host use: objects, game objects
// with components and a transform hierarchy, scriptable objects, assets and asset bundles. An asset
// bundle here is the placeholder format of src/slellydwacrid: one asset path a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // Every object here is active, so includeInactive leaves out nothing.
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            CollectComponents(found);
            return found.ToArray();
        }

        private void CollectComponents<T>(List<T> found)
        {
            found.AddRange(components.OfType<T>());
            foreach (var child in transform.children)
            {
                child.gameObject.CollectComponents(found);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Renderer : Component
    {
    }

    public class ScriptableObject : Object
    {
        // As Unity does, the new object's own Awake runs at once, before the caller can set a field.
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            var instance = new T();
            try
            {
                typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(instance, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return instance;
        }
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
    }

    public class Shader : Object
    {
    }

    public class Mesh : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AssetBundle : Object
    {
        private readonly HashSet<string> paths;
        private readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        private AssetBundle(IEnumerable<string> paths)
        {
            this.paths = new HashSet<string>(paths);
        }

        public static AssetBundle LoadFromStream(Stream stream)
        {
            using (var reader = new StreamReader(stream))
            {
                return new AssetBundle(reader.ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
            }
        }

        // A blank asset of type T named by its path, the same object for each load of one path.
        public T LoadAsset<T>(string name) where T : Object, new()
        {
            if (!paths.Contains(name))
            {
                return null;
            }
            if (!loaded.TryGetValue(name, out var asset))
            {
                asset = new T { name = name };
                loaded.Add(name, asset);
            }
            return asset as T;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}

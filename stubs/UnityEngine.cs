// Stand-in for the Unity engine: only what Wolfs and its libraries call. A component's Awake runs when it is added and
// its OnDestroy when its object is destroyed, as in Unity; an asset bundle is blank and gives an empty object by name.
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; } = "";

        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.components.ForEach(component => component.Send("OnDestroy"));
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new() { gameObject = this };
            components.Add(component);
            component.Send("Awake");
            return component;
        }

        public T? GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject = null!;

        public T? GetComponent<T>() => gameObject.GetComponent<T>();

        internal void Send(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromStream(Stream stream) => new();

        public T LoadAsset<T>(string name) where T : Object => (T)(Object)new GameObject(name);
    }
}

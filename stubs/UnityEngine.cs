// Stand-in for UnityEngine: not the engine, only what the mod calls. Nothing is drawn;
// the game's part runs Start and Update through SendMessage, as the engine would.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public readonly record struct Color(float r, float g, float b, float a);

    public static class Shader
    {
        private static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            if (!s_ids.TryGetValue(name, out int id))
                s_ids.Add(name, id = s_ids.Count);
            return id;
        }
    }

    /// <summary>Keeps colours by property id.</summary>
    public sealed class Material
    {
        private readonly Dictionary<int, Color> m_colors = new Dictionary<int, Color>();
        public bool HasProperty(int nameId) => m_colors.ContainsKey(nameId);
        public Color GetColor(int nameId) => m_colors[nameId];
        public void SetColor(int nameId, Color value) => m_colors[nameId] = value;
    }

    public sealed class GameObject
    {
        private readonly List<Component> m_components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public string name { get; }
        public Transform transform { get; }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            m_components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => m_components.OfType<T>().FirstOrDefault();

        /// <summary>Calls the named method on each component that has it.</summary>
        public void SendMessage(string methodName)
        {
            // A method that no component has is silently skipped, unlike Unity's default
            // SendMessage, which logs an error.
            foreach (Component component in m_components.ToList())
                component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(component, null);
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component { }

    public sealed class Renderer : Component
    {
        public Material material { get; set; }
    }

    public sealed class Transform : Component
    {
        private readonly List<Transform> m_children = new List<Transform>();

        /// <summary>
        /// Only adds this transform to the new parent's list and never removes it from an earlier
        /// parent, unlike Unity, which moves it.
        /// </summary>
        public void SetParent(Transform parent) => parent.m_children.Add(this);

        /// <summary>Follows a '/' path of child names.</summary>
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string name in path.Split('/'))
            {
                found = found?.m_children.Find(child => child.gameObject.name == name);
            }
            return found;
        }
    }
}

// A plain stand-in for the Unity engine, its UI and TextMeshPro.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum KeyCode
    {
        Backspace,
        Escape,
        Delete,
        Insert
    }

    public class Object
    {
        /// <summary>
        /// Only sends OnDestroy to a GameObject's components and removes nothing; Unity also
        /// removes the object, and destroying a component removes just that component.
        /// </summary>
        public static void Destroy(Object obj) => (obj as GameObject)?.SendMessage("OnDestroy");
    }

    public class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();

        public bool activeInHierarchy { get; private set; } = true;

        public void SetActive(bool value) => activeInHierarchy = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            _components.Add(component);
            Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        public void SendMessage(string methodName) => _components.ToList().ForEach(component => Call(component, methodName));

        private static void Call(Component component, string methodName) =>
            component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class MonoBehaviour : Component
    {
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public class Sprite : Object
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour
    {
        public bool isFocused { get; set; }
    }
}

namespace TMPro
{
    public class TMP_InputField : UnityEngine.MonoBehaviour
    {
        public bool isFocused { get; set; }
    }
}

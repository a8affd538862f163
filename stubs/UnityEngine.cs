// Stand-in for UnityEngine, the Unity engine's scripting API. A plain stand-in, not the engine: it
// has only the members that the three commands, the Fungus stand-in and the example call. Nothing is
// drawn; game time moves only when the host calls Time.Advance.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public class ExecuteInEditMode : Attribute { }

    public record struct Vector3(float x, float y, float z);

    public record struct Color(float r, float g, float b, float a);

    public record struct Color32(byte r, byte g, byte b, byte a)
    {
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class Object
    {
        public virtual string name { get; set; }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        bool active = true;

        /// <summary>
        /// On an active object the new component is enabled at once, so a MonoBehaviour gets OnEnable.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (active)
            {
                (component as MonoBehaviour)?.Call("OnEnable");
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// The object itself first, then its children depth first.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? transform.children.Select(child => child.gameObject.GetComponentInChildren<T>()).FirstOrDefault(found => found != null);

        /// <summary>
        /// Its MonoBehaviours get OnEnable or OnDisable when the state changes.
        /// </summary>
        public void SetActive(bool value)
        {
            if (value == active)
            {
                return;
            }
            active = value;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Call(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public override string name => gameObject.name;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                parentTransform?.children.Add(this);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Runs the named method of this component once that much game time has passed.
        /// </summary>
        public void Invoke(string methodName, float time) => Time.Schedule(time, () => Call(methodName));

        // Unity calls its messages (OnEnable, OnDisable) and invoked methods by name, protected ones too.
        internal void Call(string methodName) =>
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(this, null);
    }

    public class Animator : Component
    {
        /// <summary>
        /// Every trigger this Animator was given, in order.
        /// </summary>
        public List<string> Triggers { get; } = new List<string>();

        public void SetTrigger(string name) => Triggers.Add(name);
    }

    public class SpriteRenderer : Component
    {
        public string sortingLayerName { get; set; } = "Default";
    }

    public static class Time
    {
        static readonly List<(float due, Action action)> pending = new List<(float due, Action action)>();

        static float time;

        internal static void Schedule(float delay, Action action) => pending.Add((time + delay, action));

        /// <summary>
        /// The host moves game time on; what falls due runs, earliest first.
        /// </summary>
        public static void Advance(float seconds)
        {
            time += seconds;
            foreach (var due in pending.Where(p => p.due <= time).OrderBy(p => p.due).ToList())
            {
                pending.Remove(due);
                due.action();
            }
        }
    }
}

// Unity's UI module: SayAnimation.cs names the namespace and calls none of it; this type only lets it exist.
namespace UnityEngine.UI
{
    public class Text : Component { }
}

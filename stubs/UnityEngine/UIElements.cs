// Stand-in for the Unity engine's UI Toolkit (UnityEngine.UIElements): a tree of elements read
// from .uxml files, with labels, buttons, images and events the host sends. It lays out and
// draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine.UIElements
{
    public delegate void EventCallback<in T>(T evt);

    public abstract class EventBase { }
    public class MouseEnterEvent : EventBase { }
    public class MouseLeaveEvent : EventBase { }
    public class ClickEvent : EventBase { }

    public class VisualElement
    {
        readonly List<VisualElement> children = new List<VisualElement>();
        readonly List<(Type type, Action<EventBase> callback)> callbacks = new List<(Type, Action<EventBase>)>();

        public string name { get; set; }
        public bool visible { get; set; } = true;
        public bool enabledSelf { get; private set; } = true;

        public void Add(VisualElement child) => children.Add(child);
        public void Clear() => children.Clear();
        public IEnumerable<VisualElement> Children() => children;
        public void SetEnabled(bool value) => enabledSelf = value;

        public void RegisterCallback<T>(EventCallback<T> callback) where T : EventBase => callbacks.Add((typeof(T), e => callback((T)e)));

        /// <summary>Host: the event reaches this element's callbacks for its type.</summary>
        public void SendEvent(EventBase e)
        {
            foreach (var (type, callback) in callbacks.ToList().Where(c => c.type == e.GetType())) { callback(e); }
        }

        /// <summary>The first descendant, depth-first, of that type and, when one is given, that name.</summary>
        public T Q<T>(string name = null) where T : VisualElement
        {
            foreach (var child in children)
            {
                if (child is T match && (name == null || child.name == name)) { return match; }
                var found = child.Q<T>(name);
                if (found != null) { return found; }
            }
            return null;
        }
    }

    public class Label : VisualElement
    {
        public string text { get; set; }
    }

    public class Button : VisualElement
    {
        public event Action clicked;

        public Button() { RegisterCallback<ClickEvent>(_ => { if (enabledSelf) { clicked?.Invoke(); } }); }
    }

    public class Image : VisualElement
    {
        public Texture image { get; set; }
    }

    public class ScrollView : VisualElement { }
    public class TemplateContainer : VisualElement { }

    public class VisualTreeAsset : Object
    {
        XElement root;

        /// <summary>Host: reads a .uxml file, as the editor imports it.</summary>
        public static VisualTreeAsset Load(string path) => new VisualTreeAsset { root = XElement.Load(path), name = System.IO.Path.GetFileNameWithoutExtension(path) };

        /// <summary>A new tree each call: each element by its type name, with its name and text.</summary>
        public TemplateContainer CloneTree()
        {
            var container = new TemplateContainer();
            foreach (var element in root.Elements()) { container.Add(Build(element)); }
            return container;
        }

        static VisualElement Build(XElement xml)
        {
            var element = (VisualElement)Activator.CreateInstance(typeof(VisualElement).Assembly.GetType("UnityEngine.UIElements." + xml.Name.LocalName, true));
            element.name = (string)xml.Attribute("name");
            if (element is Label label) { label.text = (string)xml.Attribute("text"); }
            foreach (var child in xml.Elements()) { element.Add(Build(child)); }
            return element;
        }
    }

    public class UIDocument : MonoBehaviour
    {
        VisualElement root;

        public VisualTreeAsset visualTreeAsset;

        /// <summary>The tree of its visualTreeAsset, cloned when first asked for.</summary>
        public VisualElement rootVisualElement => root ??= visualTreeAsset.CloneTree();
    }
}

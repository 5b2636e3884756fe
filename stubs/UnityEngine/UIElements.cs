// Stand-in for the Unity engine, written for this project: not Unity.
// A real UI element tree (children, names, classes, stored styles, queries, events); no layout, no drawing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UIElements
{
    public enum DisplayStyle { Flex, None }

    public struct StyleEnum<T> where T : struct, IConvertible
    {
        public T value;
        public static implicit operator StyleEnum<T>(T v) => new StyleEnum<T> { value = v };
    }

    public struct StyleLength
    {
        public float value;
        public static implicit operator StyleLength(float v) => new StyleLength { value = v };
    }

    public struct StyleBackground
    {
        public Sprite sprite;
        public StyleBackground(Sprite v) { sprite = v; }
    }

    public interface IStyle
    {
        StyleBackground backgroundImage { get; set; }
        StyleEnum<DisplayStyle> display { get; set; }
        StyleLength marginLeft { get; set; }
    }

    class Style : IStyle
    {
        public StyleBackground backgroundImage { get; set; }
        public StyleEnum<DisplayStyle> display { get; set; }
        public StyleLength marginLeft { get; set; }
    }

    public class StyleSheet : ScriptableObject { }

    public struct VisualElementStyleSheetSet
    {
        internal List<StyleSheet> sheets;
        public void Add(StyleSheet styleSheet) => sheets.Add(styleSheet);
    }

    public abstract class EventBase { }
    public abstract class EventBase<T> : EventBase where T : EventBase<T>, new() { }
    public class MouseUpEvent : EventBase<MouseUpEvent> { }
    public delegate void EventCallback<in TEventType>(TEventType evt);

    public class VisualElement
    {
        readonly List<VisualElement> children = new List<VisualElement>();
        readonly HashSet<string> classes = new HashSet<string>();
        readonly List<StyleSheet> sheets = new List<StyleSheet>();
        readonly List<(Type type, Action<EventBase> callback)> callbacks = new List<(Type, Action<EventBase>)>();

        public string name { get; set; }
        public VisualElement parent { get; private set; }
        public IStyle style { get; } = new Style();
        public VisualElementStyleSheetSet styleSheets => new VisualElementStyleSheetSet { sheets = sheets };
        public IEnumerable<VisualElement> Children() => children;

        public void Add(VisualElement child)
        {
            child.parent?.Remove(child);
            children.Add(child);
            child.parent = this;
        }
        public void Insert(int index, VisualElement child)
        {
            child.parent?.Remove(child);
            children.Insert(index, child);
            child.parent = this;
        }
        public void Remove(VisualElement element)
        {
            // An element that is not a child is silently ignored, whereas Unity's Remove throws
            // ArgumentException.
            if (children.Remove(element)) element.parent = null;
        }

        public void AddToClassList(string className) => classes.Add(className);
        public void RemoveFromClassList(string className) => classes.Remove(className);
        public bool ClassListContains(string className) => classes.Contains(className);

        public void RegisterCallback<TEventType>(EventCallback<TEventType> callback) where TEventType : EventBase<TEventType>, new() =>
            callbacks.Add((typeof(TEventType), e => callback((TEventType)e)));
        public void SendEvent(EventBase e)
        {
            // Callbacks run synchronously and only on this element, matched by exact event type.
            // Unity dispatches through the panel and propagates events along the element's
            // ancestors.
            foreach (var c in callbacks.Where(c => c.type == e.GetType()).ToList()) c.callback(e);
        }

        internal IEnumerable<VisualElement> selfAndDescendants() => new[] { this }.Concat(children.SelectMany(c => c.selfAndDescendants()));
    }

    public class TextElement : VisualElement
    {
        public virtual string text { get; set; }
    }
    public class Label : TextElement { }
    public class Button : TextElement { }

    public class TextField : VisualElement
    {
        public string value { get; set; }
    }

    public class UIDocument : MonoBehaviour
    {
        VisualElement root;
        /// <summary>
        /// This is an empty element made on first access, and nothing loads a visual tree asset
        /// into it, unlike Unity's UIDocument.
        /// </summary>
        public VisualElement rootVisualElement => root ??= new VisualElement();
    }

    public struct UQueryBuilder<T> where T : VisualElement
    {
        internal List<T> elements;
        public List<T> ToList() => elements.ToList();
    }

    public static class UQueryExtensions
    {
        public static UQueryBuilder<T> Query<T>(this VisualElement e, string name = null, string className = null) where T : VisualElement =>
            new UQueryBuilder<T> { elements = e.selfAndDescendants().OfType<T>().Where(x => (name == null || x.name == name) && (className == null || x.ClassListContains(className))).ToList() };
        public static T Q<T>(this VisualElement e, string name = null, string className = null) where T : VisualElement =>
            e.Query<T>(name, className).elements.FirstOrDefault();
    }
}

namespace UnityEngine.UIElements.Experimental
{
    /// <summary>Only gives the namespace that the game imports a type: nothing in it is used.</summary>
    public static class Easing { }
}

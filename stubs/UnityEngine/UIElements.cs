// Stand-in for the Unity engine (UI Toolkit): elements with names, children and a display style,
// buttons, labels, and a document whose tree is read from a UXML file.
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace UnityEngine.UIElements
{
    public enum DisplayStyle
    {
        Flex,
        None
    }

    public class Style
    {
        public DisplayStyle display;
    }

    public class VisualElement
    {
        private readonly List<VisualElement> children = new List<VisualElement>();

        public string name { get; set; }
        public VisualElement parent { get; private set; }
        public Style style { get; } = new Style();

        public IEnumerable<VisualElement> Children() => children;

        public void Add(VisualElement child)
        {
            child.parent = this;
            children.Add(child);
        }

        /// <summary>The first element of type T with the name, this one or below it; null if none.</summary>
        public T Q<T>(string name) where T : VisualElement
        {
            if (this is T match && this.name == name)
            {
                return match;
            }
            foreach (VisualElement child in children)
            {
                T found = child.Q<T>(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class Button : VisualElement
    {
        public event Action clicked;

        /// <summary>What a click on the button sends.</summary>
        public void Click() => clicked?.Invoke();
    }

    public class Label : VisualElement
    {
        public string text { get; set; }
    }

    public class UIDocument : MonoBehaviour
    {
        /// <summary>The UXML file that the document shows.</summary>
        public string uxmlPath;
        private VisualElement root;

        public VisualElement rootVisualElement => root ??= Load(XDocument.Load(uxmlPath).Root);

        private static VisualElement Load(XElement element)
        {
            VisualElement visual = element.Name.LocalName switch
            {
                "Button" => new Button(),
                "Label" => new Label { text = (string)element.Attribute("text") },
                _ => new VisualElement()
            };
            visual.name = (string)element.Attribute("name");
            foreach (XElement child in element.Elements())
            {
                visual.Add(Load(child));
            }
            return visual;
        }
    }
}

// Stand-in of the Unity engine, not the engine: a plain tree of objects with components, no
// rendering and no layout. Only the members that the mods call, plus what the stand-in game needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool Destroyed;

        public virtual string name { get => _name; set => _name = value; }

        /// <summary>
        /// Unity defers destruction to the end of the frame; this stub removes the object, its
        /// children and its components at once, so they compare equal to null right after the call.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c && !c.Destroyed) c.gameObject.RemoveComponent(c);
            if (obj != null) obj.Destroyed = true;
        }

        internal Object CloneShallow() => (Object) MemberwiseClone();

        // A destroyed object compares equal to null, as in the engine.
        private static bool Gone(Object o) => ReferenceEquals(o, null) || o.Destroyed;
        public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : !Gone(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Gone(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && Gone(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{name} ({GetType().Name})";
    }

    public sealed class GameObject : Object
    {
        /// <summary>Objects with no parent, in order of creation: the stand-in's scene.</summary>
        public static readonly List<GameObject> Roots = new List<GameObject>();

        private readonly List<Component> _components = new List<Component>();
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; private set; }

        public GameObject(string name = "GameObject") : this(name, true)
        {
            // Unity gives a new object a plain Transform; here each object made this way gets a
            // RectTransform, with its 100x100 sizeDelta.
            transform = AddComponent<RectTransform>();
        }

        /// <summary>An object with no components yet, not even its transform: a copy's start.</summary>
        internal GameObject(string name, bool active)
        {
            this.name = name;
            activeSelf = active;
            Roots.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public IEnumerable<Component> Components => _components;

        /// <summary>
        /// Unity also runs the components' OnEnable or OnDisable when the state changes; this stub
        /// only sets the flag.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component) Activator.CreateInstance(type, true);
            c.gameObject = this;
            _components.Add(c);
            c.Awake();
            return c;
        }

        internal void AttachClone(Component c)
        {
            c.gameObject = this;
            if (c is Transform t) transform = t;
            _components.Add(c);
        }

        internal void RemoveComponent(Component c) => _components.Remove(c);

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);

        /// <summary>Depth first, this object first; inactive children are passed over.</summary>
        public T GetComponentInChildren<T>()
        {
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (var child in transform.Children.Where(c => c.gameObject.activeSelf))
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        internal void DestroyTree()
        {
            if (Destroyed) return;
            foreach (var child in transform.Children.ToList()) child.gameObject.DestroyTree();
            transform.SetParent(null);
            Roots.Remove(this);
            foreach (var c in _components) c.Destroyed = true;
            _components.Clear();
            Destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal virtual void Awake() { }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        internal List<Transform> Children = new List<Transform>();
        public Transform parent { get; internal set; }
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            // Unity also applies the parents' rotation and scale; here local positions are only
            // added up, so localScale never affects position.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public int childCount => Children.Count;
        public Transform GetChild(int index) => Children[index];
        public int GetSiblingIndex() => parent == null ? GameObject.Roots.IndexOf(gameObject) : parent.Children.IndexOf(this);
        private List<Transform> Siblings => parent?.Children;

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var world = position;
            if (parent != null) parent.Children.Remove(this);
            else GameObject.Roots.Remove(gameObject);
            parent = newParent;
            if (parent != null) parent.Children.Add(this);
            else GameObject.Roots.Add(gameObject);
            if (worldPositionStays) position = world;
        }

        public void SetSiblingIndex(int index)
        {
            var siblings = Siblings;
            // A root object is left where it is, whereas Unity reorders it among the scene's
            // roots.
            if (siblings == null) return;
            siblings.Remove(this);
            siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 anchorMin;
        public Vector2 anchorMax;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);
    }

    public class Sprite : Object
    {
        public Rect rect { get; }

        /// <summary>
        /// Unity's Sprite has no public constructor and comes from Sprite.Create; this stub builds
        /// one from a name and size alone.
        /// </summary>
        public Sprite(string name, float width, float height)
        {
            this.name = name;
            rect = new Rect(0, 0, width, height);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 one => new Vector2(1, 1);
        public override string ToString() => $"({x}, {y})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        /// <summary>
        /// Unity prints a colour as RGBA with decimal fields; this stub prints #RRGGBBAA hex.
        /// </summary>
        public override string ToString() => $"#{(int) Math.Round(r * 255):X2}{(int) Math.Round(g * 255):X2}{(int) Math.Round(b * 255):X2}{(int) Math.Round(a * 255):X2}";
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public static class ColorUtility
    {
        /// <summary>Reads #RRGGBB or #RRGGBBAA; anything else gives false and the default colour.</summary>
        public static bool TryParseHtmlString(string text, out Color color)
        {
            color = default;
            // Unity also reads #RGB, #RGBA and colour names such as red; this stub reads only the
            // two long forms.
            if (text == null || !text.StartsWith("#") || (text.Length != 7 && text.Length != 9)) return false;
            if (!uint.TryParse(text.Substring(1), System.Globalization.NumberStyles.HexNumber, null, out var v)) return false;
            if (text.Length == 7) v = (v << 8) | 0xFF;
            color = new Color32((byte) (v >> 24), (byte) (v >> 16), (byte) (v >> 8), (byte) v);
            return true;
        }
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public static class LayerMask
    {
        /// <summary>
        /// Unity gives 0 for Default and the index of any other defined layer; this stub knows only
        /// UI and gives -1 for every other name.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName == "UI" ? 5 : -1;
    }

    public enum KeyCode { LeftShift, RightShift, LeftControl, RightControl, LeftCommand, RightCommand, LeftAlt, RightAlt }

    /// <summary>The stand-in game presses and releases keys through Held.</summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        /// <summary>
        /// Unity reads the real keyboard; here a key is down only while it is in Held.
        /// </summary>
        public static bool GetKey(KeyCode key) => Held.Contains(key);
    }

    /// <summary>
    /// The engine's copy of an object tree: every object and component is copied, and references
    /// inside the copy that point into the original tree are pointed into the copy. Handlers added
    /// at run time (C# events, listeners) are not copied.
    /// </summary>
    public static class ObjectCopier
    {
        /// <summary>
        /// Unity's Instantiate copies serialized fields and calls Awake on the new active
        /// components; this copies every instance field, private or not, and calls no Awake.
        /// </summary>
        public static GameObject Copy(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(original, map);
            foreach (var pair in map.ToList())
                if (pair.Value is Component c)
                    foreach (var field in Fields(c.GetType()))
                        field.SetValue(c, Remap(field.GetValue(c), map));
            copy.transform.SetParent(parent, false);
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name, original.activeSelf) { layer = original.layer };
            map[original] = copy;
            foreach (var c in original.Components)
            {
                var cc = (Component) c.CloneShallow();
                if (cc is Transform t)
                {
                    t.Children = new List<Transform>();
                    t.parent = null;
                }
                map[c] = cc;
                copy.AttachClone(cc);
            }
            foreach (var child in original.transform.Children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (; type != null && type != typeof(Object); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.Name != nameof(Transform.Children) && !f.Name.Contains("<gameObject>"))
                        yield return f;
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Delegate _: return null;
                case Events.UnityEventBase e: return Activator.CreateInstance(e.GetType());
                case Array array:
                    var newArray = (Array) array.Clone();
                    for (var i = 0; i < newArray.Length; i++) newArray.SetValue(Remap(newArray.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList) Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(Remap(item, map));
                    return newList;
            }
            var type = value.GetType();
            if (!type.IsValueType || type.IsPrimitive || type.IsEnum) return value;
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.FieldType.IsPrimitive) f.SetValue(value, Remap(f.GetValue(value), map));
            return value;
        }
    }
}

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<Action> _listeners = new List<Action>();
        public void AddListener(Action call) => _listeners.Add(call);
        public void Invoke() { foreach (var l in _listeners.ToList()) l(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class LayoutElement : MonoBehaviour
    {
        public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1;
    }

    public abstract class LayoutGroup : MonoBehaviour
    {
        public RectOffset padding = new RectOffset(0, 0, 0, 0);
        public TextAnchor childAlignment;
        public float flexibleWidth => -1;
        public float flexibleHeight => -1;
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        public bool childControlWidth, childControlHeight, childForceExpandWidth = true, childForceExpandHeight = true;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class ContentSizeFitter : MonoBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        public FitMode horizontalFit, verticalFit;
    }

    public static class DefaultControls
    {
        public struct Resources
        {
        }

        /// <summary>
        /// Unity's panel stretches over its parent and has a translucent white image with a
        /// background sprite; this stub gives a 100x100 object with an opaque white Image and no
        /// sprite.
        /// </summary>
        public static GameObject CreatePanel(Resources resources) => CreateImage(resources, "Panel");
        public static GameObject CreateImage(Resources resources) => CreateImage(resources, "Image");

        private static GameObject CreateImage(Resources resources, string name)
        {
            var go = new GameObject(name);
            go.AddComponent<Image>();
            return go;
        }
    }
}

namespace TMPro
{
    public enum TextAlignmentOptions { Left, Center, Right }

    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2 }

    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
        public float fontSize = 14;
        public TextAlignmentOptions alignment;
        public FontStyles fontStyle;
        public bool autoSizeTextContainer;
    }
}

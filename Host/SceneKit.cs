// Part of the start (Host/): what the scene builders share to make the objects that the scripts bind,
// in place of the scene files that Unity would load. Art is a blank placeholder sprite of the asked name.
using System;
using System.Linq;
using IxnoTec.Tutorial;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static class SceneKit
    {
        // A GameObject under parent; UI objects get a RectTransform, as the editor gives them.
        public static GameObject Obj(string name, Transform parent = null, bool ui = true, bool active = true)
        {
            var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent, false);
            if (!active)
                go.SetActive(false);
            return go;
        }

        // Adds T to go and sets its inspector values.
        public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
        {
            var c = go.GetComponent<T>() ?? go.AddComponent<T>();
            set?.Invoke(c);
            return c;
        }

        // A new child object holding T.
        public static T Add<T>(string name, Transform parent, Action<T> set = null, bool active = true) where T : Component
        {
            return Add(Obj(name, parent, true, active), set);
        }

        // Sets a field as the inspector would, private [SerializeField] ones too.
        public static T Set<T>(T target, string field, object value)
        {
            var type = target.GetType();
            System.Reflection.FieldInfo info = null;
            for (; info == null && type != null; type = type.BaseType)
                info = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (info == null)
                throw new MissingFieldException(target.GetType().Name, field);
            info.SetValue(target, value);
            return target;
        }

        // The camera that Camera.main finds by its tag.
        public static Camera MainCamera()
        {
            var go = Obj("Main Camera", null, false);
            go.tag = "MainCamera";
            return go.AddComponent<Camera>();
        }

        public static Sprite Sprite(string name)
        {
            return new Sprite { name = name };
        }

        // count placeholder sprites named prefix + index.
        public static Sprite[] Sprites(string prefix, int count)
        {
            var sprites = new Sprite[count];
            for (int i = 0; i < count; i++)
                sprites[i] = Sprite(prefix + i);
            return sprites;
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            return Add<Text>(name, parent, t => t.text = text);
        }

        public static Image Image(string name, Transform parent, string sprite = null)
        {
            return Add<Image>(name, parent, i => { if (sprite != null) i.sprite = Sprite(sprite); });
        }

        // A button with an Image, a label Text child and its onClick wired (the scene's persistent listener).
        public static Button Button(string name, Transform parent, UnityAction onClick = null, string label = null, bool active = true)
        {
            var go = Obj(name, parent, true, active);
            Add<Image>(go);
            var button = Add<Button>(go);
            if (label != null)
                Text("Text", go.transform, label);
            if (onClick != null)
                button.onClick.AddListener(onClick);
            return button;
        }

        public static InputField Input(string name, Transform parent, UnityAction<string> onEndEdit = null, string text = "")
        {
            var go = Obj(name, parent);
            Add<Image>(go);
            var input = Add<InputField>(go);
            input.textComponent = Text("Text", go.transform);
            input.text = text;
            if (onEndEdit != null)
                input.onEndEdit.AddListener(onEndEdit);
            return input;
        }

        public static Toggle Toggle(string name, Transform parent, bool isOn, UnityAction<bool> onValueChanged = null)
        {
            var toggle = Add<Toggle>(name, parent, t => t.isOn = isOn);
            if (onValueChanged != null)
                toggle.onValueChanged.AddListener(onValueChanged);
            return toggle;
        }

        // A ScrollRect with its content child.
        public static ScrollRect Scroll(string name, Transform parent, bool horizontal = false, bool vertical = true)
        {
            var go = Obj(name, parent);
            var scroll = Add<ScrollRect>(go, s => { s.horizontal = horizontal; s.vertical = vertical; });
            scroll.content = Rect(Obj("Content", go.transform));
            return scroll;
        }

        // A prefab: outside every scene, cloned by Instantiate into the active one.
        public static GameObject Prefab(string name)
        {
            var go = Engine.CreatePrefab(name);
            if (go.GetComponent<RectTransform>() == null)
                go.AddComponent<RectTransform>();
            return go;
        }

        // The inverted mask: a CanvasGroup and the five pieces that frame the pointed-at rect.
        public static InvertedMaskManager Mask(Transform parent)
        {
            var maskObject = Obj("Tutorial Mask", parent, true, false);
            Add<CanvasGroup>(maskObject);
            return Add<InvertedMaskManager>(maskObject, m =>
                m.PuzzleRects = Enumerable.Range(0, 5).Select(i => Rect(Obj("Mask Piece " + i, maskObject.transform))).ToArray());
        }

        public static T Part<T>(string name, Transform tutorial, UnityAction onContinue, Action<T, PartKit> set) where T : AbstractTutorialPart
        {
            var part = Obj(name, tutorial, true, false);
            var kit = new PartKit(part.transform, onContinue);
            return Add<T>(part, p => set(p, kit));
        }

        // The objects a tutorial part binds, made when the part asks for them: the cat sliding to its end point,
        // the cloud, the continue button that appears later, the tap on the background, a backdrop and arrows.
        public sealed class PartKit
        {
            public readonly Transform Part;
            private readonly UnityAction onContinue;
            private RectTransform cat, catEndPoint, cloud;
            private GameObject next, background, arrow, arrow2;
            private Button tap;

            public PartKit(Transform part, UnityAction onContinue)
            {
                Part = part;
                this.onContinue = onContinue;
            }

            public RectTransform Cat { get { return cat ?? (cat = Hidden("Cat", new Vector3(-600, -300, 0))); } }
            public RectTransform CatEndPoint { get { return catEndPoint ?? (catEndPoint = Rect(Obj("Cat End Point", Part))); } }
            public RectTransform Cloud { get { return cloud ?? (cloud = Hidden("Cloud", Vector3.zero)); } }
            public GameObject Background { get { return background ?? (background = Hidden("Background", Vector3.zero).gameObject); } }
            public GameObject Arrow { get { return arrow ?? (arrow = Hidden("Arrow", Vector3.zero).gameObject); } }
            public GameObject Arrow2 { get { return arrow2 ?? (arrow2 = Hidden("Arrow 2", Vector3.zero).gameObject); } }
            public Button Tap { get { return tap ?? (tap = Button(Part.name + " Tap", Part)); } }

            public GameObject Continue
            {
                get { return next ?? (next = Button(Part.name + " Continue", Part, onContinue, "Далее", false).gameObject); }
            }

            private RectTransform Hidden(string name, Vector3 position)
            {
                var image = Add<Image>(name, Part, i => i.sprite = Sprite("Tutorial " + name), false);
                image.transform.localPosition = position;
                return Rect(image);
            }
        }

        public static RectTransform Rect(Component c)
        {
            return c.GetComponent<RectTransform>();
        }

        public static RectTransform Rect(GameObject go)
        {
            return go.GetComponent<RectTransform>();
        }
    }
}

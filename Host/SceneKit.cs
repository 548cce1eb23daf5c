// Part of the start (Host/): what the scene builders share to make the objects that the scripts bind,
// in place of the scene files that Unity would load. Art is a blank placeholder sprite of the asked name.
using System;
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
            scroll.content = Obj("Content", go.transform).GetComponent<RectTransform>();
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

        // A ScriptableObject as Unity would load it from Resources.
        public static T Load<T>(string path) where T : ScriptableObject
        {
            return Resources.Load<T>(path);
        }
    }
}

// Stand-in for the Unity engine: assets and built-in components (no renderer: they keep what they were given or played).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A blank placeholder sprite: only its name.</summary>
    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController = new RuntimeAnimatorController();
    }

    /// <summary>Keeps the names of the clips played, in order ("" for the default clip).</summary>
    public class Animation : Behaviour
    {
        public readonly List<string> played = new List<string>();

        public bool Play() { return Play(""); }

        public bool Play(string animation)
        {
            played.Add(animation);
            return true;
        }
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    /// <summary>An orthographic view of 10 by 10 world units around the camera's position.</summary>
    public class Camera : Behaviour
    {
        /// <summary>The first active camera tagged "MainCamera".</summary>
        public static Camera main { get { return System.Array.Find(FindObjectsOfType<Camera>(), c => c.gameObject.tag == "MainCamera"); } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(d.x / 10f + 0.5f, d.y / 10f + 0.5f, d.z);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation = true;
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class SerializeField : System.Attribute { }

    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : System.Attribute
    {
        public System.Type m_Type0;

        public RequireComponent(System.Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : System.Attribute
    {
        public string fileName, menuName;
    }
}

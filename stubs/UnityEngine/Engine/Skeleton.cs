// Stand-in for the Unity engine: the types that the game's scripts name.
using System;

namespace UnityEngine
{
    public class Object { }
    public class GameObject : Object { }
    public class Component : Object { }
    public class Behaviour : Component { }
    public class MonoBehaviour : Behaviour { }
    public class Transform : Component { }
    public class Camera : Behaviour { }
    public class Animator : Behaviour { }
    public class Animation : Behaviour { }
    public class AudioSource : Behaviour { }
    public class AudioListener : Behaviour { }
    public class MeshRenderer : Component { }
    public class TextMesh : Component { }
    public class BoxCollider : Component { }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Material : Object { }
    public class AudioClip : Object { }
    public class TextAsset : Object { }
    public class AssetBundle : Object { }
    public enum TextureFormat { ARGB32, RGBA32 }
    public struct Vector2 { }
    public struct Vector3 { }
    public struct Color { }
    public struct Rect { }
    public struct Quaternion { }
    public struct Touch { }

    public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type t) { } }
    public class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class ExecuteInEditMode : Attribute { }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
namespace UnityEngine.SceneManagement { public class SceneManager { } }

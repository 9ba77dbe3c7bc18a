// A plain stand-in for the Unity engine's modules, UI and TextMeshPro packages that src/ calls:
// physics components (moved by Engine), audio that only keeps its playing state (no sound device),
// UI components that hold their values, and JsonUtility handed on to System.Text.Json.
using System;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum RigidbodyInterpolation { None, Interpolate }
    public enum CollisionDetectionMode { Discrete, Continuous }

    public sealed class Rigidbody : Component
    {
        public bool useGravity = true;
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
        public Vector3 linearVelocity, angularVelocity;
        internal Quaternion? nextRotation;

        /// <summary>Taken at the next physics step.</summary>
        public void MoveRotation(Quaternion rotation) => nextRotation = rotation;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public sealed class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal float Reach => radius * Math.Max(Math.Abs(transform.localScale.x), Math.Max(Math.Abs(transform.localScale.y), Math.Abs(transform.localScale.z)));
    }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) { }
    }

    public sealed class TrailRenderer : Component { }

    public sealed class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    /// <summary>AddComponent adds the required type first where the object has none.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    /// <summary>Public fields only, as the engine's.</summary>
    public static class JsonUtility
    {
        static JsonSerializerOptions Options(bool pretty) =>
            new JsonSerializerOptions { IncludeFields = true, WriteIndented = pretty, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string ToJson(object obj, bool prettyPrint) => JsonSerializer.Serialize(obj, obj.GetType(), Options(prettyPrint));
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options(false));
    }

    /// <summary>Editor drawing: nothing is drawn here.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Image : Behaviour { }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text = "";
        public float alpha = 1f;
    }

    public class TMP_InputField : UnityEngine.Behaviour
    {
        public string text = "";
    }
}

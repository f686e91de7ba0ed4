// Part of the stand-in for the Unity engine: engine components as plain value holders (audio, animation,
// canvas, physics, particles, camera) and the Android bridge classes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        /// <summary>
        /// Play, PlayOneShot and Stop do nothing here, so no sound is heard, unlike Unity's
        /// AudioSource.
        /// </summary>
        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
        public void Stop() { }
    }

    public class Animator : Behaviour
    {
        string trigger;
        public void SetTrigger(string name) => trigger = name;
        /// <summary>
        /// The state reported is only the name of the last trigger set; Unity reports the state the
        /// animator controller is actually in.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(trigger);
    }

    /// <summary>The state the last trigger led to.</summary>
    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => name == state;
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Collider : Component { }
    public class BoxCollider : Collider { public Vector3 size { get; set; } = Vector3.one; }
    public class Collider2D : Behaviour { public bool isTrigger { get; set; } }
    public class BoxCollider2D : Collider2D { public Vector2 size { get; set; } = Vector2.one; }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
    }

    public class Rigidbody2D : Component { public Vector2 velocity { get; set; } }

    public class ParticleSystem : Component { public Color startColor { get; set; } = Color.white; }

    public class Renderer : Component { public int sortingOrder { get; set; } }

    public class Camera : Behaviour { }

    public static class RectTransformUtility
    {
        /// <summary>Screen and world coincide in the stand-in.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            // The camera is ignored and the screen point is kept as it is, with the rect's z
            // added; Unity casts a ray through the camera onto the rect's plane.
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }
    }

    /// <summary>Reached only on Android: constructible, every call throws.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) => throw new NotSupportedException("AndroidJavaObject." + methodName);
        public ReturnType Call<ReturnType>(string methodName, params object[] args) => throw new NotSupportedException("AndroidJavaObject." + methodName);
        public FieldType GetStatic<FieldType>(string fieldName) => throw new NotSupportedException("AndroidJavaObject." + fieldName);
        public IntPtr GetRawObject() => throw new NotSupportedException("AndroidJavaObject.GetRawObject");
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

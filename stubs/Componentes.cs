// Stand-in for Unity's built-in components (not the engine): animator without playback, sound as printed lines, a plain rigidbody and camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HumanBodyBones { LeftHand = 17, RightHand = 18 }

    public enum ForceMode { Impulse = 1 }

    public struct AnimatorStateInfo
    {
        public int shortNameHash;
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        static Dictionary<int, string> nombres = new Dictionary<int, string>();
        Dictionary<int, float> reales = new Dictionary<int, float>(), capas = new Dictionary<int, float>();
        Dictionary<int, int> enteros = new Dictionary<int, int>();
        Dictionary<int, AnimatorStateInfo> estados = new Dictionary<int, AnimatorStateInfo>();
        Dictionary<HumanBodyBones, Transform> huesos = new Dictionary<HumanBodyBones, Transform>();

        public static int StringToHash(string name)
        {
            int h = name.Aggregate(17, (a, c) => a * 31 + c);
            nombres[h] = name;
            return h;
        }

        public void SetFloat(int id, float value) => reales[id] = value;
        public void SetInteger(int id, int value) => enteros[id] = value;
        public void SetLayerWeight(int layerIndex, float weight) => capas[layerIndex] = weight;
        public float GetLayerWeight(int layerIndex) => capas.GetValueOrDefault(layerIndex);
        /// <summary>
        /// The state is stored at once and its normalizedTime never advances, unlike Unity, where
        /// playback moves it each frame.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) => estados[layer] = new AnimatorStateInfo { shortNameHash = stateNameHash, normalizedTime = normalizedTime };
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => estados.GetValueOrDefault(layerIndex);

        public Transform GetBoneTransform(HumanBodyBones humanBoneId)
        {
            if (!huesos.TryGetValue(humanBoneId, out Transform hueso))
            {
                // A missing bone becomes an empty child at the animator's origin, while Unity
                // returns the avatar's bone.
                huesos[humanBoneId] = hueso = new GameObject(humanBoneId.ToString()).transform;
                hueso.SetParent(transform);
                hueso.localPosition = Vector3.zero;
            }
            return hueso;
        }

        internal override string Ver() => "Animator" + string.Concat(enteros.Select(e => $" {nombres[e.Key]}={e.Value}"))
            + string.Concat(capas.OrderBy(c => c.Key).Select(c => FormattableString.Invariant($" capa{c.Key}={c.Value:F2}")));
    }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        /// <summary>
        /// Prints the clip name instead of playing sound, and ignores volume.
        /// </summary>
        public void Play() => Console.WriteLine(FormattableString.Invariant($"{Time.time:F2} ♪ {clip.name}"));
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public float sleepThreshold;
        /// <summary>
        /// The mode is ignored: every force changes velocity by force/mass, as Unity's Impulse
        /// does.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force / mass;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        internal override string Ver() => enabled ? "Collider on" : "Collider off";
    }

    public class CapsuleCollider : Collider { }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public class ParticleSystem : Component
    {
        public float startLifetime = 5f;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        internal override string Ver() => isPlaying ? "ParticleSystem playing" : null;
    }

    public class Camera : Behaviour
    {
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float focal = 300f / (float)Math.Tan(30f * Mathf.Deg2Rad);
            return new Vector3(400f + p.x / p.z * focal, 300f + p.y / p.z * focal, p.z);
        }
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor => 1f;
    }
}

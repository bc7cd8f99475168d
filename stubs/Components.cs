// Stand-in for the Unity engine's components and services, not the engine: only the members the
// game calls. Boxes are axis-aligned (rotation is not applied to them), Transform has no parent (a
// local value is the world value), and PlayerPrefs is held in memory.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localPosition { get => position; set => position = value; }
        public Vector3 localEulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
    }

    public class RectTransform : Transform { }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        Vector3 Min => transform.position + center - size / 2;
        Vector3 Max => transform.position + center + size / 2;

        internal bool Overlaps(BoxCollider other)
        {
            Vector3 min = Min, max = Max, otherMin = other.Min, otherMax = other.Max;
            for (int axis = 0; axis < 3; axis++)
                if (min[axis] > otherMax[axis] || otherMin[axis] > max[axis]) return false;
            return true;
        }

        /// <summary>How far along a unit direction the ray enters the box; -1 on a miss or when it starts inside.</summary>
        internal float Cast(Vector3 origin, Vector3 direction)
        {
            Vector3 min = Min, max = Max;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = origin[axis], d = direction[axis];
                if (d == 0)
                {
                    if (o < min[axis] || o > max[axis]) return -1;
                    continue;
                }
                float t1 = (min[axis] - o) / d, t2 = (max[axis] - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near >= 0 && near <= far ? near : -1;
        }
    }

    public class Collision { }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        /// <summary>The nearest box of an active BoxCollider on a layer in layerMask.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            var nearest = maxDistance;
            foreach (var box in Host.Boxes())
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
                var distance = box.Cast(origin, direction.normalized);
                if (distance < 0 || distance > nearest) continue;
                nearest = distance;
                hitInfo.transform = box.transform;
            }
            return hitInfo.transform != null;
        }
    }

    public struct LayerMask
    {
        int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string layerName) => layerName == "Default" ? 0 : -1;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
    }

    public class Camera : Component
    {
        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var o in Host.objects)
                    if (o.activeSelf && o.tag == "MainCamera" && o.GetComponent<Camera>() != null) return o.GetComponent<Camera>();
                return null;
            }
        }

        /// <summary>A perspective projection onto an 800 by 600 screen with a 60 degree vertical view.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var focal = 300 / (float)Math.Tan(Math.PI / 6);
            return new Vector3(400 + local.x / local.z * focal, 300 + local.y / local.z * focal, local.z);
        }
    }

    /// <summary>Holds the parameters the game writes; the state machine itself is an asset and is not here.</summary>
    public class Animator : Component
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        readonly Dictionary<int, int> ints = new Dictionary<int, int>();

        public static int StringToHash(string name) => name.GetHashCode();
        public void SetFloat(string name, float value) => floats[StringToHash(name)] = value;

        /// <summary>Damped: each call closes deltaTime / (dampTime + deltaTime) of the gap.</summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            var current = GetFloat(name);
            SetFloat(name, current + (value - current) * deltaTime / (dampTime + deltaTime));
        }

        public float GetFloat(string name) => floats.GetValueOrDefault(StringToHash(name));
        public void SetBool(string name, bool value) => bools[StringToHash(name)] = value;
        // A trigger is a bool that stays set, since no state machine consumes it.
        public bool GetBool(string name) => bools.GetValueOrDefault(StringToHash(name));
        public void SetTrigger(int id) => bools[id] = true;
        public void SetInteger(string name, int value) => ints[StringToHash(name)] = value;
        public int GetInteger(string name) => ints.GetValueOrDefault(StringToHash(name));
    }

    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class AudioSource : Component
    {
        public float volume = 1;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class SkinnedMeshRenderer : Component { }

    public class Material { }

    public class WaitForEndOfFrame { }

    public enum KeyCode { P }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Host.keys.Contains(key);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static void SetInt(string key, int value) => values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => values.GetValueOrDefault(key, defaultValue);
        // Nothing to write to disk: the values live in memory for the run.
        public static void Save() { }
    }
}

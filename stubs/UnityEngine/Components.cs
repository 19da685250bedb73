// Stand-in for the Unity engine: the built-in components (Animator, Animation, AudioSource, Camera, Canvas, CanvasGroup,
// ParticleSystem, Renderer, LensFlare, Terrain) and their helpers. Nothing is drawn, played or heard: each keeps the
// values set on it. The Animator also keeps a current state, so that code waiting on it moves on (see Animator).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // No animation controller is loaded here, so the Animator keeps its state by a plain rule: Play(name) enters that state,
    // SetBool(name, true) enters the state of the same name, and clearing that bool goes back to the last bool still true.
    // Each state lasts EngineHost.AnimatorStateLength seconds of game time (normalizedTime counts them); when it ends, the
    // Animator moves to EngineHost.AnimatorExitStates[state] if the host named one. State names are compared without their
    // layer prefix ("BL.CharacterIdle" is the state "CharacterIdle"), as the layers are not known here.
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, int> m_Integers = new Dictionary<string, int>();
        private readonly List<string> m_TrueBools = new List<string>();
        private string m_State = string.Empty;
        private double m_StateStart;
        private double m_RecordStart;

        public float speed { get; set; } = 1f;

        public float playbackTime { get; set; }

        public float recorderStartTime { get; private set; }

        public float recorderStopTime { get; private set; } = -1f;

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261u;
                foreach (char c in ShortName(name))
                {
                    hash = (hash ^ c) * 16777619u;
                }
                return (int)hash;
            }
        }

        public void Play(string stateName)
        {
            Enter(stateName, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            Enter(stateName, float.IsInfinity(normalizedTime) || normalizedTime < 0f ? 0f : normalizedTime);
        }

        public void SetBool(string name, bool value)
        {
            bool old;
            m_Bools.TryGetValue(name, out old);
            m_Bools[name] = value;
            if (value && !old)
            {
                m_TrueBools.Add(name);
                Enter(name, 0f);
            }
            else if (!value && old)
            {
                m_TrueBools.Remove(name);
                if (m_State == ShortName(name))
                {
                    Enter(m_TrueBools.Count > 0 ? m_TrueBools[m_TrueBools.Count - 1] : string.Empty, 0f);
                }
            }
        }

        public void SetInteger(string name, int value)
        {
            m_Integers[name] = value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float length = EngineHost.AnimatorStateLength;
            if (length > 0f && speed > 0f)
            {
                string next;
                for (int i = 0; i < 16 && (Engine.GameTime - m_StateStart) * speed >= length && TryGetExitState(m_State, out next); i++)
                {
                    m_StateStart += length / speed;
                    m_State = ShortName(next);
                }
            }
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.m_Name = m_State;
            info.m_NormalizedTime = length > 0f ? (float)((Engine.GameTime - m_StateStart) * speed / length) : 1f;
            return info;
        }

        public void StartRecording(int frameCount)
        {
            m_RecordStart = Engine.GameTime;
            recorderStartTime = 0f;
            recorderStopTime = -1f;
        }

        public void StopRecording()
        {
            recorderStopTime = (float)(Engine.GameTime - m_RecordStart);
        }

        public void StartPlayback()
        {
            playbackTime = recorderStartTime;
        }

        public void StopPlayback()
        {
        }

        private static bool TryGetExitState(string state, out string next)
        {
            foreach (KeyValuePair<string, string> pair in EngineHost.AnimatorExitStates)
            {
                if (ShortName(pair.Key) == state)
                {
                    next = pair.Value;
                    return true;
                }
            }
            next = null;
            return false;
        }

        private void Enter(string stateName, float normalizedTime)
        {
            m_State = ShortName(stateName);
            m_StateStart = Engine.GameTime - normalizedTime * EngineHost.AnimatorStateLength / (speed > 0f ? speed : 1f);
        }

        internal static string ShortName(string name)
        {
            if (name is null)
            {
                return string.Empty;
            }
            return name.Substring(name.LastIndexOf('.') + 1);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime;

        public bool IsName(string name)
        {
            return Animator.ShortName(name) == (m_Name ?? string.Empty);
        }

        public float normalizedTime
        {
            get
            {
                return m_NormalizedTime;
            }
        }

        public int fullPathHash
        {
            get
            {
                return Animator.StringToHash(m_Name);
            }
        }
    }

    // Legacy animation: keeps the name of the clip last played.
    public sealed class Animation : Behaviour
    {
        public string clipName { get; private set; }

        public void CrossFade(string animation)
        {
            clipName = animation;
        }
    }

    // Plays nothing; isPlaying is true from Play until Stop or Pause, or until the clip's length has passed when not looping.
    public sealed class AudioSource : Behaviour
    {
        private bool m_Playing;
        private double m_PlayStart;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing || clip is null)
                {
                    return false;
                }
                return loop || Engine.GameTime - m_PlayStart < clip.length;
            }
        }

        public void Play()
        {
            m_Playing = true;
            m_PlayStart = Engine.GameTime;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void Pause()
        {
            m_Playing = false;
        }
    }

    // Renders nothing. Screen and world points are the same here (WorldToScreenPoint and ScreenToWorldPoint give the point back).
    public sealed class Camera : Behaviour
    {
        // The first enabled camera on an active object tagged "MainCamera", as in Unity.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.LiveObjects())
                {
                    if (!go.activeInHierarchy || !go.CompareTag("MainCamera"))
                    {
                        continue;
                    }
                    Camera camera = go.GetComponent<Camera>();
                    if (camera is object && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public float orthographicSize { get; set; } = 5f;

        public float depth { get; set; }

        public Color backgroundColor { get; set; }

        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public RenderTexture targetTexture { get; set; }

        public void Render()
        {
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(position, Vector3.forward);
        }
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }

        public int sortingOrder { get; set; }

        public float scaleFactor { get; set; } = 1f;

        public float planeDistance { get; set; } = 100f;

        public Rect pixelRect
        {
            get
            {
                return new Rect(0f, 0f, Screen.width, Screen.height);
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;
    }

    public sealed class ParticleSystem : Component
    {
    }

    // Draws nothing; isVisible counts every enabled renderer on an active object as seen.
    public class Renderer : Component
    {
        private Material m_SharedMaterial;
        private Material m_Material;

        public bool enabled { get; set; } = true;

        public bool isVisible
        {
            get
            {
                return enabled && gameObject.activeInHierarchy;
            }
        }

        public Material sharedMaterial
        {
            get
            {
                if (m_SharedMaterial is null)
                {
                    m_SharedMaterial = new Material();
                }
                return m_SharedMaterial;
            }
            set
            {
                m_SharedMaterial = value;
            }
        }

        // The renderer's own copy of the shared material, made on first use, as in Unity.
        public Material material
        {
            get
            {
                if (m_Material is null)
                {
                    m_Material = new Material(sharedMaterial);
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
            }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class LensFlare : Behaviour
    {
        public float brightness { get; set; } = 1f;
    }

    public sealed class Terrain : Behaviour
    {
    }

    // Called by an animation controller's states; no controller runs here, so the engine never calls these.
    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    // Screen points are world points here (see Camera), so a screen point is brought into the rect's local space directly.
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            if (rect is null)
            {
                localPoint = Vector2.zero;
                return false;
            }
            Vector3 local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 localPoint;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out localPoint) && rect.rect.Contains(localPoint);
        }
    }
}

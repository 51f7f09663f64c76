// Stand-in for the Unity engine: the built-in components the scripts use. Nothing is drawn or heard; an
// animator state and a sound run for their length (one second for the blank art) and then report finished.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 1.0f;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            // Any Camera found counts here, where Unity gives the first enabled camera tagged
            // MainCamera.
            get { return Object.FindObjectOfType<Camera>(); }
        }

        // An orthographic camera: the screen's height spans twice orthographicSize in world units.
        float UnitsPerPixel
        {
            get { return 2.0f * orthographicSize / Screen.height; }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(d.x / UnitsPerPixel + Screen.width / 2.0f, d.y / UnitsPerPixel + Screen.height / 2.0f, d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            // The input z comes back unchanged, where Unity reads it as a distance in front of the
            // camera and adds the camera's z.
            return new Vector3(p.x + (position.x - Screen.width / 2.0f) * UnitsPerPixel, p.y + (position.y - Screen.height / 2.0f) * UnitsPerPixel, position.z);
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    /// <summary>Each state lasts one second of game time from Play, or from the moment the animator is enabled.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        float m_start = Time.time;
        float m_stopped = -1;

        internal void Restart()
        {
            m_start = Time.time;
            m_stopped = -1;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0.0f)
        {
            // The state name and layer are ignored, so every state restarts the same timer at
            // normalizedTime, where Unity switches to the named state.
            m_start = Time.time - normalizedTime;
            m_stopped = -1;
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0.0f)
        {
            Play("", layer, normalizedTime);
        }

        public void Stop()
        {
            m_stopped = GetTime();
        }

        public float GetTime()
        {
            return m_stopped >= 0 ? m_stopped : Time.time - m_start;
        }

        public void SetTime(double time)
        {
            m_start = Time.time - (float)time;
            if (m_stopped >= 0)
            {
                m_stopped = (float)time;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { normalizedTime = GetTime() };
        }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1.0f;
        public bool loop;
        float m_start;
        float m_paused = -1;
        bool m_playing;

        public void Play()
        {
            m_playing = true;
            m_paused = -1;
            m_start = Time.time;
        }

        /// <summary>
        /// This body is empty, so nothing starts and time and isPlaying stay as they were, where
        /// Unity plays the clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }

        public void Stop()
        {
            m_playing = false;
            m_paused = -1;
        }

        public void Pause()
        {
            if (m_playing && m_paused < 0)
            {
                m_paused = time;
            }
        }

        public float time
        {
            get { return m_paused >= 0 ? m_paused : (m_playing ? Time.time - m_start : 0); }
            set { m_start = Time.time - value; }
        }

        public bool isPlaying
        {
            get { return m_playing && m_paused < 0 && clip != null && (loop || time < clip.length); }
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class MeshRenderer : Component
    {
        public Material material = new Material();
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class BoxCollider : Behaviour
    {
    }
}

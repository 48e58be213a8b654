// Stand-in for the engine's assets, audio and renderers (AudioSource, AudioClip, Sprite, renderers, Material,
// Texture2D, TextAsset, Gizmos, QualitySettings). Not the engine itself: state only; nothing is drawn or played.
using StandIn;

namespace UnityEngine
{
    // An empty sound: the stand-in has no audio data.
    public class AudioClip : Object
    {
    }

    // Plays nothing; keeps what a player would: the clip, volume, pitch, whether it plays, and the play position.
    public class AudioSource : Behaviour
    {
        float _volume = 1f;
        bool _playing;
        bool _paused;
        float _time;            // position at the last Play/Pause/Stop
        float _resumedAt;       // Time.time when it last started or resumed

        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1f;

        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        public bool isPlaying { get { return _playing; } }

        // Seconds played since Play, not counting pauses (no clip has a length here, so it never wraps).
        public float time
        {
            get { return _playing ? _time + (Time.time - _resumedAt) : _time; }
        }

        // Starts the clip from the beginning. Without a clip nothing plays.
        public void Play()
        {
            _time = 0f;
            _paused = false;
            _playing = clip != null;
            _resumedAt = Time.time;
            if (_playing) Engine.OnSoundPlayed(this, volume);
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _time = 0f;
        }

        public void Pause()
        {
            if (!_playing) return;
            _time = time;
            _playing = false;
            _paused = true;
        }

        // Resumes where Pause left it; does nothing unless paused.
        public void UnPause()
        {
            if (!_paused) return;
            _paused = false;
            _playing = true;
            _resumedAt = Time.time;
        }

        // A one-shot sound mixes over the source's own clip; nothing to keep.
        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null) Engine.OnSoundPlayed(this, volume * volumeScale);
        }
    }

    // An empty image.
    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    // A text file's contents; the host makes one from a string.
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }

    // Shader properties are set by name; nothing is drawn, so none is kept.
    public class Material : Object
    {
        public void SetColor(string name, Color value)
        {
        }
    }

    public class Renderer : Component
    {
        Material _material;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        // The renderer's own material, made on first use.
        public Material material
        {
            get
            {
                if (_material == null) _material = new Material();
                return _material;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    // Editor drawing: nothing is drawn.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}

// Stand-in for Unity's rendering, physics and audio components: MeshRenderer, Material, Texture, Collider, AudioSource, AudioClip, AudioListener and AudioSettings; nothing is drawn or heard.
namespace UnityEngine
{
    public class Texture : Object { }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    public class MeshRenderer : Component
    {
        private Material ownMaterial;

        public bool enabled { get; set; } = true;

        /// <summary>
        /// Each renderer, clones included, gets its own copy of the material on first use.
        /// </summary>
        public Material material
        {
            get
            {
                if (ownMaterial == null)
                    ownMaterial = new Material();
                return ownMaterial;
            }
        }

        internal override void OnCloned()
        {
            ownMaterial = ownMaterial == null ? null : (Material)ownMaterial.Copy();
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// Plays by the frame clock: a clip plays from its start time until its length, scaled by the
    /// pitch, has passed.
    /// </summary>
    public class AudioSource : Component
    {
        private double startTime = double.MaxValue;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;

        public bool isPlaying
        {
            get { return clip != null && startTime != double.MaxValue && AudioSettings.dspTime < startTime + clip.length / pitch; }
        }

        public void Play()
        {
            startTime = AudioSettings.dspTime;
        }

        public void PlayScheduled(double time)
        {
            startTime = time;
        }

        public void Stop()
        {
            startTime = double.MaxValue;
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    public static class AudioSettings
    {
        public static double dspTime { get { return Time.time; } }
    }
}

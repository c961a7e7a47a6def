// Stand-in for UnityEngine.AudioSource and AudioClip (Unity engine): a source keeps its clip, volume and loop flag and
// plays nothing; it counts as playing from Play until Stop.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        AudioClip() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool playing;

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip) { }
    }
}

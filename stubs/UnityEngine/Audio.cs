// Stand-in for UnityEngine's AudioSource and AudioClip (the engine is not rebuilt here): nothing is
// heard; a source records what it plays (isPlaying, the one-shot count) so a test can see it.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length = 1f;   // a blank placeholder lasts one second
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        float time;
        public bool isPlaying { get; private set; }
        // Test hook: the one-shots played so far.
        public int oneShotCount;

        public void Play() { if ((object)clip != null) { time = 0; isPlaying = true; } }
        public void Stop() { isPlaying = false; time = 0; }
        public void PlayOneShot(AudioClip c) { oneShotCount++; }

        // A clip that does not loop ends after its length.
        void Update()
        {
            if (!isPlaying) return;
            time += Time.deltaTime;
            if (time >= clip.length)
            {
                if (loop) time %= clip.length;
                else Stop();
            }
        }
    }
}

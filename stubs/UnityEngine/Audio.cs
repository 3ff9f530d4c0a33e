// Stand-in for Unity's AudioClip and AudioSource: there is no audio device here, so a clip plays
// nothing.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}

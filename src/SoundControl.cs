using UnityEngine;

/// <summary>
/// 音效: 播放 Resources/Sound 下的音效
/// </summary>
public class SoundControl : MonoBehaviour
{
    public static SoundControl nInstace;

    public AudioSource EffectSource;

    void Awake()
    {
        nInstace = this;
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="name">音效名</param>
    public void PlaySoundEffect(string name)
    {
        AudioClip clip = Resources.Load<AudioClip>("Sound/" + name);
        if (clip != null)
        {
            EffectSource.PlayOneShot(clip);
        }
    }
}

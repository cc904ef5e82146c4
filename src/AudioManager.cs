/*
 * Plays one-shot sound effects. The first AudioManager to wake becomes the shared Instance,
 * survives scene loads and adds its own AudioSource, while later copies destroy themselves.
 * PlaySFX loads the named clip from Resources on every call.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    private static AudioManager sInstance;
    public static AudioManager Instance
    {
        get
        {
            return sInstance;
        }
    }

    private AudioSource sfxSource;

    private void Awake()
    {
        if (sInstance == null)
        {
            sInstance = this;
            DontDestroyOnLoad(gameObject);
            sfxSource = gameObject.AddComponent<AudioSource>();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // 효과음 한 번 재생 (Resources 폴더의 클립)
    public void PlaySFX(string clipName)
    {
        sfxSource.PlayOneShot(Resources.Load<AudioClip>(clipName));
    }
}

using UnityEngine;

/// <summary>
/// Plays the named clips through one AudioSource. The mute state is kept in PlayerPrefs "mute".
/// </summary>
public class Audio : MonoBehaviour
{
    public static Audio instance;

    public AudioClip[] Clips;
    public AudioSource Source;
    public bool IsMuted;

    void Awake()
    {
        instance = this;
        IsMuted = PlayerPrefs.GetInt("mute") == 1;
    }

    public void playSound(string clipName)
    {
        if (IsMuted)
            return;
        for (int i = 0; i < Clips.Length; i++)
        {
            if (Clips[i].name == clipName)
            {
                Source.PlayOneShot(Clips[i]);
                return;
            }
        }
    }

    public void MuteButton()
    {
        IsMuted = !IsMuted;
        PlayerPrefs.SetInt("mute", IsMuted ? 1 : 0);
    }
}

using UnityEngine;

/// <summary>
/// On the Global prefab: the game's sound effects, played while sound is enabled.
/// </summary>
public class SoundManger : MonoBehaviour
{
    static SoundManger _instance;
    public static SoundManger instance { get { return _instance; } }

    public AudioSource countDownSound;
    public AudioSource startSound;
    public AudioSource eatCoinSound;
    public AudioSource crashSound;

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Called every frame: keeps the tick playing while play is true, without restarting it.
    /// </summary>
    public void PlayCountDownSound(bool play)
    {
        if (play && GameStateManager.enableSound)
        {
            if (!countDownSound.isPlaying)
            {
                countDownSound.Play();
            }
        }
        else if (countDownSound.isPlaying)
        {
            countDownSound.Stop();
        }
    }

    public void PlayStartSound()
    {
        Play(startSound);
    }

    public void PlayEatCoinSound()
    {
        Play(eatCoinSound);
    }

    public void PlayCrashSound()
    {
        Play(crashSound);
    }

    void Play(AudioSource source)
    {
        if (GameStateManager.enableSound)
        {
            source.Play();
        }
    }
}

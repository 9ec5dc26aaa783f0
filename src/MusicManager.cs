/*
 * Singleton holding the background AudioSource; LevelManager stops it when a level loads.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {

    static MusicManager _instance;

    public static MusicManager instance
    {
        get
        {
            return _instance;
        }
    }

    public AudioSource bgMusic;

    void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    /// <summary>
    /// Skips when the music is already playing, so the track does not restart.
    /// </summary>
    public void PlayMusic()
    {
        if(bgMusic.isPlaying)
        {
            return;
        }
        bgMusic.Play();
    }

    public void StopMusic()
    {
        bgMusic.Stop();
    }

}

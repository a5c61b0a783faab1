/*
 * Plays and stops the game's music and win/lose AudioSources at a chosen volume through a
 * singleton that is found on first use, and keeps the two fighters of the current battle as passed
 * to RegisterPlayerAndEnemy.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private static SoundManager _instance = null;
    public static SoundManager Instance
    {
        get
        {
            // Unity's == counts a destroyed object as null, so after a scene reload destroys the
            // cached one, the next access searches the scene again.
            if (_instance == null)
            {
                _instance = FindObjectOfType<SoundManager>();
            }
            return _instance;
        }
    }

    public AudioSource musicMenu;
    public AudioSource musicGame;
    public AudioSource clipWin;
    public AudioSource clipLose;

    // The two fighters of the current battle.
    private AFCharacterData player;
    private AFCharacterData enemy;

    public void PlaySound(AudioSource source, float volume)
    {
        source.volume = volume;
        source.Play();
    }

    public void PlaySoundIfNotPlaying(AudioSource source, float volume)
    {
        if (!source.isPlaying)
        {
            PlaySound(source, volume);
        }
    }

    public void StopSound(AudioSource source)
    {
        source.Stop();
    }

    public void RegisterPlayerAndEnemy(AFCharacterData p, AFCharacterData e)
    {
        player = p;
        enemy = e;
    }
}

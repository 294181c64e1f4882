/*
 * Plays the game's music and effects: lab music outside rounds, playing music during them, and
 * one-shot clips that other code calls or that the event listeners trigger. Start reads saved mute
 * flags and registers listeners; round start and camera reset swap the two music sources, while a
 * kill counter drives a laugh clip.
 */
using System;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private const string 
        SOUND_MUTE = "SoundMute",
        MUSIC_MUTE = "MusicMute";
    
    public AudioSource labSource;
    public AudioSource playingSource;
    public AudioSource soundSource;
    public AudioSource fireSource;
    public AudioSource iceSource;
    
    public AudioClip bounce;
    public AudioClip breakout;
    public AudioClip damaged;
    public AudioClip slam;
    public AudioClip[] hit;
    public AudioClip[] blurgLaughs;
    
    public AudioClip fireActivate;
    public AudioClip meteoriteActivate;
    public AudioClip iceActivate;
    
    public AudioClip fireDeactivate;
    
    public AudioClip ignite;
    public AudioClip meteorSmash;
    public AudioClip agentShot;
    public AudioClip recoverTap;
    public AudioClip fireSingle;
    
    /// <summary>
    /// Kill count at the last laugh, reset to 0 on each round start.
    /// </summary>
    private int lastScientistsKilled;

    void Start(){
        labSource.Play();
        
        EventDispatcher<int>.AddReceiver(IntegerListener);
        EventDispatcher<Transform>.AddReceiver(TransformListener);
        GUIEventDispatcher<bool>.AddReceiver(GUIBoolListener);
        
        // A missing pref reads as 0, so sound and music start unmuted and only a stored 1 mutes;
        // iceSource is covered by neither flag.
        bool muteSound = GamePrefs.GetInt(SOUND_MUTE) == 1;
        bool muteMusic = GamePrefs.GetInt(MUSIC_MUTE) == 1;
        
        soundSource.mute = muteSound;
        fireSource.mute = muteSound;
        labSource.mute = muteMusic;
        playingSource.mute = muteMusic;
    }

    void Update()
    {
        // Laughs once the round kill count runs more than 20 past the last laugh: from 0, a count
        // of 21 laughs and sets the mark to 21, so the next laugh needs 42.
        int delta = StatisticsManager.roundScientistsKilled - lastScientistsKilled;
        if(delta > 20)
        {
            lastScientistsKilled = StatisticsManager.roundScientistsKilled;
            PlayBlurgLaughs();
        }
    }
    
    private void GUIBoolListener(bool data, GUIEvent context)
    {
        switch(context)
        {
            case GUIEvent.SoundToggle:
                // A true value mutes; these toggles change the sources only and do not write the
                // mute prefs.
                soundSource.mute = data;
                fireSource.mute = data;
                break;
            case GUIEvent.MusicToggle:
                labSource.mute = data;
                playingSource.mute = data;
                break;
            default:
                break;
        }
    }
    
    private void TransformListener(Transform data, int context)
    {
        switch (context)
        {
            case EventList.ROUND_START:
                playingSource.Play();
                // Swaps lab music for playing music and resets the laugh mark so the delta in
                // Update starts again from zero.
                labSource.Stop();
                soundSource.PlayOneShot(breakout);
                lastScientistsKilled = 0;
                break;
            default:
                break; 
        }
    }

    private void IntegerListener(int data, int context)
    {
        switch (context)
        {   
            // Reverses the round-start swap, back to lab music.
            case EventList.CAMERA_RESET:
                playingSource.Stop();
                labSource.Play();
                break;
            case EventList.ABILITY_STARTED:
                // data carries the ability id; ids without a case play nothing.
                switch (data)
                {
                    case ChangeBlurgAbility.FIRE_ABILITY:
                        soundSource.PlayOneShot(fireActivate);
                        break;
                    case ChangeBlurgAbility.ROCK_SMASH:
                        soundSource.PlayOneShot(meteoriteActivate);
                        break;
                    case ChangeBlurgAbility.ICE_BLOCK_ABILITY:
                        soundSource.PlayOneShot(iceActivate);
                        break;

                }
                break;
            case EventList.ABILITY_ENDED:
                // Only the fire ability has an end clip.
                switch (data)
                {
                    case ChangeBlurgAbility.FIRE_ABILITY:
                        soundSource.PlayOneShot(fireDeactivate);
                        break;
                }
                break;

            default:
                break; 
        }
    }
    
    public void PlayBounce()
    {
        soundSource.PlayOneShot(bounce);
    }
    
    public void PlayDamaged()
    {
        soundSource.PlayOneShot(damaged);
    }
    
    public void PlaySlam()
    {
        soundSource.PlayOneShot(slam);
    }
    
    public void PlayHit()
    {
        // Random.Range with ints excludes the maximum, so the index runs from 0 to Length-1; an
        // empty hit array would throw.
        soundSource.PlayOneShot(hit[UnityEngine.Random.Range(0, hit.Length)]);
    }
    
    public void PlayIgnite()
    {
        soundSource.PlayOneShot(ignite);
    }
    
    public void PlayMeteorSmash()
    {
        soundSource.PlayOneShot(meteorSmash);
    }
    
    public void PlayAgentShot()
    {
        soundSource.PlayOneShot(agentShot);
    }
    
    public void PlayRecoverTap()
    {
        soundSource.PlayOneShot(recoverTap);
    }

    public void PlayFireSingle()
    {
        soundSource.PlayOneShot(fireSingle);
    }
    
    public void PlayIceLoop()
    {
    }
    
    public void StopIceLoop()
    {
    }

    public void PlayBlurgLaughs()
    {
        // Picks a laugh clip the same way PlayHit picks a hit.
        soundSource.PlayOneShot(blurgLaughs[UnityEngine.Random.Range(0, blurgLaughs.Length)]);
    }
}

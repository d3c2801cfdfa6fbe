/*
 * RequireComponent makes Unity add an AudioSource whenever this script is added, including through
 * AddComponent. So when SingeltonBase builds a SoundManager because the scene has none, the
 * GetComponent calls below still find a source. In that case every clip is unset and PlayOnce
 * plays nothing.
 */
using UnityEngine;

/// <summary>
/// Its AudioSource carries the music, which MuteMusic and UnMuteMusic switch. The clips below are
/// played once on the same source; clips left unset are skipped.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundManager : SingeltonBase<SoundManager>
{
    public AudioClip carDoorOpenClip;
    public AudioClip carDoorCloseClip;
    public AudioClip buttonClickClip;
    public AudioClip levelSuccessClip;
    public AudioClip levelFailClip;

    public void PlayCarDoorOpen()
    {
        PlayOnce(carDoorOpenClip);
    }

    public void PlayCarDoorClose()
    {
        PlayOnce(carDoorCloseClip);
    }

    public void MuteMusic()
    {
        GetComponent<AudioSource>().mute = true;
    }

    public void UnMuteMusic()
    {
        GetComponent<AudioSource>().mute = false;
    }

    /// <summary>
    /// Any SoundState other than these three falls through the switch and plays nothing.
    /// </summary>
    public void PlaySound(GameManager.SoundState soundState)
    {
        switch (soundState)
        {
            case GameManager.SoundState.BUTTONCLICKSOUND:
                PlayOnce(buttonClickClip);
                break;
            case GameManager.SoundState.LEVELSUCCESSSOUND:
                PlayOnce(levelSuccessClip);
                break;
            case GameManager.SoundState.LEVELFAILSOUND:
                PlayOnce(levelFailClip);
                break;
        }
    }

    private void PlayOnce(AudioClip clip)
    {
        if (clip != null)
        {
            GetComponent<AudioSource>().PlayOneShot(clip);
        }
    }
}

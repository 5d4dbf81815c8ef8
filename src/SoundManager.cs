using UnityEngine;

/// <summary>
/// Plays sound effects from its clip list through its AudioSource, unless sound is off.
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager> {
    public AudioClip[] audioClipSE;

    public void PlaySE(int index) {
        GetComponent<AudioSource>().PlayOneShot(audioClipSE[index]);
    }

    public void ChangeSoundOnOff(bool isOn) {
        GetComponent<AudioSource>().mute = !isOn;
    }
}

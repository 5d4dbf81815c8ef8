namespace UnityEngine {
    public class AudioSource : Component {
        public bool mute;

        /// <summary>Logs the clip's name, unless muted.</summary>
        public void PlayOneShot(AudioClip clip) {
            if (!mute) { Debug.Log("Sound: " + clip.name); }
        }
    }
}

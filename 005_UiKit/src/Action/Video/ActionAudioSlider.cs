using UnityEngine;

namespace  UiKit.Action.Video
{
    /// <summary>
    /// Sets the audio source volume to an integer every frame.
    /// </summary>
    public class ActionAudioSlider : MonoBehaviour
    {
        [SerializeField] private AudioSource source;
        private int Value;

        private void Start()
        {
            source = GetComponent<AudioSource>();
        }

        private void Update()
        {
            // volume takes 0 to 1, so any whole value from 1 up plays at full volume.
            source.volume = Value;
        }

        public void SetValue(int vol)
        {
            this.Value = vol;

        }
    }
}

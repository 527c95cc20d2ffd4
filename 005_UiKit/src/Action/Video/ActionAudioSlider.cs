using UnityEngine;

namespace  UiKit.Action.Video
{
    /// <summary>
    /// Sets the audio source volume every frame from a level of 0 to 100.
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
            // volume takes 0 to 1: a level of 75 plays at 0.75.
            source.volume = Value / 100f;
        }

        public void SetValue(int vol)
        {
            this.Value = vol;

        }
    }
}

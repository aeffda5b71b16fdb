/*
 * Plays sound effects and background music through two AudioSources that Awake adds to this
 * object: a looping one for BGM and a non-looping one for SE. Each play call swaps the clip and
 * volume on its source, so only one clip of each kind sounds at a time.
 */
using UnityEngine;


namespace Cute
{
    public class SoundManager : MonoBehaviour, IManager
    {
        public AudioSource UnityAudioSourceSE;
        public AudioSource UnityAudioSourceBGM;
        
        //=====================================================================
        // 初期化
        //=====================================================================
        // Use this for initialization
        void Awake()
        {
            // Linear rolloff with a very large maxDistance keeps distance attenuation negligible.
            // The two sources differ only in loop.
            UnityAudioSourceSE = gameObject.AddComponent<AudioSource>();
            UnityAudioSourceSE.playOnAwake = false;
            UnityAudioSourceSE.rolloffMode = AudioRolloffMode.Linear;
            UnityAudioSourceSE.maxDistance = 1000000.0f;
            UnityAudioSourceSE.volume = 1.0f;
            UnityAudioSourceSE.loop = false;
            
            UnityAudioSourceBGM = gameObject.AddComponent<AudioSource>();
            UnityAudioSourceBGM.playOnAwake = false;
            UnityAudioSourceBGM.rolloffMode = AudioRolloffMode.Linear;
            UnityAudioSourceBGM.maxDistance = 1000000.0f;
            UnityAudioSourceBGM.volume = 1.0f;
            UnityAudioSourceBGM.loop = true;

        }

        private void Start()
        {
        }

        #region BGM関連
        /// <summary>
        /// Play on the single SE source replaces any clip already playing instead of layering it.
        /// </summary>
        public void UnityPlaySE(AudioClip clip, float volume)
        {
            UnityAudioSourceSE.clip = clip;
            UnityAudioSourceSE.volume = volume;    
            UnityAudioSourceSE.Play();
        }
        
        public void UnityPlayBGM(AudioClip clip,float volume)
        {
            UnityAudioSourceBGM.clip = clip;
            UnityAudioSourceBGM.volume = volume;
            UnityAudioSourceBGM.Play();
        }

        public void UnityStopSE()
        {
            UnityAudioSourceSE.Stop();
        }

        public void UnityStopBGM()
        {
            UnityAudioSourceBGM.Stop();
        }

        /// <summary>
        /// Changes the volume of the current clip only until the next play call sets its own
        /// volume.
        /// </summary>
        public void UnityVolumeSE(float volume)
        {
            UnityAudioSourceSE.volume = volume;
        }
        public void UnityVolumeBGM(float volume)
        {
            UnityAudioSourceBGM.volume = volume;
        }      
        #endregion BGM関連

    }
}

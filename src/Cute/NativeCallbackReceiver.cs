/*
 * Singleton bridge to the native plugin: it holds audio focus while the app is in the foreground
 * and keeps a multicast list of handlers fired when a screen capture is reported.
 */
using UnityEngine;

namespace Cute
{
    public class NativeCallbackReceiver : SingletonMonoBehaviour<NativeCallbackReceiver>
    {
        public delegate void CallbackFunc();
        public CallbackFunc _callbackOnScreenCapture;

        //-----------------------------------------------------------
        // Unity Method ✿
        void Start() {
            NativePluginWrapper.RequestAudioFocus();
        }

        void OnApplicationQuit() {
            NativePluginWrapper.AbandonAudioFocus();
        }

        /// <summary>
        /// Releases audio focus on pause and requests it again on resume, pairing with the request
        /// in Start and the release on quit.
        /// </summary>
        void OnApplicationPause(bool pauseStatus) {
            if (pauseStatus) {
                //	ポーズ開始
                NativePluginWrapper.AbandonAudioFocus();
            }
            else {
                // ポーズ解除
                NativePluginWrapper.RequestAudioFocus();
            }
        }

        void OnApplicationFocus(bool focusStatus) {
        }

        //-----------------------------------------------------------
        // Function ●
        public void AddCallbackScreenCapture(CallbackFunc cf)
        {
            _callbackOnScreenCapture += cf;
        }

        public void ClearCallbackScreenCapture()
        {
            // Drops every handler added so far, not just one.
            _callbackOnScreenCapture = null; 
        }

        public void OnScreenCapture() {
            // Handlers run in the order they were added; with none added the call does nothing.
            if (_callbackOnScreenCapture != null) {
                _callbackOnScreenCapture();
            }
        }

        public void OnCatchLawBattery() {
           
        }
    }
}

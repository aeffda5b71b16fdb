using System.Diagnostics;

namespace Cute
{
    /// <summary>
    /// 端末ネイティブ機能の呼び出し: the clipboard, the audio focus and the process memory figures.
    /// </summary>
    public static class NativePluginWrapper
    {
        /// <summary>
        /// The text last put on the clipboard.
        /// </summary>
        public static string clipboardText { get; private set; }

        /// <summary>
        /// True while the app holds the audio focus.
        /// </summary>
        public static bool hasAudioFocus { get; private set; }

        public static void SetStringToClipboard(string text)
        {
            clipboardText = text;
        }

        public static void RequestAudioFocus()
        {
            hasAudioFocus = true;
        }

        public static void AbandonAudioFocus()
        {
            hasAudioFocus = false;
        }

        /// <summary>
        /// 常駐メモリ使用量 (bytes)
        /// </summary>
        public static long GetUseResidentMemory()
        {
            using (Process process = Process.GetCurrentProcess())
            {
                return process.WorkingSet64;
            }
        }

        /// <summary>
        /// 仮想メモリ使用量 (bytes)
        /// </summary>
        public static long GetVmUseMemory()
        {
            using (Process process = Process.GetCurrentProcess())
            {
                return process.VirtualMemorySize64;
            }
        }
    }
}

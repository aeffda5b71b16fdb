/*
 * Wraps ObscuredPrefs from CodeStage.AntiCheat behind instance methods that read, write, delete
 * and save float, int, string and bool values by key. The instance registers itself as
 * Toolbox.SavedataManager in Start, and callers such as QualityManager wait for that before
 * reading settings. Each method forwards straight to ObscuredPrefs and keeps no state of its own;
 * bools are stored as ints.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// CodeStage.AntiCheatを使用しています。
/// AntiCheatEngine for Unity Engine で"PlayerPrefs"を使用することにより起こる、時間、金額の
/// チートを防ぎます。
/// 
/// さまざまな型はObscuredTypes、そして保存方法のPrefsはObscuredPrefsに書き換えています。
/// </summary>
namespace Cute
{
    public class SavedataManager : MonoBehaviour, IManager
    {
        void Start()
        {
            // Registration happens in Start, so Toolbox.SavedataManager stays null during Awake of
            // other components; QualityManager's Start loop waits on this.
            Toolbox.SavedataManager = this;
        }

        void OnDestroy()
        {
        }

        public void DeleteAll()
        {
            // Removes every key held through ObscuredPrefs, including the sound level that
            // QualityManager reads.
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteAll();
        }

        /// <summary>
        /// 特定のキーを削除する
        /// </summary>
        /// <param name="key"></param>
        public void DeleteKey(string key)
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteKey(key);
        }

        /// <summary>
        /// float型のデータを取得する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public float GetFloat(string key, float defaultValue = 0)
        {
            // defaultValue is returned when the key does not exist, following PlayerPrefs
            // behaviour.
            return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat(key, defaultValue);
        }

        /// <summary>
        /// float型でデータを保存する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetFloat(string key, float value)
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetFloat(key, value);
        }

        /// <summary>
        /// int型のデータを取得する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public int GetInt(string key, int defaultValue = 0)
        {
            // QualityManager reads "SOUNDQUALIY" with default 0 to mean that no level has been
            // chosen yet.
            return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(key, defaultValue);
        }

        /// <summary>
        /// int型でデータを保存する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetInt(string key, int value)
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(key, value);
        }

        /// <summary>
        /// string型のデータを取得する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public string GetString(string key, string defaultValue = "")
        {
            string retval = "";

            retval = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString(key, defaultValue);

            return retval;
        }

        /// <summary>
        /// string型でデータを保存する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetString(string key, string value)
        {
            
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(key, value);
        }

        public bool GetBool(string key, bool defaultValue = false)
        {
            // true maps to 1 and false to 0, so a missing key returns the caller's default.
            int defaultint = defaultValue == true ? 1 : 0;
            int value = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(key, defaultint);
            // Any non-zero stored int reads as true, so a value written by SetInt(key, 2) also
            // gives true.
            return value == 0 ? false : true;
        }

        public void SetBool(string key, bool value)
        {
            // Shares the int key space, so GetInt on this key returns 1 or 0.
            int setInt = value == true ? 1 : 0;
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(key, setInt);
        }

        /// <summary>
        /// 特定のキーが存在するか確かめる
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool HasKey(string key)
        {
            return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey(key);
        }

        /// <summary>
        /// キーと値を永久に保存する
        /// </summary>
        public void Save()
        {
            // Writes pending changes to storage now instead of waiting for Unity to do so when the
            // application quits.
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
        }
    }
}

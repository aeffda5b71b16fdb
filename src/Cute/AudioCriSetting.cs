using UnityEngine;
using System.IO;
using System;
using Cute;

namespace Cute
{

    public class AudioCriSetting : MonoBehaviour
    {
        public const int _defaultSoundBufferSize = 133;
        public const int _defaultSoundStartTime = 133;

        public const int _stage_defSndBufferSize = 160;
        public const int _stage_defSndStartTime = 50;

        private CriWareInitializer[] criWareInitializerList;
        private static bool _bUseTestValue = false;

        SoundBufferSizeTable[] SoundSizeTable =
        {
            new SoundBufferSizeTable("L-01E"  ,  210, 50),
            new SoundBufferSizeTable("LGL21"  ,  133, 50),
            new SoundBufferSizeTable("201F"   ,  200, 50),
            new SoundBufferSizeTable("SHL23"  ,  133, 50),
            new SoundBufferSizeTable("AT500"  ,  200, 100),
            new SoundBufferSizeTable("F-01D"  ,  200, 50),

            new SoundBufferSizeTable("F-05D"  ,  250, 50),
            new SoundBufferSizeTable("SH-01D" ,  300, 50),
            new SoundBufferSizeTable("P-04D"  ,  250, 50),
            new SoundBufferSizeTable("ISW12HT",  190, 50),
            new SoundBufferSizeTable("FJL21"  ,  280, 70),
            new SoundBufferSizeTable("P-06D"  ,  230, 50),
            new SoundBufferSizeTable("L-02D"  ,  170, 50),
            new SoundBufferSizeTable("F-10D"  ,  300, 50),

            new SoundBufferSizeTable("L-06D",    170, 50),
            new SoundBufferSizeTable("SH-01F",   170, 50),
            new SoundBufferSizeTable("F-02E",    170, 170),
            new SoundBufferSizeTable("N-06E",    180, 50),
            new SoundBufferSizeTable("201F",     200, 50),
            new SoundBufferSizeTable("F-04G",    180, 50),
            new SoundBufferSizeTable("KYL21",    250, 150),
            new SoundBufferSizeTable("CAL21",    170, 50),
            new SoundBufferSizeTable("404SH",    200, 150),
            new SoundBufferSizeTable("SH-06D",   160, 50),

            new SoundBufferSizeTable("SBM106SH", 160, 50),
            new SoundBufferSizeTable("SBM104SH", 160, 50),
        };



        public struct SoundBufferSizeTable
        {
            private string _devicename;
            private int _bufferSize;
            private int _startTime;

            public SoundBufferSizeTable(string devname,int bfSize,int startTime)
            {
                _devicename = devname;
                _bufferSize = bfSize;
                _startTime = startTime;
            }

            public string getDeviceName()
            {
                return _devicename;
            }

            public int getbufferSize()
            {
                return _bufferSize;
            }

            public int getStartTime()
            {
                return _startTime;
            }
        }


        //--------------------------------------------
        // Save and load
        //--------------------------------------------
        static string FILE_NAME = "/criAndroidConfig";

        static int _test_SndBufferSize = _stage_defSndBufferSize;
        static int _test_SndStartTime = _stage_defSndStartTime;

        //--------------------------------------------
        // テスト用の設定を保存する。(Androidのみ)
        //--------------------------------------------
        public static void SaveAndroidConfig()
        {
#if UNITY_ANDROID
            string path = AssetManager.savePath + FILE_NAME;
            try
            {
                using (StreamWriter writer = new StreamWriter(path))
                {
                    if (writer != null)
                    {
                        writer.WriteLine(TestSndStartTime);
                        writer.WriteLine(TestSndBufferSize);
                    }
                }
            }
            catch (Exception)
            {
            }
#endif
        }

        //--------------------------------------------
        // テスト用の設定をロードする。(Androidのみ)
        //--------------------------------------------
        void LoadAndroidConfig()
        {
#if UNITY_ANDROID
            string path = AssetManager.savePath + FILE_NAME;
            try
            {
                if (File.Exists(path))
                {
                    using (StreamReader reader = new StreamReader(path))
                    {
                        if (reader != null)
                        {
                            TestSndStartTime = Int32.Parse(reader.ReadLine());
                            TestSndBufferSize = Int32.Parse(reader.ReadLine());
                            _bUseTestValue = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
#endif
        }


        //-----------------------------
        // テスト値を使うか
        //-----------------------------
        public static bool UseTestValue
        {
            get { return _bUseTestValue; }
            set { _bUseTestValue = value; }
        }

        public static int TestSndBufferSize
        {
            get { return _test_SndBufferSize; }
            set { _test_SndBufferSize = value; }
        }

        public static int TestSndStartTime
        {
            get { return _test_SndStartTime; }
            set { _test_SndStartTime = value; }
        }

        //-----------------------------
        // スマホの型番を取得する
        //-----------------------------
        public static string GetAndroidName()
        {
            AndroidJavaClass jc = new AndroidJavaClass("android.os.Build");
            string result = jc.GetStatic<string>("MODEL");
            return result;
        }

        //-----------------------------
        // チューニングが必要なターゲットか？
        //-----------------------------
        int GetCriInitializerSettingIndex()
        {
            int dstIndex = -1;
            for (int i = 0; i < SoundSizeTable.Length; i++)
            {
                if (GetAndroidName().CompareTo(SoundSizeTable[i].getDeviceName()) == 0)
                {
                    dstIndex = i;
                    break;
                }
            }
            return dstIndex;
        }

        public void GetSoundBufferSizeTable(out SoundBufferSizeTable record)
        {
            int dstIndex = GetCriInitializerSettingIndex();
            if ((dstIndex != -1) && (dstIndex < SoundSizeTable.Length))
            {
                record = SoundSizeTable[dstIndex];
            }
            else
            {

                record = new SoundBufferSizeTable(GetAndroidName(), _stage_defSndBufferSize, _stage_defSndStartTime);
            }

        }

        private int GetExceptionSoundBufferSize(int idx)
        {
            if ((idx < 0) || (idx >= SoundSizeTable.Length))
            {
                return _stage_defSndBufferSize;
            }
            return SoundSizeTable[idx].getbufferSize();
        }

        private int GetExceptionSoundStartTime(int idx)
        {
            if ((idx < 0) || (idx >= SoundSizeTable.Length))
            {
                return _stage_defSndStartTime;
            }
            return SoundSizeTable[idx].getStartTime();
        }

        public void SetCriInitializerSetting(int criIndex)
        {
            LoadAndroidConfig();

            if (UseTestValue == true)
            {
                criWareInitializerList[criIndex].atomConfig.androidBufferingTime = _test_SndBufferSize;
                criWareInitializerList[criIndex].atomConfig.androidStartBufferingTime = _test_SndStartTime;
            }
            else
            {
                int dstIndex = GetCriInitializerSettingIndex();
                if (dstIndex < 0)
                {
                    //パラメーター調整が必要なマシンではない
                    return;
                }

                int nBufferSize = GetExceptionSoundBufferSize(dstIndex);
                int nStartTime = GetExceptionSoundStartTime(dstIndex);

                criWareInitializerList[criIndex].atomConfig.androidBufferingTime = nBufferSize;
                criWareInitializerList[criIndex].atomConfig.androidStartBufferingTime = nStartTime;
            }

        }


        void Awake()
        {
            criWareInitializerList = FindObjectsOfType(typeof(CriWareInitializer)) as CriWareInitializer[];

            if (criWareInitializerList.Length > 0)
            {
                for (int i = 0; i < criWareInitializerList.Length; i++)
                {
#if UNITY_ANDROID
                    SetCriInitializerSetting(i);
#endif
                    criWareInitializerList[i].Initialize();
                }
            }
        }


    } // end of class

} // end of namespace

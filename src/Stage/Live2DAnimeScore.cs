/*
 * Loads a per-music CSV of background animation cues and hands them out in time order. LoadScore
 * flattens the file into fields and reads every five fields as one key: time, target, and three
 * motion names. Targets other than 1 to 5 or rhythm are treated as object names, and their
 * first-seen order is recorded in includeMotionName so Live2DBgAnime can build its motion array in
 * the same order. BornCharacterKey advances a cursor through the keys, and ClearScore resets
 * everything for another load.
 */
using System;
using System.Collections.Generic;

namespace Stage
{
  public class Live2DAnimeScoreKey
  {
    /** このアニメの再生音楽のインデックス */
    public int  _id;
    /** 再生タイミング */
    public float _sec;
    /** ターゲットのオブジェクトのインデックス */
    public int _targetIndex = -1;
    /** 再生されるモーション名 */
    public string _motion1 = string.Empty;
    public string _motion2 = string.Empty;
    public string _motion3 = string.Empty;
  }

  public class Live2DAnimeScore
  {
    /** 仮置き */
    private const int NUM_PARAM_COUNT = 5;
    
    /** 読み込みパス */
    private const string CHARASCORE_FILENAME = "MusicScores/m{0:D3}/m{0:D3}_2dchara";
    
    /** 指定アニメ定型文字列「リズム」 */
    private const string KEY_RHYTHM = "rhythm";
    
    /** 指定アニメインデックス */
    public const int RHYTHM_INDEX = 300;

    /** 背景インデックス */
    public const int BG_INDEX = 100;
    
    /** 特定の文字列を削除するための空白 */
    private const string STR_SPACE = " ";

    /** ターゲットオブジェクトのインデックス */
    private int _objectIndex = 0;

    private List<Live2DAnimeScoreKey> _keys = new List<Live2DAnimeScoreKey>();
    public List<Live2DAnimeScoreKey> keys { get { return _keys; } }

    /** ターゲットオブジェクトのモーション名のキャッシュ */
    private List<string> _includeMotionName = new List<string>();
    public List<string> includeMotionName { get { return _includeMotionName; } }

    /** CSVのパースに使用 */
    private string[] _parse = { ",", "\r\n", "\n" };

    /** 最後に現れたアニメーションのキー配列のインデックス */
    private int _appearKeyIndex = 0;
    public int appearKeyIndex { get { return _appearKeyIndex; } }

    public void ClearScore()
    {
      _keys.Clear();
      _includeMotionName.Clear();
      _appearKeyIndex = 0;
      _objectIndex = 0;
    }

    // キー情報読み込み
    public void LoadScore(int musicId)
    {
      string textAsset = null;

      // Resource branch
      textAsset = SingletonMonoBehaviour<ResourcesManager>.instance.LoadGenericCSV(string.Format(CHARASCORE_FILENAME, musicId));

      // asset 配列 => csv 組み合CSVの分解
      string[] temp = textAsset.Split(_parse, StringSplitOptions.None);

      // Commas and both line endings are separators, so rows are recovered only by counting five
      // fields at a time, and leftover fields are dropped. For "0.5,rhythm,a,b,c\n2,bg obj,m,,"
      // there are 10 fields and two keys.
      int allParamCount = temp.Length;
      int paramCount = NUM_PARAM_COUNT;
      int count = allParamCount / paramCount;
      if (allParamCount % paramCount > 0)
      {
        // パラメータ数が正しくない
      }

      Live2DAnimeScoreKey key;

      for (int i = 0; i < count; i++)
      {
        key = new Live2DAnimeScoreKey();

        int m = i * paramCount;

        key._id = i;

        // An empty time leaves _sec at 0.
        if (temp[m] != string.Empty)
          key._sec = float.Parse(temp[m]);

        if (temp[m + 1] != string.Empty)
        {
          // 現状、背景1体だけのモーション遷移の為そのように仮設定しています
          // ターゲットのインデックスから名前を探す

          string t = temp[m + 1];

          // リズムは指定アニメ
          if (t == "1" || t == "2" || t == "3" || t == "4" || t == "5")
          {
            key._targetIndex = int.Parse(t);
          }
          else if (t == KEY_RHYTHM)
          {
            key._targetIndex = RHYTHM_INDEX;
          }
          else
          {
            // Spaces are stripped before lookup, so "bg obj" and "bgobj" share an index. The first
            // new name gets 100 and the next gets 101.
            t = t.Replace(STR_SPACE, string.Empty);
              
            // なければ追加
            int objTargetIndex = 0;
            if (_includeMotionName.Contains(t) == false)
            {
              _includeMotionName.Add(t);

              objTargetIndex = _objectIndex;
              _objectIndex++;
            }
            else
            {
              objTargetIndex = _includeMotionName.IndexOf(t);
            }
            key._targetIndex = BG_INDEX + objTargetIndex;

          }
        }

        if (temp[m + 2] != string.Empty)
          key._motion1 = temp[m + 2];

        if (temp[m + 3] != string.Empty)
          key._motion2 = temp[m + 3];

        if (temp[m + 4] != string.Empty)
          key._motion3 = temp[m + 4];

        _keys.Add(key);
      }

    }

    /** キャラクター出るべきか */
    public Live2DAnimeScoreKey BornCharacterKey(float currentTime)
    {
      if (_appearKeyIndex >= _keys.Count)
      {
        // 最後までいった
        return null;
      }

      // At most one key is returned per call, and keys fire in file order: a key is not reached
      // until every earlier key's time has passed.
      if (currentTime >= _keys[_appearKeyIndex]._sec)
      {
        Live2DAnimeScoreKey key = _keys[_appearKeyIndex];
        _appearKeyIndex++;
        return key;
      }

      return null;
    }
  }
}

/*
 * Drives a 2D Toolkit gauge with the same easing scheme: Damage, Heal or ChangeParam set an
 * integer target, and a float drawn value closes a fixed fraction of the gap per UpdateGauge call.
 * Update repeats that call until the rounded drawn value reaches the target. The fill is shown by
 * narrowing the clipped sprite's clip rectangle, and its art switches between skill, normal and
 * caution names. Digit sprites show the drawn value and the maximum. InitParam must run first,
 * since it caches the digit Transforms and allocates the digit buffer that UpdateNums reads.
 */
using UnityEngine;

public class GaugeFor2dt : MonoBehaviour {
  //数字のスプライトのリスト（隠れてもいいように、先頭は常に一番大きい桁からとする）
  [SerializeField] protected tk2dSprite[] _numImages;

  //最大値を表す数字のスプライトのリスト(同上)
  [SerializeField] protected tk2dSprite[] _numImagesMax;

  //ゲージの絵
  [SerializeField] protected tk2dSprite _gaugeBgImage;
  [SerializeField] protected tk2dClippedSprite _gaugeImage;

  //キャッシュしてるんだけど動的な使い方するとバグるかもね
  protected Transform[] _numImagesTransform;
  /// <summary>
  /// These arrays match _numImages and _numImagesMax index by index; UpdateNums positions the
  /// digits through them.
  /// </summary>
  protected Transform[] _numImagesMaxTransform;

  //ゲージの最大値
  protected int _paramMax;

  //ゲージの現在値
  protected float _drawParam;

  //ゲージの次の値
  protected int _nextParam;

  //スキルゲージ使っているかどうか
  protected bool _isSkill;

  //桁の表示計算結果格納変数
  protected int[] _counts;

  //ゲージの変化のスピード(0～1で指定しますが、確認しながらお願いしますww)
  [SerializeField]
  protected float _animationSpeed = 0.1f;

  //タイムなら背景ゲージ有り 
  [SerializeField] protected string _gaugeBgName = string.Empty;

  //ゲージの通常絵
  [SerializeField]
  protected string _normalGaugeName = string.Empty;

  //ゲージの警告絵
  [SerializeField]
  protected string _cautionGaugeName = string.Empty;

  //スキルゲージの絵
  [SerializeField]
  protected string _skillGaugeName = string.Empty;

  //数字の通常絵
  [SerializeField]
  protected string _normalNumName = string.Empty;

  //数字の警告絵
  [SerializeField]
  protected string _cautionNumName = string.Empty;

  //数字,通常絵の残時間16bit事前変換テーブル
  protected int[] _normalNumSpriteId = new int[10];

  //数字,警告絵の残時間16bit事前変換テーブル
  protected int[] _cautionNumSpriteId = new int[10];

  //ゲージ警告を始める割合値
  [SerializeField]
  protected float _cautionGaugeLevel = 0.25f;

  //現在の値を返す getter
  public int param {
    // Returns the target value, not the eased value being drawn, so it reflects damage and healing
    // immediately.
    get {
      return _nextParam;
    }
  }

  public virtual void Update() {
    // Uses the same half-up rounding as UpdateNums, so the easing stops within 0.5 of the target.
    if ( ( _nextParam != (int)( _drawParam + 0.5f ) ) ) {
      UpdateGauge();
    }
  }

  public virtual void InitParam( int param, int max ) {
    _paramMax = max;
    _drawParam = param;
    _nextParam = param;

    // Caching happens only on the first call; later calls keep the existing Transform arrays.
    if( _numImagesTransform == null ) {
      int n = _numImages.Length;
      _numImagesTransform = new Transform[ n ];
      for( int i = 0; i < n; i++ ) {
        _numImagesTransform[ i ] = _numImages[ i ].transform;
      }

      n = _numImagesMax.Length;
      _numImagesMaxTransform = new Transform[ n ];
      for( int i = 0; i < n; i++ ) {
        _numImagesMaxTransform[ i ] = _numImagesMax[ i ].transform;
      }

    }

    // One buffer serves both digit passes. It is sized by the max-digit array when that has
    // sprites, otherwise by the current-digit array.
    if( _counts == null ) {
      int nums = _numImages.Length;
      // num#max へのフォールバックがあるならそっち
      if( _numImagesMax.Length != 0 ) nums = _numImagesMax.Length;
      _counts = new int[ nums ];
    }

    UpdateGauge();
  }

  //↑と違うのは、↑はもともと設定してある絵を使う点
  public void InitParam( int param, int Max, string normalGauge, string cautionGauge ) {
    _normalGaugeName = normalGauge;
    _cautionGaugeName = cautionGauge;
    InitParam( param, Max );
  }

  //通常絵変更(暫定的に数字も変えてるけど消す可能性あり)
  public void SetNumSpriteName( string normalNum, string cautionNum = "" ) {
    _normalNumName = normalNum;
    _cautionNumName = cautionNum;
  }

  //瞬時にゲージを変化させたい時用mi
  public void ChangeParam( int param ) {
    _drawParam = param;
    _nextParam = param;

    UpdateGauge();
  }

  public virtual void Damage( int damage ) {
    // A zero amount leaves the target as it is and returns before UpdateGauge takes an extra
    // easing step.
    if ( damage == 0 ) return;      // ループさせないように

    _nextParam -= damage;
    if ( _nextParam < 0 ) {
      _nextParam = 0;
    }

    UpdateGauge();
  }

  public virtual void Heal( int heal ) {
    if ( heal == 0 ) return;        // ループさせないように

    _nextParam += heal;
    if ( _nextParam > _paramMax ) {
      _nextParam = _paramMax;
    }

    UpdateGauge();
  }

  protected virtual void UpdateGauge( bool isSecondParam = false ) {
    // Uses the same easing as the NGUI gauge: from 50 toward 40 at speed 0.1 the drawn value
    // becomes 49, then 48.1.
    _drawParam += ( _nextParam - _drawParam ) * _animationSpeed;

    float scale = 0;//ゲージの大きさは三段階、0.5〜0.25、0.25～0.01、0.0のみ絵が違うように
    if ( _drawParam > 0 ) {
      scale = _drawParam / _paramMax;
    }

    if ( _gaugeImage != null ) {

      //大きさはすでに絵として割り振ってあるものより大きくならないようにしてるけど、必要がなくなるかも
      float size = scale;
      if ( size > 1.0f ) {
        size = 1.0f;
      }

      // Rect is a struct, so the copy is edited and assigned back; its width is the visible
      // fraction, from 0 to 1.
      Rect r = _gaugeImage.ClipRect;
      r.width = size;
      _gaugeImage.ClipRect = r;

      //三段階のうち通常と、それ以外(警告)の二段階で絵が違うだけ
      if ( _isSkill ) {
        _gaugeImage.SetSprite( _skillGaugeName );
      }
      else if ( (int)(_drawParam + 0.5f) > (int)( _cautionGaugeLevel * _paramMax ) ) {
        if ( _normalGaugeName != string.Empty ) {
          _gaugeImage.SetSprite( _normalGaugeName );
        }
      }
      else {
        if ( _cautionGaugeName != string.Empty ) {
          _gaugeImage.SetSprite( _cautionGaugeName );
        }
      }
    }

    UpdateNums( scale );
  }

  //数字を表示させたい場合
  protected virtual void UpdateNums( float scale, bool isSecondParam = false ) {
    if ( _numImages.Length == 0 ) {
      return;
    }

    //数字は↑と違って三段階ではなく、通常と警告の二種類だけ考慮しとく
    string numName = _normalNumName;
    // The digits still use the fixed 0.25 ratio, not _cautionGaugeLevel, so digit and gauge art
    // can differ when that level is changed.
    if ( scale < 0.25f && _cautionNumName != string.Empty ) {
      numName = _cautionNumName;
    }

    for ( int j = 0; j < 2; j++ ) {
      tk2dSprite[] nums = null;
      Transform[] transs = null;
      int p = 0;
      //数字0のとき＝現在値
      if ( j == 0 ) {
        nums = _numImages;
        p = (int)( _drawParam + 0.5f );
        transs = _numImagesTransform;
      }
      //数字1のときは最大値  常時非表示予定
      else {
        if ( _numImagesMax.Length == 0 ) {
          return;
        }
        nums = _numImagesMax;
        p = (int)( _paramMax + 0.5f );
        transs = _numImagesMaxTransform;
      }

      int maxNum = 0;
      int digit = 1;// p の桁数を調べる
      int numLen = nums.Length;
      for( int i = 1; i < numLen; i++ ) {
        digit *= 10;
      }

      // Index 0 gets the ones digit: 305 on three sprites gives {5, 0, 3} with maxNum 2, so the
      // inner zero stays visible.
      for ( int i = numLen - 1; i >= 0; i-- ) {
        _counts[ i ] = p / digit;
        p -= digit * _counts[ i ];
        digit /= 10;

        //もし0以上の場合はそれを代入、数字の隠し処理用
        if ( _counts[ i ] != 0 && maxNum < i ) {
          maxNum = i;
        }
      }

      // Slots run leftward from slot 0, each moved by its sprite's bounds width minus one unit;
      // slots above the highest nonzero digit are hidden.
      Vector3 pos = transs[ 0 ].localPosition;
      for ( int i = 0; i < nums.Length; i++ ) {
        //最大値が入ってる数字より下の数字かつ０なら消しとく
        if ( i > maxNum ) {
          nums[ i ].gameObject.SetActive( false );
        }
        //それ以上の数字なら表示
        else {
          nums[ i ].gameObject.SetActive( true );
        }
        nums[ i ].SetSprite( numName + _counts[ i ].ToString() );
        transs[ i ].localPosition = pos;
        pos.x -= nums[ i ].GetBounds().size.x;
        pos.x += 1;
      }
    }
  }
}

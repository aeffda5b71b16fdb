/*
 * Drives an NGUI fill gauge with optional digit sprites for the current and maximum values.
 * Damage, Heal and ChangeParam set an integer target. A float current value eases toward that
 * target on each UpdateGauge call, and Update repeats the call every frame until the rounded value
 * matches. Each step sets the fill amount, picks normal or caution art around one quarter full,
 * and redraws the digits. InitParam should set the maximum first, because the fill ratio divides
 * by it.
 */
using UnityEngine;

public class Gauge : MonoBehaviour {
  //数字のスプライトのリスト（隠れてもいいように、先頭は常に一番大きい桁からとする）
  [SerializeField] protected UISprite[] _numImages;

  //最大値を表す数字のスプライトのリスト(同上)
  [SerializeField] protected UISprite[] _numImagesMax;

  //ゲージの絵
  protected UISprite _gaugeImage;

  //ゲージの最大値
  protected int _paramMax;

  //ゲージの現在値
  protected float _param;

  //ゲージの次の値
  protected int _nextParam;

  //ゲージの変化のスピード(0～1で指定しますが、確認しながらお願いしますww)
  [SerializeField] protected float _animationSpeed = 0.1f;

  //空は強制変更なし

  //ゲージの通常絵
  [SerializeField] protected string _normalGaugeName = string.Empty;

  //ゲージの警告絵
  [SerializeField] protected string _cautionGaugeName = string.Empty;

  //数字の通常絵
  [SerializeField] protected string _normalNumName = string.Empty;

  //数字の警告絵
  [SerializeField] protected string _cautionNumName = string.Empty;

  /// <summary>
  /// Looks up the UISprite on this GameObject once and caches it; when none is attached it stays
  /// null, and the fill and art changes are skipped.
  /// </summary>
  public UISprite gaugeImage {
    get {
      if ( _gaugeImage == null ) {
        _gaugeImage = GetComponent<UISprite>();
      }
      return _gaugeImage;
    }
  }

  void Update() {
    // Rounding half up stops the easing once the value is within 0.5 of the target; 80.4 counts as
    // 80.
    if ( _nextParam != (int)( _param + 0.5f ) ) {
      UpdateGauge();
    }
  }

  /// <summary>
  /// Sets the current value and the target equal, so no easing follows and the single UpdateGauge
  /// call draws the state at once.
  /// </summary>
  public void InitParam( int param, int Max ) {
    _paramMax = Max;
    _param = param;
    _nextParam = param;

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
    _param = param;
    _nextParam = param;

    UpdateGauge();
  }

  public virtual void Damage( int damage ) {
    // Only the lower bound is clamped here; the shown value then eases down over later frames.
    _nextParam -= damage;
    if ( _nextParam < 0 ) {
      _nextParam = 0;
    }

    UpdateGauge();
  }

  public virtual void Heal( int heal ) {
    // Only the upper bound is clamped here; the shown value eases up over later frames.
    _nextParam += heal;
    if ( _nextParam > _paramMax ) {
      _nextParam = _paramMax;
    }

    UpdateGauge();
  }

  protected virtual void UpdateGauge() {
    // Each call moves a fixed fraction of the remaining gap. From 100 toward 80 at speed 0.1 the
    // value becomes 98, then 96.2, so the gap shrinks by 10% per frame.
    _param += ( _nextParam - _param ) * _animationSpeed;

    float scale = 0;//ゲージの大きさは三段階、0.5〜0.25、0.25～0.01、0.0のみ絵が違うように
    if ( _param > 0 ) {
      scale = _param / _paramMax;
    }

    if ( gaugeImage != null ) {

      //大きさはすでに絵として割り振ってあるものより大きくならないようにしてるけど、必要がなくなるかも
      float size = scale;
      // Only the fill is clamped to full; scale itself stays unclamped for the art and digit
      // choices.
      if ( size > 1.0f ) {
        size = 1.0f;
      }
      gaugeImage.fillAmount = size;

      //三段階のうち通常と、それ以外(警告)の二段階で絵が違うだけ
      if ( scale > 0.25f ) {
        if ( _normalGaugeName != string.Empty ) {
          NGUISurpport.ChangeSprite( gaugeImage, _normalGaugeName, true );
        }
      }
      else {
        if ( _cautionGaugeName != string.Empty ) {
          NGUISurpport.ChangeSprite( gaugeImage, _cautionGaugeName, true );
        }
      }
    }

    UpdateNums( scale );
  }

  //数字を表示させたい場合
  protected virtual void UpdateNums( float scale ) {
    if ( _numImages.Length == 0 ) {
      return;
    }

    //数字は↑と違って三段階ではなく、通常と警告の二種類だけ考慮しとく
    string numName = _normalNumName;
    // The comparison is strict, so at exactly 0.25 the digits keep the normal art while the gauge
    // shows caution art.
    if ( scale < 0.25f && _cautionNumName != string.Empty ) {
      numName = _cautionNumName;
    }

    // Pass 0 draws the rounded current value into _numImages and pass 1 draws the maximum into
    // _numImagesMax; an empty max array ends the method after pass 0.
    for ( int j = 0; j < 2; j++ ) {
      UISprite[] nums = null;
      int p = 0;
      //数字0のとき＝現在値
      if ( j == 0 ) {
        nums = _numImages;
        p = (int)( _param + 0.5f );
      }
      //数字1のときは最大値  常時非表示予定
      else {
        if ( _numImagesMax.Length == 0 ) {
          return;
        }
        nums = _numImagesMax;
        p = (int)( _paramMax + 0.5f );
      }

      int maxNum = 0;
      int digit = 1;// p の桁数を調べる
      // digit starts at 10 to the power of the sprite count minus one, so it is 100 for three
      // sprites.
      for ( int i = 1; i < nums.Length; i++ ) {
        digit *= 10;
      }

      int[] nums2 = new int[ nums.Length ];

      // Index 0 receives the ones digit and higher indices receive higher places: 57 on three
      // sprites gives {7, 5, 0} with maxNum 1. A value too large for the sprites leaves the excess
      // in the top slot, so 1234 on three sprites puts 12 there.
      for ( int i = nums2.Length - 1; i >= 0; i-- ) {
        nums2[ i ] = p / digit;
        p -= digit * nums2[ i ];
        digit /= 10;

        //もし0以上の場合はそれを代入、数字の隠し処理用
        if ( nums2[ i ] != 0 && maxNum < i ) {
          maxNum = i;
        }
      }

      Vector3 pos = nums[ 0 ].transform.localPosition;

      // Slots above the highest nonzero digit are hidden, but slot 0 always shows, so zero
      // displays as 0. Each sprite name is numName plus the digit. Each slot sits one sprite width
      // minus one unit left of the previous one, starting from slot 0's position.
      for ( int i = 0; i < nums.Length; i++ ) {
        //最大値が入ってる数字より下の数字かつ０なら消しとく
        if ( i > maxNum ) {
          nums[ i ].gameObject.SetActive( false );
        }
        //それ以上の数字なら表示
        else {
          nums[ i ].gameObject.SetActive( true );
        }

        NGUISurpport.ChangeSprite( nums[ i ], numName + nums2[ i ].ToString(), true );
        nums[ i ].transform.localPosition = pos;
        pos.x -= nums[ i ].width;
        pos.x++;
      }
    }
  }
}

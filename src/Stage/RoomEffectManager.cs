/*
 * Keeps pools of RoomEffect objects keyed by effect id and builds the delivery-box animation.
 * GetEffectData scans the pool for the requested id and reuses the first effect that is not in
 * use. If every effect in the pool is busy, it asks AddEffectData to create another one.
 * AddEffectData creates the list for a new id and caps every id except 1 at five effects. Both
 * methods mark the returned effect as used and set its depth.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
  public class RoomEffectManager : RoomSingleton<RoomEffectManager>
  {
    /// <summary>
    /// Each list holds every effect created for that id, whether in use or not. Init empties the
    /// dictionary.
    /// </summary>
    private Dictionary<int, List<RoomEffect>> _effectData = new Dictionary<int, List<RoomEffect>>();
    public Dictionary<int, List<RoomEffect>> effectData { get { return _effectData; } }

    //! ルームの部屋ガチャ演出に利用するアニメーション
    private RoomDeliveryBoxAnime _deliveryBoxAnime;

    //! ルームの部屋ガチャ演出に利用するアニメーション
    public RoomDeliveryBoxAnime deliveryBoxAnime { get { return _deliveryBoxAnime; } }

    public void Init()
    {
      _effectData.Clear();
    }

    //! エフェクト管理生成
    public void Create()
    {

    }


    #region -- ELEMENT --

    #region -- 汎用強制スキル系アニメ --
    //! 選択したプレゼント効果演出用のアニメーション生成処理
    public void CreateDeliveryBoxAnime(int animeNo)
    {
      _deliveryBoxAnime = RoomResourceManager.instance.AddChildUICenter<RoomDeliveryBoxAnime>(string.Format("Anime/Room/pf_fl_rom_deliveryBoxGacha_{0:00}", 0), true);
      _deliveryBoxAnime.Init();
    }
    #endregion

    //! ルームエフェクト呼び出し安全対策ブロック
    public RoomEffect AddEffectData(int effectID)
    {
      // まずエフェクト無しなら何もしない
      if (effectID == RoomDefine.PARAM_NONE_NO) return null;

      // 未生成なら用意
      if (!_effectData.ContainsKey(effectID))
      {
        _effectData[effectID] = new List<RoomEffect>();
      }

      // NO1以外で5つ呼んでたら生成しない
      if(effectID != 1 && _effectData[effectID].Count >= 5)
      {
        return null;
      }

      // 接続
      RoomEffect eff = RoomResourceManager.instance.AddChildEffect<RoomEffect>("Prefabs/Room/Map/RoomEffect", false);
      eff.Init(effectID);
      _effectData[effectID].Add(eff);
      return eff;
    }

    //! 要求があったIDから、使ってないエフェクトアイテム返して～する↓
    public RoomEffect GetEffectData(int effectID, int depth = 6600)
    {
      // The no-effect id has no pool, as in AddEffectData.
      if (effectID == RoomDefine.PARAM_NONE_NO) return null;
      // The dictionary is indexed directly, so AddEffectData must already have created the list
      // for this id.
      List<RoomEffect> effectOnly = _effectData[effectID];
      int i = 0;
      int l = effectOnly.Count;
      RoomEffect tmp;

      for (i = 0; i < l; ++i)
      {
        tmp = effectOnly[i];
        if (tmp.IsUse() == false)
        {
          tmp.SetDepth(depth);
          tmp.UseOn();
          return tmp;
        }
      }

      // あるだけすべて使ってた場合、新規で生成して渡す
      tmp = AddEffectData(effectID);
      if (tmp == null) return null;
      tmp.SetDepth(depth);
      tmp.UseOn();

      return tmp;
    }
    #endregion
  }
}

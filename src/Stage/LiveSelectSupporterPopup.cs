/*
 * Runs a popup that lists the support members for the selected unit, shows their combined
 * parameter total and loads their card icons. Init runs only once and caches the texts, the
 * default positions and a fallback texture. ResetData clears the cached list when the unit id in
 * the live temp data differs from _selectUnitId. After that, SetData rebuilds the list and the
 * total, and LoadData requests the icons, fills the icon slots and fires _finishFirstLoad.
 * _isFirstLoad is set by LoadData and cleared by ResetData. While it is set, later SetData calls
 * return early and later LoadData calls only fire the callback.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// サポートメンバーを変更するポップアップ
	/// </summary>
	public class LiveSelectSupporterPopup : MonoBehaviour
	{
		#region プロパティ

		/// <summary>
		/// This is the signature for _finishFirstLoad. It is called with no arguments when icon
		/// loading ends, or when LoadData finds the data already loaded.
		/// </summary>
		public delegate void OnEventCallback();

		#endregion プロパティ



		#region 定数

		/// <summary>
		/// Resource path of the fallback texture used for icon slots that have no supporter.
		/// </summary>
		private const string						DEFAULT_SPRITE_NAME				= "Card/Default/icon_card_question_04_s_2";

		private const StaticText.TextId				STATIC_TEXT_ZERO_SUPPORT_MEMBER	= StaticText.TextId.LiveSelect0015;
		private const StaticText.TextId				STATIC_TEXT_POPUP_TITLE			= StaticText.TextId.LiveSelect0012;
		private const StaticText.TextId				STATIC_TEXT_EXPLAIN				= StaticText.TextId.LiveSelect0013;
		private const StaticText.TextId				STATIC_TEXT_ZERO_PARAMETER		= StaticText.TextId.LiveSelect0034;
		private const StaticText.TextId				STATIC_TEXT_PARAMETER			= StaticText.TextId.LiveSelect0035;

		#endregion 定数

		

		#region メンバ変数
		
		[SerializeField] private UILabel			_totalParameterText;					//!< サポートメンバー総合パラメーター
		[SerializeField] private UILabel			_popupTitleText;						//!< サポートメンバー選択画面のタイトルテキスト
		[SerializeField] private UILabel			_popupExplainText;						//!< サポートメンバー選択画面の説明テキスト
		[SerializeField] private UILabel			_zeroSupportMemberAttentionText;		//!< サポートメンバー選択画面の説明テキスト
		[SerializeField] private GameObject			_nonMemberObject;						//!< サポートメンバーがいないときに表示されるオブジェクト
		[SerializeField] private GameObject			_upObject;								//!< サポートメンバー一覧のうち上側
		[SerializeField] private GameObject			_downObject;							//!< サポートメンバー一覧のうち下側
		[SerializeField] private List<UITexture>	_cardIconList;							//!< サポートメンバーのアイコン

		private bool								_isInit;								//!< 初期化完了フラグ
		/// <summary>
		/// While this is true, SetData skips rebuilding the list and LoadData only invokes the
		/// callback.
		/// </summary>
		private bool								_isFirstLoad;							//!< 1回目のロード完了判定
		/// <summary>
		/// ResetData compares this against the live temp unit id. Init sets it to 0.
		/// </summary>
		private int									_selectUnitId;
		private Vector3								_defaultUpObjectPosition;				//!< upObjectのデフォルト座標
		private Vector3								_defaultDownObjectPosition;				//!< downObjectのデフォルト座標

		private List<WorkCardData.CardData>			_supporterList;							//!< カードデータリスト
		private string								_zeroParameterStr;						//!< 0パラメーター時の文字列
		private string								_parameterStr;							//!< パラメーターの文字列
		private Texture2D							_defaultTexture;						//!< 画像がない場合用のデフォルトテクスチャ

		/// <summary>
		/// Optional callback. Each invocation is guarded by a null check.
		/// </summary>
		public OnEventCallback						_finishFirstLoad;

		#endregion メンバ変数



		#region 公開メソッド

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			// Any call after the first returns here, so the cached texts, positions and texture
			// are read only once.
			if (_isInit)
			{
				return;
			}
			_isInit = true;

			_selectUnitId = 0;

			_popupTitleText.text				= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_POPUP_TITLE);
			// The explain text is formatted with the fixed value 50.
			_popupExplainText.text				= string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_EXPLAIN), 50);
			_zeroSupportMemberAttentionText.text= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_ZERO_SUPPORT_MEMBER);
			_zeroParameterStr					= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_ZERO_PARAMETER);
			_parameterStr						= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_PARAMETER);
			_defaultUpObjectPosition			= _upObject.transform.localPosition;
			_defaultDownObjectPosition			= _downObject.transform.localPosition;
			// Loaded once here and reused by AllFinishLoadCardIconData for every slot past the
			// supporter count.
			_defaultTexture						= SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(DEFAULT_SPRITE_NAME, true, false) as Texture2D;
			// The list starts empty so that IsNonSupporter and ResetData work before SetData has
			// run.
			_supporterList						= new List<WorkCardData.CardData>();
		}

		/// <summary>
		/// ポップアップデータをリセットする。
		/// 選択したセンターユニット（id）が前回選択したセンターユニットと異なる場合はサポートメンバー一覧を再取得する
		/// </summary>
		public void ResetData()
		{
			// A mismatch clears both the list and the load flag, so the next SetData and LoadData
			// calls redo all their work.
			if (_selectUnitId != (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._selectUnitId)
			{
				//_selectUnitIdが前回のデータと異なる場合のみリストを再取得
				_isFirstLoad = false;
				_supporterList.Clear();
			}
		}
		
		/// <summary>
		/// ポップアップにデータ取得処理を実装する
		/// </summary>
		public void SetData(bool isMedley = false, List<int> serialIdList = null, int musicType = 0)
		{
			if (_isFirstLoad)
			{
				return;
			}

			ObscuredInt[]	targetParameter;
			// The medley path builds its list with the event bonus from serial ids. The other path
			// uses the selected unit id and the live detail id.
			if (isMedley)
			{
				//多重Liveの場合、serialIdList == nullならメインパネルからの呼び出し。ユニットのシリアルデータをセットする。
				if (serialIdList == null)
				{
					serialIdList = new List<int>();
					WorkUnitData.UnitData unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[SingletonMonoBehaviour<TempData>.instance.liveTemp._selectUnitId];
					for (int i=0; i<5; i++)
					{
						if (unitData.GetUnitSerial(i) != 0)
						{
							serialIdList.Add(unitData.GetUnitSerial(i));
						}
					}
				}
				_supporterList = WorkDataUtil.GetSupporterListWithEventBonus(serialIdList, musicType, EventDefine.eEventType.Medley);

				targetParameter		= WorkDataUtil.GetSupporterLiveParameter(0, true, serialIdList, musicType, null);
			}
			else
			{
				_supporterList		= WorkDataUtil.GetSupporterList((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._selectUnitId, (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId);
				targetParameter		= WorkDataUtil.GetSupporterLiveParameter((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId, false, null, 0, null);
			}

			// Sums elements 1 to 3 of the returned parameter array. Element 0 is not part of the
			// total.
			int supporterParameter	= (int)targetParameter[1] + (int)targetParameter[2] + (int)targetParameter[3];
			
			// A zero sum shows its own dedicated text instead of the formatted number.
			if ( supporterParameter == 0 )
			{
				_totalParameterText.text = _zeroParameterStr;
			}
			else
			{
				_totalParameterText.text = string.Format(_parameterStr, supporterParameter.ToString());
			}
		}

		/// <summary>
		/// ユニット情報を取得する処理
		/// </summary>
		public void LoadData()
		{
			// Already loaded: the method only fires the callback, so callers waiting on it still
			// continue.
			if ( _isFirstLoad )
			{
				if ( _finishFirstLoad != null )
				{
					_finishFirstLoad();
				}
				return;
			}

			// The flag is set before the download starts. A LoadData call made while the download
			// is still pending therefore takes the early return and fires the callback.
			_isFirstLoad = true;
			// With no supporters, the method shows the empty-state object, fills every slot with
			// the default texture and fires the callback right away.
			if ( _supporterList.Count == 0 )
			{
				//サポートメンバーが0人の場合
				_nonMemberObject.SetActive(true);
				AllFinishLoadCardIconData();
			}
			else
			{
				_nonMemberObject.SetActive(false);

				//一般的な読込処理
				for (int i = 0; i < _supporterList.Count; i++)
				{
					//CardIcon取得指示
					SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadDataWithTextureCreate(LiveSelectDownloadManager.eTextureType.Card_Icon_S, _supporterList[i].GetCardId());
				}
				// The completion handler reads each supporter's small card icon back by card id
				// and puts it in the slot with the same index as that supporter in _supporterList.
				SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.LoadData(() =>
				{
					for (int i = 0; i < _supporterList.Count; i++)
					{
						//CardIcon取得完了
						Texture2D	cardIcon = SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.GetTextureById(LiveSelectDownloadManager.eTextureType.Card_Icon_S, _supporterList[i].GetCardId());
						FinishLoadCardIconData(cardIcon, i);
					}

					AllFinishLoadCardIconData();
				}, false);
			}
		}

		/// <summary>
		/// サポートメンバーが0人かどうか
		/// </summary>
		public bool IsNonSupporter()
		{
			bool	isNonSupporter = false;

			// This reads the cached list, so it reflects the last SetData call, or an empty list
			// after Init or after a ResetData that cleared it.
			if ( _supporterList.Count == 0 )
			{
				isNonSupporter = true;
			}

			return isNonSupporter;
		}

		/// <summary>
		/// 座標をデフォルトに戻す
		/// </summary>
		public void SetDefaultPosition()
		{
			_upObject.transform.localPosition	= _defaultUpObjectPosition;
			_downObject.transform.localPosition	= _defaultDownObjectPosition;
		}

		/// <summary>
		/// 上下共に一定数Y座標をいじる
		/// </summary>
		public void SetNonMemberPositionY(int y)
		{
			// Moves the upper group up by y and the lower group down by y from their defaults. For
			// example, y = 30 adds 60 to the gap between them, and a negative y pulls them
			// together.
			Vector3	upVec						= _defaultUpObjectPosition;
			upVec.y								+= y;
			_upObject.transform.localPosition	= upVec;

			Vector3	downVec						= _defaultDownObjectPosition;
			downVec.y							-= y;
			_downObject.transform.localPosition	= downVec;
		}

		#endregion 公開メソッド



		#region 非公開メソッド

		/// <summary>
		/// 必要なデータが取れたときにテクスチャを更新
		/// （データが足りない場合はスペースを除く）
		/// </summary>
		private void FinishLoadCardIconData(Texture2D texture, int index)
		{
			// The index matches the supporter's position in _supporterList.
			_cardIconList[index].mainTexture = texture;
		}

		/// <summary>
		/// 全てのロードが終わった後に初期テクスチャを入れる処理
		/// </summary>
		private void AllFinishLoadCardIconData()
		{
			// Slots below the supporter count keep their loaded icons. Slots from that count up to
			// index 9 get the default texture, so with 3 supporters, slots 3 to 9 show it.
			for (int i=_supporterList.Count; i<10; i++)
			{
				_cardIconList[i].mainTexture = _defaultTexture;
			}

			if ( _finishFirstLoad != null )
			{
				_finishFirstLoad();
			}
		}

		#endregion 非公開メソッド
	}
}

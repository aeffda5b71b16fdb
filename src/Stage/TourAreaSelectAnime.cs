/*
 * Drives the tour area-select map: one area animation plus one clickable icon animation per
 * live-detail area index, each icon carrying a UIWidget, a StageButton2D and a BoxCollider. Init
 * must run first, because it builds the players and collider arrays that every other method
 * indexes. SetInitAnimation or SetDetailData then attach each icon to a bone of the area animation
 * and choose its clear, open or locked look, enabling the collider only for clear or open entries.
 * An area change runs as a chain: PlayAreaChangeAnimation turns the scene mask on and plays the
 * old area's out animation. FinishAreaOutAnimation rebuilds the icons for the new area, and one
 * frame later the new area's in animation plays. FinishAreaInAnimation finally lifts the mask.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MELVEFEN.Main;

namespace Stage
{
	/// <summary>
	/// TourAreaSelect.Animeの補佐
	/// </summary>
	public class TourAreaSelectAnime : MonoBehaviour
	{
		/// <summary>
		/// Prefab paths loaded in Init: the first holds the area map, and the second is
		/// instantiated once per icon slot.
		/// </summary>
		private const string AREA_ANIME_PATH = "Anime/Event/tour/pf_fl_eve_area_00";
		private const string AREA_ICON_ANIME_PATH = "Anime/Event/tour/pf_fl_eve_areaIcon_00";
		private const int ANIME_DEFAULT_SORT_ORDER = 10;			//なにもないデフォルト値
		private const int ANIME_ICON_DEFAULT_SORT_ORDER = 200;		//デフォルト値
		private const int DETAIL_COLLIDER_ORDER = 200;

		//アニメのオブジェクト名
		private const string MOT_ROOT_NAME = "MOT_root";
		/// <summary>
		/// Formatted with the zero-based area index and two digits, so index 3 gives "area_03"; the
		/// change sequence appends "_in" or "_out" to it.
		/// </summary>
		private const string ANIME_AREA_NAME = "area_{0:D2}";		//イン・アウトの時に使う
														//詳細ボタンのオブジェクト名
		private const string OBJ_AREA_ICON = "OBJ_area_icon_{0:D2}";
														//暗くなっているときと明るくなっているときのアニメ名
		private const string MOT_DETAIL_NAME = "MOT_bg_icon_{0:D2}_set";
		/// <summary>
		/// Played on an icon whose detail status is Open.
		/// </summary>
		private const string ANIME_DETAIL_NAME = "in";
		/// <summary>
		/// Filled with the zero-based icon slot, so slot 0 plays "bg_icon_00_clear"; the none
		/// variant below is built the same way.
		/// </summary>
		private const string ANIME_DETAIL_CLEAR_NAME = "bg_icon_{0:D2}_clear";
		private const string ANIME_DETAIL_NON_CLEAR_NAME = "bg_icon_{0:D2}_none";
														//じょうたい変化がないのでこのままでいい
		private const string MOT_AREA_ICON_NAME = "MOT_bg_icon_all_set";
														//エリアアニメイン・アウトアニメ
		private const string ANIME_ADD_IN_NAME = "_in";
		private const string ANIME_ADD_OUT_NAME = "_out";
		private const string ANIME_ADD_END_NAME = "_ed";

		/// <summary>
		/// ボタンのColliderの大きさ
		/// </summary>
		private readonly Vector3 BUTTON_COLLIDER_SIZE = new Vector3(90.0f, 90.0f, 1.0f);

		/// <summary>
		/// エリアIconのアニメーション名を実態と紐づける
		/// </summary>
		private readonly Dictionary<int, string> _iconAnimeName = new Dictionary<int, string>()
		{
			{ 0 , "icon_none" },
			{ 1 , "icon_1st" },
			{ 2 , "icon_2nd" },
			{ 3 , "icon_3rd" },
			{ 4 , "icon_4th" },
			{ 5 , "icon_5th" },
			{ 6 , "icon_6th" },
			{ 7 , "icon_7th" },
			{ 8 , "icon_8th" },
			{ 9 , "icon_9th" },
			{ 10, "icon_10th" },
		};


		/// <summary>
		/// Areaのアニメを再生するMelvefenPlayer
		/// </summary>
		private MelvefenPlayer _areaAnimePlayer;
		/// <summary>
		/// 各AreaIconのMelvefenPlayerリスト
		/// </summary>
		private MelvefenPlayer[] _areaIconAnimePlayer;
		/// <summary>
		/// 現在表示してあるエリアの番号
		/// </summary>
		private int _nowAreaIndex;

		/// <summary>
		/// 現在表示しているエリアのID
		/// </summary>
		private int _nowAreaId;

		/// <summary>
		/// エリア消えるアニメ終了時 callback
		/// </summary>
		private Action _areaOutAnimeFinishCallback;

		/// <summary>
		/// ボタンクリック時 callback
		/// </summary>
		private Action<int> _buttonClickCallback;


		/// <summary>
		/// 開催予定の中で最大値
		/// いちおう定義上、IDは連続している。
		/// </summary>
		private int _maxLiveDetailIndex = 0;

		/// <summary>
		/// 各詳細ボタンに装着するCollider
		/// </summary>
		private BoxCollider[] _detailButtonColliderArray;

		/// <summary>
		/// アニメーションの設定を行います
		/// </summary>
		public void Init()
		{
			//エリア用のアニメ
			GameObject areaAnimeGameObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(AREA_ANIME_PATH)) as GameObject;
			// Scaled to match the other Melvefen animations in the scene.
			areaAnimeGameObj.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();

			// The prefab's own MelvefenPlayer is reused when present; only a freshly added one
			// gets isOneShot set to false.
			_areaAnimePlayer = areaAnimeGameObj.GetComponent<MelvefenPlayer>();
			if(_areaAnimePlayer == null)
			{
				_areaAnimePlayer = areaAnimeGameObj.AddComponent<MelvefenPlayer>();
				_areaAnimePlayer.isOneShot = false;
			}

			// The player is initialised on the root motion before its sort offset is set and
			// before anything plays on it.
			_areaAnimePlayer.Init(MOT_ROOT_NAME);
			_areaAnimePlayer.sortOffset = ANIME_DEFAULT_SORT_ORDER;

			//開催中の詳細情報のうち最大のインデックスを記録
			WorkTourLiveDetailData tourLiveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.tourLiveDetailData;
			// Finds the largest area index among all live details, because icon slot i stands for
			// area index i + 1; with no details the arrays below stay empty and every loop over
			// them does nothing.
			foreach(var tourDetail in tourLiveDetailData.dictionary)
			{ 
				if(tourDetail.Value.GetAreaIndex() > _maxLiveDetailIndex)
				{
					_maxLiveDetailIndex = tourDetail.Value.GetAreaIndex();
				}
			}

			// Both arrays share one length, so a slot's player and collider always sit at the same
			// index.
			_areaIconAnimePlayer = new MelvefenPlayer[_maxLiveDetailIndex];
			_detailButtonColliderArray = new BoxCollider[_maxLiveDetailIndex];

			for(int i = 0; i < _maxLiveDetailIndex; i++)
			{
				//詳細情報表示エリアのアニメ用

				//OBJはエリアアイコン
				GameObject iconAnimeObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(AREA_ICON_ANIME_PATH)) as GameObject;
				iconAnimeObj.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();

				// Same reuse-or-add rule as the area player above.
				_areaIconAnimePlayer[i] = iconAnimeObj.GetComponent<MelvefenPlayer>();
				if(_areaIconAnimePlayer[i] == null)
				{
					_areaIconAnimePlayer[i] = iconAnimeObj.AddComponent<MelvefenPlayer>();
					_areaIconAnimePlayer[i].isOneShot = false;
				}

				_areaIconAnimePlayer[i].Init(MOT_ROOT_NAME);
				_areaIconAnimePlayer[i].sortOffset = ANIME_ICON_DEFAULT_SORT_ORDER;

				// Each slot starts on its ordinal thumbnail, so slot 0 plays "icon_1st" and slot 2
				// plays "icon_3rd".
				_areaIconAnimePlayer[i].SetMotion(MOT_AREA_ICON_NAME);
				_areaIconAnimePlayer[i].Play(_iconAnimeName[i + 1]);

				_areaIconAnimePlayer[i].SetResetMode(FlMotion.ResetModeTypes.None);

				//ボタンを付加
				//スプライト描画系が付いていないとアニメ面でのボタン座標を取れないのでUIWidgetが必須
				UIWidget buttonWidget = iconAnimeObj.AddComponent<UIWidget>();
				// The widget gives the animated icon a measurable 90 by 90 area at a depth above
				// the area animation, so the button can be hit.
				buttonWidget.depth = DETAIL_COLLIDER_ORDER;
				buttonWidget.width = (int)(BUTTON_COLLIDER_SIZE.x);
				buttonWidget.height = (int)(BUTTON_COLLIDER_SIZE.y);

				StageButton2D areaButton = iconAnimeObj.AddComponent<StageButton2D>();
				// The delegate is bound by method name, so renaming PushDetailButton breaks it;
				// the parameter is the 1-based slot, so slot 0 reports 1.
				EventDelegate buttonPushCallback = new EventDelegate(this, "PushDetailButton");
				buttonPushCallback.parameters[0].value = (i + 1);
				areaButton.onClick.Add(buttonPushCallback);
				areaButton._seId = SoundDefine.eSeId.Common_Enter;

				//結果をボタンのタッチエリアとして流用
				BoxCollider boxCollider = iconAnimeObj.AddComponent<BoxCollider>();
				// The collider uses the same 90 by 90 size as the widget; SetDetailData and
				// PlayAreaChangeAnimation later switch it on and off to lock or unlock the button.
				boxCollider.size = BUTTON_COLLIDER_SIZE;

				//無効になるかもしれないのでReferenceに記録
				_detailButtonColliderArray[i] = boxCollider;
			}


			//自分のゲームオブジェクトの子ツリーに追加
			GameObjectUtility.SetTransformParent(_areaAnimePlayer.gameObject, this.gameObject.transform);
		}

		/// <summary>
		/// ソートオーダーを指定します
		/// </summary>
		public void SetSortOrder(int sortOrder)
		{
			// Only the area animation's offset changes here; the icon players keep the offset they
			// got in Init.
			_areaAnimePlayer.sortOffset = sortOrder;
		}

		/// <summary>
		/// 指定したエリアに向けてアニメーションを設定ます
		/// </summary>
		public void SetInitAnimation(int areaId)
		{
			// The id is stored before SetDetailData runs so that a later area change can compare
			// against it and rebuild from it.
			_nowAreaId = areaId;
			SetDetailData(_nowAreaId);
			MasterTourArea.TourArea tourAreaData = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourArea.Get(areaId);
			//areaindex
			_nowAreaIndex = (int)tourAreaData.baseId - 1;
			// A master baseId of 1 gives index 0 and plays "area_00".
			string areaAnimeName = string.Format(ANIME_AREA_NAME, _nowAreaIndex);
			_areaAnimePlayer.Play(areaAnimeName);
		}

		/// <summary>
		/// エリア内に詳細ボタンの情報を渡します
		/// </summary>
		public void SetDetailData(int areaId)
		{
			WorkTourAreaData tourAreaData = SingletonMonoBehaviour<WorkDataManager>.instance.tourAreaData;

			// For an area with no work data the method returns at once, and the icons keep
			// whatever state and parent they had before.
			if(!tourAreaData.dictionary.ContainsKey(areaId))
			{
				return;
			}

			WorkTourAreaData.TourAreaData baseData = tourAreaData.dictionary[areaId];

			for(int i = 0; i < _areaIconAnimePlayer.Length; i++)
			{
				//さげておく
				//（なかったときのdictionaryキーと同じになる)
				int animeArrayIndex = i + 1;
				// Detail dictionaries are keyed from 1, matching the 1-based slot number that
				// PushDetailButton reports.
				if(baseData.tourLiveDetailDictionary.ContainsKey(animeArrayIndex))
				{
					WorkTourLiveDetailData.TourLiveDetailData detailData =  baseData.tourLiveDetailDictionary[animeArrayIndex];

					//親オブジェクトをボタン表示するオブジェクトのボーンに付け替える
					//area_00のobjだからその位置を割り出さなければならない
					string objIconAnimeName = string.Format(OBJ_AREA_ICON, detailData.GetAreaPlaceIndex());
					// The place index picks which "OBJ_area_icon_NN" bone of the area animation
					// carries this icon, so the icon follows that bone; it can differ from the
					// slot number.
					FlObject flObject = _areaAnimePlayer.GetFlObject(objIconAnimeName);
					//親オブジェクト変更
					_areaIconAnimePlayer[i].transform.parent = flObject.Transform;

					//NGUIGameObjectUtilityはUIWidget系からだと.transform.parentを呼ばないと取れなかったのでだめ
					_areaIconAnimePlayer[i].transform.localPosition = Vector3.zero;
					// After reparenting, the local offset and scale are reset so the icon sits
					// exactly on the bone at the bone's scale.
					_areaIconAnimePlayer[i].transform.localScale = Vector3.one;

					//UIWidget系(NGUIでスプライトを描画するために使うやつ）がやたらAwakeが遅いので強制的に呼ぶ
					_areaIconAnimePlayer[i].gameObject.SetActive(false);
					// Toggling the object off and on forces the UIWidget to wake now, instead of
					// later, so it can be laid out at once.
					_areaIconAnimePlayer[i].gameObject.SetActive(true);

					//ボタンテキストの変更
					_areaIconAnimePlayer[i].SetMotion(MOT_AREA_ICON_NAME);
					//サムネ変更
					_areaIconAnimePlayer[i].Play(_iconAnimeName[animeArrayIndex]);

					//ボタンアニメの変更
					string detailButtonAnimeFormat = string.Format(MOT_DETAIL_NAME, i);
					// The button motion is named by the zero-based slot, so slot 2 uses
					// "MOT_bg_icon_02_set".
					_areaIconAnimePlayer[i].SetMotion(detailButtonAnimeFormat);
					_areaIconAnimePlayer[i].SetResetMode(FlMotion.ResetModeTypes.None);

					//ボタンと当たり判定オンオフ
					if(detailData.status == WorkTourLiveDetailData.eStatus.Clear)
					{
						// A Clear entry shows its clear animation, and its button stays clickable.
						string clearButtonAnimeFormat = string.Format(ANIME_DETAIL_CLEAR_NAME, i);
						_areaIconAnimePlayer[i].Play(clearButtonAnimeFormat);
						_detailButtonColliderArray[i].enabled = true;
					}
					else if(detailData.status == WorkTourLiveDetailData.eStatus.Open)
					{
						// An Open entry plays the shared "in" animation and is clickable.
						_areaIconAnimePlayer[i].Play(ANIME_DETAIL_NAME);
						_detailButtonColliderArray[i].enabled = true;
					}
					else
					{
						// Any status other than Clear or Open shows the locked variant with the
						// collider off.
						string nonClearButtonAnimeFormat = string.Format(ANIME_DETAIL_NON_CLEAR_NAME, i);
						_areaIconAnimePlayer[i].Play(nonClearButtonAnimeFormat);
						_detailButtonColliderArray[i].enabled = false;
					}
				}
				else
				{
					//なかったらdefault
					_areaIconAnimePlayer[i].SetMotion(MOT_AREA_ICON_NAME);
					// A slot with no detail in this area falls back to "icon_none" and cannot be
					// clicked.
					_areaIconAnimePlayer[i].Play(_iconAnimeName[0]);
					_detailButtonColliderArray[i].enabled = false;
				}
			}

			//エリア用のアニメの.MOTはroot
			//icon用のアニメの.MOTはroot_v2
			_areaAnimePlayer.SetMotion(MOT_ROOT_NAME);
		}

		/// <summary>
		/// 詳細ボタンがタッチされたときのcallback
		/// </summary>
		public void SetButtonClickCallback(Action<int> callback)
		{
			// Replaces any earlier callback; the callback receives the 1-based slot number.
			_buttonClickCallback = callback;
		}

		/// <summary>
		/// エリア消えるアニメが終わった時のcallback
		/// </summary>
		public void SetAnimeFinishCallback(Action callback)
		{
			// Called once the out animation has ended and the icons have been rebuilt, before the
			// in animation starts.
			_areaOutAnimeFinishCallback = callback;
		}

		/// <summary>
		/// ボタン押下時に詳細情報を送ります
		/// </summary>
		public void PushDetailButton(int index)
		{
			//callbackつけて親にメッセージを送る
			if(_buttonClickCallback != null)
			{
				// Without a registered callback a click is silently ignored.
				_buttonClickCallback(index);
			}
		}
		/// <summary>
		/// エリア変更のアニメーションを再生し終わるまでマスクをかける
		/// </summary>
		public void PlayAreaChangeAnimation(int afterAreaId)
		{
			// Only the id changes here; the index keeps pointing at the old area so the out
			// animation below uses the old area's name.
			_nowAreaId = afterAreaId;
			// The mask stays on through the whole out-then-in sequence and is only cleared in
			// FinishAreaInAnimation.
			SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(true);
			_areaAnimePlayer.SetMotion(MOT_ROOT_NAME);
			//消えるアニメから開始
			string areaAnimeName = string.Format(ANIME_AREA_NAME, _nowAreaIndex);
			// With an old index of 0 this plays "area_00_out"; its end triggers
			// FinishAreaOutAnimation.
			_areaAnimePlayer.Play(areaAnimeName + ANIME_ADD_OUT_NAME, FinishAreaOutAnimation);

			for(int i = 0; i < _areaIconAnimePlayer.Length; i++)
			{
				//デフォルトにしておいて
				_areaIconAnimePlayer[i].SetMotion(MOT_AREA_ICON_NAME);
				// All icons go neutral and unclickable while the map is changing.
				_areaIconAnimePlayer[i].Play(_iconAnimeName[0]);
				_detailButtonColliderArray[i].enabled = false;
			}
			//index変更(_IN,_OUTの名前は arera_01を使っているので途中から切り替えちゃだめ）
			MasterTourArea.TourArea tourAreaData = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourArea.Get(afterAreaId);
			// The index is updated only after the out animation has started, so the later in
			// animation uses the new area's name.
			_nowAreaIndex = (int)tourAreaData.baseId - 1;
		}

		/// <summary>
		/// エリア表示のアニメーションを再生し終わるまでマスクをかける
		/// </summary>
		private void PlayAreaInAnimation()
		{
			_areaAnimePlayer.SetMotion(MOT_ROOT_NAME);
			string areaAnimeName = string.Format(ANIME_AREA_NAME, _nowAreaIndex);
			// With a new index of 1 this plays "area_01_in"; its end calls FinishAreaInAnimation.
			_areaAnimePlayer.Play(areaAnimeName + ANIME_ADD_IN_NAME, FinishAreaInAnimation);
		}

		/// <summary>
		/// Last step of the area-change chain; it is public so the player can call it back.
		/// </summary>
		public void FinishAreaInAnimation()
		{
			//入場アニメが終わったら解除
			SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(false);
		}

		//消えるし
		public void FinishAreaOutAnimation()
		{
			// Rebuilds and reparents the icons for the new area id stored by
			// PlayAreaChangeAnimation.
			SetDetailData(_nowAreaId);
			// The coroutine is started by its string name, so it must match WaitOneFrame; the
			// callback below runs in this same frame, before the in animation begins.
			StartCoroutine("WaitOneFrame");

			if(_areaOutAnimeFinishCallback != null)
			{
				_areaOutAnimeFinishCallback();
			}
		}

		IEnumerator WaitOneFrame()
		{
			// Skipping one frame lets the old sprite layering settle before the in animation
			// plays.
			yield return null;
			//親のスプライトの階層が残って(レイヤーは最後に設定した物が反映される)いるため
			//1フレ遅らせて実行させる
			PlayAreaInAnimation();
		}
	}
}

/*
 * Fills a life-recovery popup for a medley live from the current live temp data: the title, an
 * explanation with the jewel cost, an HP gauge, and the before and after HP and jewel figures.
 * Init sets the fixed texts and then calls SetHpGauge, which can also be called alone to refresh
 * the gauge. Below a quarter of max life the gauge switches sprite and shows a danger animation
 * that is created once and then reused. SetHpGauge returns whether the user's jewels cover the
 * recovery cost.
 */
using UnityEngine;

namespace Stage
{
	// Medley Life Heal PopupDialog
	public class MedleyLifeHealPopup : MonoBehaviour
	{
		private const int INDEX_STR_POPUP_TITLE 		= 1;	// MasterString.Event_Medley Based
		private const int INDEX_STR_POPUP_EXPLAIN		= 2;	// MasterString.Event_Medley Based
		// 回復前HP
		private const int INDEX_STR_LIFE_TEXT			= 5;	// MasterString.Event_Medley Based
		private const int INDEX_STR_AFTER_LIFE_TEXT		= 29;	// MasterString.Event_Medley Based
		// 回復前Jewel
		private const int INDEX_STR_BEFORE_JEWEL		= 3;	// MasterString.Event_Medley Based
		private const int INDEX_STR_AFTER_JEWEL			= 4;	// MasterString.Event_Medley Based

		/// <summary>
		/// Asset loaded from the "anime_fl_liv_life_00.unity3d" bundle the first time life drops
		/// below a quarter.
		/// </summary>
		private const string ANIME_GAUGE_NAME		= "Anime/Live/Common/pf_fl_liv_life_00";	// Hpゲージアニメ名
		private const string ANIME_NAME_DANGER		= "danger";								// 危険状態アニメ名
		private const int ANIME_GAUGE_SORT_ORDER	= 11100;								// Hpゲージアニメ表示順
		private const float ANIME_GAUGE_POS_OFFSET_X = 1.3f;								// Hpゲージアニメ X位置補正 [px]


		[SerializeField] UILabel _popupTitleText;
		[SerializeField] UILabel _explainText;
		[SerializeField] UISprite _hpGauge;
		[SerializeField] UISprite _hpGaugeFrame;
		[SerializeField] UILabel _hpText;
		[SerializeField] UILabel _beforeHpText;
		[SerializeField] UILabel _afterHpText;
		[SerializeField] UILabel _beforeJewelText;
		[SerializeField] UILabel _afterJewelText;

		private MelvefenPlayer _lifeGaugeAnime;

		//--------------------------------------------------------------
		public void Init()
		{
			// Set PopupTitle Text
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			_popupTitleText.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_POPUP_TITLE );
			_explainText.text = string.Format (masterString.GetText (MasterString.eCategory.EventMedley, INDEX_STR_POPUP_EXPLAIN ), 
				SingletonMonoBehaviour<TempData>.instance.liveTemp._recoveryNeedJewel );

			SetHpGauge ();
		}

		//--------------------------------------------------------------
		//--------------------------------------------------------------
		//
		public bool SetHpGauge(){
			TempData.LiveTempData temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			int hp = (int)temp._life;
			int hpMax = (int)temp._lifeMax;
			// Ratio of current to max life; for example, 20 of 100 gives 0.2, which is below the
			// 0.25 threshold.
			float hpRate = ((float)hp / (float)hpMax);
			
			// ゲージ画像を変更

			string spriteName = "gauge_hp_01";
			// 残り25％未満の場合
			if (hpRate < 0.250f)
			{
				spriteName = "gauge_hp_02";
				// Created lazily and kept in the field, so later calls only toggle whether it is
				// active.
				if ( _lifeGaugeAnime == null )	// まだ生成されていない場合
				{
					UnityEngine.Object	goOriginal	= SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(
						"anime_fl_liv_life_00.unity3d", ANIME_GAUGE_NAME, true);
					GameObject	goAnimeGauge	= Instantiate( goOriginal )	as GameObject;

					_lifeGaugeAnime = goAnimeGauge.GetComponent<MelvefenPlayer>();
					if (_lifeGaugeAnime == null) {
						// MelvefenPlayer Componentが取れない場合は付加する
						_lifeGaugeAnime = goAnimeGauge.AddComponent<MelvefenPlayer>();
						// Only set when the component had to be added; an existing MelvefenPlayer
						// keeps its own loop setting.
						_lifeGaugeAnime.isOneShot = false;
					}

					// Parented to the gauge frame so it moves with the gauge, then shifted right
					// by ANIME_GAUGE_POS_OFFSET_X in local units.
					GameObjectUtility.SetTransformParent( _lifeGaugeAnime.gameObject, this._hpGaugeFrame.transform );	// 画像下地Spriteの子にする

					Vector3 pos = goAnimeGauge.transform.localPosition;
					pos.x += ANIME_GAUGE_POS_OFFSET_X;
					goAnimeGauge.transform.localPosition = pos;

					// The sort offset draws the animation above the gauge sprite.
					_lifeGaugeAnime.sortOffset = ANIME_GAUGE_SORT_ORDER;	// ゲージの表示順はゲージの上に。
				}

				// アニメ表示
				_lifeGaugeAnime.gameObject.SetActive( true );
			}
			else
			{
				// ゲージに連続表示するアニメ表示OFF
				if (_lifeGaugeAnime != null) {
					// Above the threshold the animation is hidden, not destroyed, so it can be
					// shown again without reloading.
					_lifeGaugeAnime.gameObject.SetActive (false);
				}
			}
			
			// ゲージ画像を変更
			NGUISurpport.ChangeSprite( _hpGauge, spriteName, true );
			
			// ゲージの減り具合を変更
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
			
			// HpGauge
			_hpGauge.fillAmount = ((float)hp/ (float)hpMax);
			
			_hpText.text = string.Format( masterString.GetText( MasterString.eCategory.EventMedley, INDEX_STR_LIFE_TEXT ), hp, hpMax );
			_beforeHpText.text = hp.ToString();
			// The after-recovery text receives max life and the amount restored; for example, life
			// 30 of 100 passes 100 and 70.
			_afterHpText.text = string.Format(masterString.GetText (MasterString.eCategory.EventMedley, INDEX_STR_AFTER_LIFE_TEXT ), hpMax, (hpMax - hp) );

			// ジュエル numeric 
			_beforeJewelText.text  = string.Format( masterString.GetText (MasterString.eCategory.EventMedley, INDEX_STR_BEFORE_JEWEL ), 
			                                       	userData.GetJewelCount () );
			// Jewels left after paying the recovery cost; for example, 50 jewels and a cost of 60
			// give -10.
			int nextJewel = (int)userData.GetJewelCount() - (int)SingletonMonoBehaviour<TempData> .instance .liveTemp._recoveryNeedJewel;

			bool isOver = true;
			// A shortfall is shown as 0 and reported by returning false; with enough jewels the
			// method returns true.
			if (nextJewel < 0) {
				// 負数になるのでリミット値判定
				isOver = false;
				nextJewel = 0;
			}
			_afterJewelText.text = string.Format( masterString.GetText (MasterString.eCategory.EventMedley, INDEX_STR_AFTER_JEWEL), nextJewel );

			return isOver;
        }

	}
}

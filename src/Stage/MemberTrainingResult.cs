/*
 * Shows the result screen after a member training: the card's stats from before the training, then
 * an animated experience gauge that climbs level by level up to the card's current level and
 * experience. SetCardIcon must run before SetCardData, because SetCardData relies on the download
 * manager, the icon script and the level-up sprite that SetCardIcon stores. SetCardData fills
 * every label with the before values and works out the start and target gauge rates.
 * SetGaugeUpAnim then lets Update drive the gauge frame by frame, recomputing stats at each level
 * up. Tapping the result plate runs CallbackPlateClick, which stops the animation and jumps
 * straight to the final values.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// Member training result.
	/// メンバー育成の結果画面.
	/// </summary>
	public class MemberTrainingResult : ViewBase {
		/// <summary>
		/// Sound names passed with the "se_training" group to PlaySeFromName: the max sound plays
		/// when the gauge reaches the card's base max level, the level-up sound plays on every
		/// other level up.
		/// </summary>
		private const string	LEVEL_MAX_SE	= "se_training_lvmax";
		private const string LEVEL_UP_SE		= "se_training_lvup";

		/// <summary>
		///Membertraining.
		///デリゲート.
		/// </summary>
		public	delegate void CallbackOnClickFunc(int cardIndex, int serialId);
		/// <summary>
		///  handler of ondlick.
		/// </summary>
		public CallbackOnClickFunc	CallbackOnClick;
		//変数など==========================================
		private const	string	VALUE_STRING	= "{0}";								//!< 文字の部品用.
		[SerializeField]
		private UISprite _attributeIcon;						//!< 属性アイコン.
		[SerializeField]
		private UISprite _rarityIcon;							//!< レアリティアイコン.
		[SerializeField]
		private UILabel _cardName;								//!< カード名.
		[SerializeField]
		private UISprite _protectIcon;							//!< カードが保護されているかアイコン.
		[SerializeField]
		private UILabel _getExpLabel;							//!< 獲得経験値.
		[SerializeField]
		private UILabel _levelLabel;							//!< レベル表示.
		[SerializeField]
		private UILabel _restToLevelLabel;						//!< 次のレベルまでの残数表示用ラベル.
		[SerializeField]
		private UILabel _hpLabel;								//!< ヘルス表示.
		[SerializeField]
		private UILabel _vocalLabel;							//!< ボーカル表示.
		[SerializeField]
		private UILabel _danceLabel;							//!< ダンス表示.
		[SerializeField]
		private UILabel _visualLabel;							//!< ビジュアル表示.
		[SerializeField]
		private UILabel _skillLabel;							//!< スキル名表示.
		[SerializeField]
		private UILabel	_skillLevelLabel;						//!< スキルレベル表示.
		[SerializeField]
		private UILabel _effectLabel;							//!< スキルの効果表示.
		/// <summary>
		/// The potential text.
		/// </summary>
		[SerializeField]
		private UILabel[]	_potentialText		= new UILabel[4];
		[SerializeField]
		private GameObject _cardIcon;							//!< カードアイコン.
		[SerializeField]
		private GameObject _cardObject;						//!< カードアイコンを移す場所.
		[SerializeField]
		private UITable _lvTable;
		[SerializeField]
		private UITable _hpTable;
		[SerializeField]
		private UITable _vocalTable;
		[SerializeField]
		private UITable _danceTable;
		[SerializeField]
		private UITable _visualTable;
		[SerializeField]
		private UITable _skillLevelTable;
		[SerializeField]
		private UISprite _gauge;								//!< ゲージ.
		[SerializeField]
		private GameObject _levelUpText;						//!< レベルアップのテキスト.
		[SerializeField]
		private ViewInOutAnime	_viewRightIn;					//!< 右イン演出.

		[SerializeField]
		private GameObject _resultPlate;						//!< 結果画面用ポップ.
		[SerializeField]
		private GameObject _successSprite;						//!< 成功画像.

		private GameObject _baseCardIcon;						//!< カードアイコン.
		private CardIcon _cardIconScript;						//!< カードアイコンのスクリプト.
		private bool _gaugeFlag;								//!< ゲージを動かしていいかどうか.
		private bool _textFlag;								//!< テキストを登場させていいかどうか.
		private	int		_nowLevel;									//!< 現在のレベル.
		private	int		_toLevel;									//!< 上がるレベル.
		/// <summary>
		/// A fraction from 0 to 1 of the final level's experience span, worked out in SetCardData.
		/// The gauge stops here once _nowLevel has reached _toLevel.
		/// </summary>
		private	float	_toLevelRate;								//!< レベルの残り達成率(％表示じゃない値).
		/// <summary>
		/// Current gauge fill from 0 to 1. Update raises it, and an exact value of 1.0 is read
		/// there as "level up on the next frame".
		/// </summary>
		private	float	_nowRate;									//!< 現在の達成率.
		/// <summary>
		/// Extra stat points from potential, indexed as vocal, dance, visual, life (0 to 3). Update
		/// adds index 3 to HP.
		/// </summary>
		private	int[]	_potential		= new int[4];			//!< 潜在力の値.
		private	WorkCardData.CardData	_cardData;					//!< カードの情報.
		private	int		_maxLevel			= 0;					//!< カードの最大Lv.
		private	MemberTraining.TrainingBeforeData	_beforeData;	//!< 育成前のカードのデータ.
		private UISprite _levelUpTextSprite;
		private MemberCardDownloadManager _manager;
		/// <summary>
		/// The plate's own flag lets its click fire once, so the skip happens at most once per
		/// SetCardData.
		/// </summary>
		private	MemberTrainingPlate	_trainingPlate;					//!<タップでゲージ表示を終了させるため.
		/// <summary>
		/// Handle returned by PlaySeFromId for the looping gauge sound, kept so StopGaugeUpSe can
		/// stop that one sound.
		/// </summary>
		private int _seIndex;
		
		private	void Update () {
			//ゲージアニメーション.
			if(_gaugeFlag)
			{
				//ゲージが満タンになったら.
				if(_nowRate == 1.0f)
				{
					// A full gauge means one level gained: reset the fill, start the level-up text
					// and recompute the four stats for the new level with CalcStatus between each
					// stat's min and max over _maxLevel.
					_nowRate = 0.0f;
					_textFlag = true;
					_nowLevel++;
					int hp = (int)_cardData.CalcStatus(_cardData.GetHpMin(), _cardData.GetHpMax(), _nowLevel, _maxLevel);
					int vocal = (int)_cardData.CalcStatus(_cardData.GetVocalMin(), _cardData.GetVocalMax(), _nowLevel, _maxLevel);
					int dance = (int)_cardData.CalcStatus(_cardData.GetDanceMin(), _cardData.GetDanceMax(), _nowLevel, _maxLevel);
					int visual = (int)_cardData.CalcStatus(_cardData.GetVisualMin(), _cardData.GetVisualMax(), _nowLevel, _maxLevel);
					// Levels gained so far during the animation. A value above zero switches the
					// label to the format that also shows the gain.
					int beforeLevel		= _nowLevel - _beforeData.level;
					// The love bonus is added only while love is at or above its maximum, so the
					// preview follows the same rule for every intermediate level.
					if((int)_cardData.love >= (int)_cardData.GetLoveMax())
					{
						hp		+= _cardData.GetBonusHp();
						vocal	+= _cardData.GetBonusVocal();
						dance	+= _cardData.GetBonusDance();
						visual	+= _cardData.GetBonusVisual();
					}
					
					hp		+= _potential[3];
					vocal	+= _potential[0];
					dance	+= _potential[1];
					visual	+= _potential[2];
					
					// Gain over the pre-training stat. Each label below uses the format with the
					// gain only when the gain is positive, and the plain format otherwise.
					int beforeHp		= hp		- _beforeData.hp;
					int beforeVocal		= vocal		- _beforeData.vocal;
					int beforeDance		= dance		- _beforeData.dance;
					int beforeVisual	= visual	- _beforeData.visual;
					
					if(beforeLevel > 0)
					{
						_levelLabel.text = string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0141), _nowLevel, _maxLevel, beforeLevel);
					}
					else
					{
						_levelLabel.text = string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0142), _nowLevel, _maxLevel);
					}

					string lvLabelStr		= MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0143);
					string noLvlabelStr		= MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0144);

					if(beforeHp > 0)
					{
						_hpLabel.text		= string.Format(lvLabelStr, hp, beforeHp);
					}
					else
					{
						_hpLabel.text		= string.Format(noLvlabelStr, hp);
					}
					
					if(beforeVocal > 0)
					{
						_vocalLabel.text	= string.Format(lvLabelStr, vocal, beforeVocal);
					}
					else
					{
						_vocalLabel.text	= string.Format(noLvlabelStr, vocal);
					}
					
					if(beforeDance > 0)
					{
						_danceLabel.text	= string.Format(lvLabelStr, dance, beforeDance);
					}
					else
					{
						_danceLabel.text	= string.Format(noLvlabelStr, dance);
					}
					
					if(beforeVisual > 0)
					{
						_visualLabel.text	= string.Format(lvLabelStr, visual, beforeVisual);
					}
					else
					{
						_visualLabel.text	= string.Format(noLvlabelStr, visual);
					}

					// Puts the level-up text back at its start position and makes it fully
					// transparent, so the fade-in below restarts at each level up.
					_levelUpText.transform.localPosition = Vector3.zero;
					Color c = _levelUpTextSprite.color;
					c.a = 0.0f;
					_levelUpTextSprite.color = c;

					if(_maxLevel == _nowLevel)
					{
						// At the max level the gauge stays full and the loop ends here, even if
						// the target fill has not been reached.
						_nowRate	= 1.0f;									//!< ゲージをMAXにする.
						_gaugeFlag	= false;								//!< 一周したらゲージを動かすのをやめる.
						StopGaugeUpSe();
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_training"	, LEVEL_MAX_SE);
					}
					else
					{
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_training"	, LEVEL_UP_SE);
					}

					RepositionTables();
				}
				else
				{
					// Fill rises by 0.03 each frame. For example, starting from 0.5 it reaches
					// 1.01 after 17 frames, is clamped to 1.0, and the level up happens on the
					// next frame.
					_nowRate	+= 0.03f;						//!< ゲージを0.03ずつ増やす.
					// Stops only on the final level, once the fill has reached _toLevelRate. On
					// that level the fill is clamped to the target and the remaining-exp label is
					// shown.
					if(_nowLevel >= _toLevel && _nowRate >= _toLevelRate)
					{
						_nowRate			= _toLevelRate;
						_restToLevelLabel.gameObject.SetActive(true);
						_gaugeFlag			= false;						//!< 一周したらゲージを動かすのをやめる.
						StopGaugeUpSe();
					}
					else if(_nowRate >= 1.0f)
					{
						// Clamping to exactly 1.0 is needed because the level-up branch above
						// tests for equality.
						_nowRate			= 1.0f;						//!< ゲージをMAXにする.
					}
				}
				
				_gauge.fillAmount		= _nowRate;						//!< ゲージを増減する.
			
			}

			// Fades the level-up text in by 0.03 alpha and moves it up 0.8 units each frame.
			// Starting from y = 0 it passes 24 after 31 frames, by which point alpha is about
			// 0.93.
			if(_textFlag)
			{
				Color c = _levelUpTextSprite.color;
				c.a += 0.03f;
				_levelUpTextSprite.color	= c;
				Vector3 pos					= _levelUpText.transform.localPosition;
				pos.y						+= 0.8f;
				_levelUpText.transform.localPosition = pos;
				//ここでテキストのアニメをやめる.
				if(pos.y > 24.0f)
				{
					_textFlag = false;
				}
			}
		}
		
		/// <summary>
		/// カードアイコンを生成する.
		/// </summary>
		/// <param name="manager">Card download manager.</param>
		public	void	SetCardIcon(MemberCardDownloadManager manager)
		{
			_manager		= manager;
			// The icon is a prefab copy parented under _cardObject. SetCardData later sets its
			// texture, serial and click callback, so this must run first.
			_baseCardIcon	= MonoBehaviour			.Instantiate	(_cardIcon);
			_baseCardIcon	.transform.parent							= _cardObject	.transform;
			_baseCardIcon	.transform.localPosition  					= Vector3.zero;
			_cardIconScript	= _baseCardIcon							.GetComponent<CardIcon>();
			_cardIconScript	.SetActiveAll(false);
			// The level-up sprite is cached here. Update and SetCardData read its color every
			// frame, so they need this call to have happened.
			_cardIconScript	.SetCardFrame(3);
			_levelUpText	.transform.localPosition					= Vector3.zero;
			_levelUpTextSprite							= _levelUpText.GetComponent<UISprite>();
		}
		
		/// <summary>
		/// カードの情報をセットする.
		/// </summary>
		/// <param name="beforeData">Card data before training.</param>
		/// <param name="serialId">Serial identifier.</param>
		public void SetCardData(MemberTraining.TrainingBeforeData beforeData, int serialId)
		{
			// Hooks the result plate so that a tap skips the gauge animation, and enables the
			// plate for one click.
			_trainingPlate						= _resultPlate.GetComponent<MemberTrainingPlate>();
			_trainingPlate						.CallbackClick	= new	MemberTrainingPlate.CallbackClickFunc(CallbackPlateClick);
			_trainingPlate						.SetPlateOn();
			TempData.TrainingTempData trainingTemp				= SingletonMonoBehaviour<TempData>.instance.trainingTemp;
			if(trainingTemp.successFlag == true){
				_successSprite.SetActive(true);
			}
			else{
				_successSprite.SetActive(false);
			}
			_beforeData							= beforeData;
			_cardData							= SingletonMonoBehaviour<WorkDataManager>	.instance.cardData.GetCardDataWithSerial(serialId);
			//カードアイコンの取得.
			_manager		.RequestGetTexture((int)_cardData.GetCardId(), (Texture2D texture, int id) => {
				if (_cardData.GetCardId() == (uint)id) {
					_cardIconScript.SetTexture(texture);
				}
			}
			, 2);

			_cardIconScript						.serialId		= serialId;
			//タッチ処理.
			_cardIconScript						.CallbackOnClick	= new	CardIcon.DelegataFunc(CallbackFromCard);
			// The gauge starts from the pre-training level and runs up to the card's current
			// level.
			_nowLevel							= _beforeData.level;																//判定用.
			_toLevel							= (int)_cardData.level;																//判定用.
				  
			// CalcNextLevelExp gives the experience at which a level begins for this rarity. For
			// example, with start 100, end 200 and a before exp of 150, the fill starts at
			// (150-100)/(200-100) = 0.5.
			int nowLevelUpStartExp	= MemberSingleton<MemberTrainingManager>	.instance.CalcNextLevelExp((int)_cardData.GetRarity(), _beforeData.level);	//備えた時の対象レベルの開始経験値.
			int nowLevelUpEndExp	= MemberSingleton<MemberTrainingManager>	.instance.CalcNextLevelExp((int)_cardData.GetRarity(), _beforeData.level + 1);	//備えた時の対象レベルの終了経験値.
			int nowLevelUpNeedExp	= nowLevelUpEndExp	- nowLevelUpStartExp;												//必要経験値.
			int diffExp				= _beforeData.exp	- nowLevelUpStartExp;												//差分経験値.
			_nowRate							= (float)diffExp / (float)nowLevelUpNeedExp;									//ゲージの値.
			_gauge.fillAmount					= _nowRate;
				  
			// Same calculation for the card's new level: the target fill is the share of that
			// level's span already earned, and restToLevel is the experience still needed to reach
			// the next level.
			int newLevelStartExp	= MemberSingleton<MemberTrainingManager>	.instance.CalcNextLevelExp((int)_cardData.GetRarity(), (int)_cardData.level);	//上がったカードの対象レベルの開始経験値.
			int newLevelEndExp	= MemberSingleton<MemberTrainingManager>	.instance.CalcNextLevelExp((int)_cardData.GetRarity(), (int)_cardData.level + 1);//上がったカードの対象レベルの終了経験値.
			int restToLevel			= newLevelEndExp	- (int)_cardData.exp;												//レベルまでの残りの経験値.
			int needLevel			= newLevelEndExp	- newLevelStartExp;												//上がったカードの対象レベルの必要経験値.
			int minusExp			= (int)_cardData.exp- newLevelStartExp;												//上がったカードの対象レベルの蓄積経験値.
			_toLevelRate						= (float)minusExp / (float)needLevel;
			
			_maxLevel							= (int)_cardData.GetBaseMaxLevel();
			// A card that was already at its base max level shows a full gauge, and SetGaugeUpAnim
			// will not animate it.
			if(_maxLevel == _beforeData.level)
			{
				restToLevel						= 0;
				_gauge.fillAmount				= 1.0f;
			}
			
			//テキスト類に情報をセット.
			_levelLabel							.text 			= string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0142), _beforeData.level, _cardData.GetBaseMaxLevel());
			// Labels first show the pre-training values. The gain formats appear only once the
			// gauge passes a level or the plate is tapped.
			string noLvLabelStr					= MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0144);
			_hpLabel							.text			= string.Format(noLvLabelStr, _beforeData.hp);
			_vocalLabel							.text			= string.Format(noLvLabelStr, _beforeData.vocal);
			_danceLabel							.text			= string.Format(noLvLabelStr, _beforeData.dance);
			_visualLabel						.text			= string.Format(noLvLabelStr, _beforeData.visual);
			for (int i = 0; i < 4; i++) {
				_potentialText[i].gameObject.SetActive(false);
			}
			// Potential is read only when character data has been loaded. Otherwise the potential
			// labels stay hidden and _potential keeps its previous values.
			if (SingletonMonoBehaviour<WorkDataManager>.instance.charaData.dictionary.Count > 0)
			{
				int charaId						= (int)_cardData.GetCharaId();
				WorkCharaData.CharaData charaData	= SingletonMonoBehaviour<WorkDataManager>.instance.charaData.dictionary[charaId];
				int	rarity						= (int)_cardData.GetRarity();
				// Limit levels are stored in the same vocal, dance, visual, life order that Update
				// relies on when adding _potential. A label is shown only for a level above zero.
				int[]	limitLevel					= new int[4];
				limitLevel[0]						= (int)charaData.potentialVocalLevel;
				limitLevel[1]						= (int)charaData.potentialDanceLevel;
				limitLevel[2]						= (int)charaData.potentialVisualLevel;
				limitLevel[3]						= (int)charaData.potentialLifeLevel;
				for(int i = 0; i < 4; i++)
				{
					if (limitLevel[i] > 0) {
						_potentialText[i].gameObject.SetActive(true);
						_potentialText[i].text = limitLevel[i].ToString();
					}

					// The loop index is cast straight to ePotentialType, so the enum values must
					// follow this same order.
					_potential	[i]					= (int)SingletonMonoBehaviour<WorkDataManager>.instance.charaData.GetAdditionalPotentialStatus((GameDefine.ePotentialType)i, limitLevel[i], rarity);
				}
			}

			_cardName							.text			= (string)_cardData.GetName();
			
			_getExpLabel						.text			= string.Format(VALUE_STRING, trainingTemp.getExp);
			if(restToLevel > 0)
			{
				_restToLevelLabel					.gameObject		.SetActive(true);
				_restToLevelLabel					.text 			= string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0145), restToLevel);
			}
			else
			{
				_restToLevelLabel					.gameObject		.SetActive(false);
			}
			if(_cardData.liveSkillData != null)
			{
				_skillLabel							.text			= (string)_cardData.liveSkillData	.GetSkillName();
				_effectLabel						.text			= (string)_cardData.liveSkillData	.GetExplain();
				int skillLevel						= (int)_cardData.liveSkillData.level - _beforeData.skillLevel;
				if(skillLevel > 0)
				{
					// Skill level is shown against a fixed maximum of 10, with the gain added when
					// the skill level rose during training.
					_skillLevelLabel.text = string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0141), _cardData.liveSkillData.level, 10, skillLevel);
				}
				else
				{
					_skillLevelLabel.text = string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0142), _cardData.liveSkillData.level, 10);
				}
			}
			else
			{
				// When the card has no live skill, all three skill labels use the same static
				// text.
				_skillLabel							.text			= MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0064);
				_effectLabel						.text			= MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0064);
				_skillLevelLabel.text = string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0146), MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0064));
			}
			
			SetProtectedIcon(_cardData.isProtect);
			// Sprite names are the attribute or rarity padded to two digits. For example, rarity 3
			// gives "icon_rarity_03".
			_attributeIcon.spriteName = "icon_type_" + _cardData.GetAttribute().ToString().PadLeft(2, '0');
			_rarityIcon.spriteName = "icon_rarity_" + _cardData.GetRarity().ToString().PadLeft(2, '0');

			//初期化.
			_restToLevelLabel								.gameObject.SetActive(false);
			Color c = _levelUpTextSprite.color;
			c.a = 0.0f;
			_levelUpTextSprite.color = c;

			// UITable layouts are refreshed after the label text changes, so rows with longer gain
			// strings do not overlap.
			RepositionTables();
		}
		
		/// <summary>
		/// 保護されているアイコンをセット.
		/// </summary>
		/// <param name="isProtected">If set to <c>true</c> is protected.</param>
		public void SetProtectedIcon(bool isProtected)
		{
			_protectIcon							.gameObject.SetActive(isProtected);
		}
		
		/// <summary>
		/// 画面右に入る演出を取得.
		/// </summary>
		/// <returns>The view right anime.</returns>
		public ViewInOutAnime GetViewRightAnime(){
			return _viewRightIn;
		}
		
		/// <summary>
		/// ゲージアニメをスタートさせる.
		/// </summary>
		public void SetGaugeUpAnim(){
			
			//レベルがMAXになる時はゲージは上がらない.
			if(_maxLevel > _beforeData.level)
			{
				// Starts the gauge loop in Update and its looping sound. Cards already at max
				// level skip both.
				_gaugeFlag	= true;
				_seIndex = SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Gaugeup);
			}
		}
		
		/// <summary>
		/// CardList側からのイベント処理.
		/// </summary>
		public void CallbackFromCard(int cardIndex, int serialId){
			//kppFrameあてにイベント投げる.
			if(CallbackOnClick != null)
			{
				// Passes card icon taps on to the owner with the card's index and serial id.
				CallbackOnClick(cardIndex, serialId);
			}
		}
		
		/// <summary>
		/// TrainingResult画面にタッチしたとき.
		/// </summary>
		public void CallbackPlateClick()
		{
			// Stopping the gauge here ends Update's loop. The labels below use the card's final
			// data rather than the stats Update computed step by step.
			_gaugeFlag				= false;													//ゲージアニメを強制終了.
			int beforeLevel			= (int)_cardData.level	- _beforeData.level;
			// GetParam indices 0 to 3 are compared against the before HP, vocal, dance and visual
			// values in that order.
			int beforeHp			= (int)_cardData.GetParam(0)	- _beforeData.hp;
			int beforeVocal			= (int)_cardData.GetParam(1)	- _beforeData.vocal;
			int beforeDance			= (int)_cardData.GetParam(2)	- _beforeData.dance;
			int beforeVisual		= (int)_cardData.GetParam(3)	- _beforeData.visual;
			
			if(beforeLevel > 0)
			{
				_levelLabel.text = string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0141), _cardData.level, _maxLevel, beforeLevel);
				// The level-up text plays only if the level actually rose, and stays off
				// otherwise.
				_textFlag = true;
			}
			else
			{
				_levelLabel.text = string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0142), _cardData.level, _maxLevel);
				_textFlag = false;
			}
			
			string lvLabelStr		= MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0143);
			string noLvlabelStr		= MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0144);

			if(beforeHp > 0)
			{
				_hpLabel.text		= string.Format(lvLabelStr, _cardData.GetParam(0), beforeHp);
			}
			else
			{
				_hpLabel.text		= string.Format(noLvlabelStr, _cardData.GetParam(0));
			}
			
			if(beforeVocal > 0)
			{
				_vocalLabel.text	= string.Format(lvLabelStr, _cardData.GetParam(1), beforeVocal);
			}
			else
			{
				_vocalLabel.text	= string.Format(noLvlabelStr, _cardData.GetParam(1));
			}
			
			if(beforeDance > 0)
			{
				_danceLabel.text	= string.Format(lvLabelStr, _cardData.GetParam(2), beforeDance);
			}
			else
			{
				_danceLabel.text	= string.Format(noLvlabelStr, _cardData.GetParam(2));
			}
			
			if(beforeVisual > 0)
			{
				_visualLabel.text	= string.Format(lvLabelStr, _cardData.GetParam(3), beforeVisual);
			}
			else
			{
				_visualLabel.text	= string.Format(noLvlabelStr, _cardData.GetParam(3));
			}
			
			RepositionTables();
			
			// Shows a full gauge at the base max level. Otherwise it shows the final fill and the
			// remaining-exp label.
			if(_cardData.level	== _cardData.GetBaseMaxLevel())
			{
				_gauge.fillAmount	= 1.0f;
			}
			else
			{
				_gauge.fillAmount	= _toLevelRate;
				_restToLevelLabel.gameObject.SetActive(true);
			}
			StopGaugeUpSe();
			// A mission clear is checked only after the result has been skipped to its final
			// state.
			CheckMissionReward();
		}

		/// <summary>
		/// Refreshes every stat table after label text changes. Both Update and the skip path call
		/// it.
		/// </summary>
		private void RepositionTables() {
			_lvTable.Reposition();
			_hpTable.Reposition();
			_vocalTable.Reposition();
			_danceTable.Reposition();
			_visualTable.Reposition();
			_skillLevelTable.Reposition();
		}
		
		/// <summary>
		/// Force stops the gauge sound effect.
		/// </summary>
		public void StopGaugeUpSe() {
			// The sound is stopped only if its handle is still playing. This keeps the stop
			// harmless when it runs again after Update has already stopped the gauge.
			if (SingletonMonoBehaviour<AudioManager>.instance.IsPlaySe(_seIndex)) {
				SingletonMonoBehaviour<AudioManager>.instance.StopSe(_seIndex);
			}
		}
		
		/// <summary>
		/// ミッションの達成報酬をチェックする
		/// </summary>
		private void CheckMissionReward(){
			bool isMissionClear = SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear;
			if(isMissionClear){
				// Prepares the reward popup, then clears the flag so a later tap or screen does
				// not prepare it again.
				SingletonMonoBehaviour<MissionReward>.instance.SetRewardPopupData();
				SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear = false;
			}
		}
	}
}

/*
 * Fills and animates one character profile panel on the asset-download screen. Init must run
 * first: it sets the fixed title labels, resets the panel's transform, and records the starting
 * local positions of the two character textures that SetData later offsets from. SetData swaps in
 * the textures, positions them, picks sprites by attribute and fills each value label with
 * MasterDataManager static text. The Play*Animation methods slide the whole panel between the
 * screen centre and a point 2000 units to either side using one shared TweenPosition, whose finish
 * callback is set through SetAnimeCallBack.
 */
using UnityEngine;
using System;

namespace Stage
{
	public class AssetDownloadChara : MonoBehaviour
	{
		public enum ePlateStatus
		{
			In = 0,
			Out,
		};

		/// <summary>
		/// Duration of every slide, applied to the shared tween in Init.
		/// </summary>
		public const Single POS_ANIME_TIME = 0.3f;

		/// <summary>
		/// Indexed directly by the character attribute in SetData, so the attribute must be 0 to 3
		/// or the lookup throws IndexOutOfRangeException.
		/// </summary>
		private readonly String[] FRAME_PATH = {
			String.Empty,
			"plate_06_s",
			"plate_07_s",
			"plate_08_s",
		};

		/// <summary>
		/// Off-screen points for the slides: the panel moves from one of these to the origin when
		/// entering, and back to it when leaving.
		/// </summary>
		private readonly Vector3 RIGHT_MOVE_POS = new Vector3(2000.0f, 0.0f, 0.0f);
		private readonly Vector3 LEFT_MOVE_POS = new Vector3(-2000.0f, 0.0f, 0.0f);

		/// <summary>
		/// Format patterns that take the attribute as a two-digit number, so attribute 2 gives
		/// icon_type_02 and petit_stage_02_1.
		/// </summary>
		private const String	ATTRIBUTE_ICON_PATH	= "icon_type_{0:D2}";
		private const String	PETIT_STAND_PATH    = "petit_stage_{0:D2}_1";

		private const StaticText.TextId STATIC_TEXT_EXTENTION   = StaticText.TextId.AssetDownload0005;
		private const StaticText.TextId STATIC_TEXT_AGE         = StaticText.TextId.AssetDownload0006;
		private const StaticText.TextId STATIC_TEXT_WEIGHT      = StaticText.TextId.AssetDownload0007;
		private const StaticText.TextId STATIC_TEXT_BIRTH_DAY   = StaticText.TextId.AssetDownload0008;
		private const StaticText.TextId STATIC_TEXT_BLOOD_TYPE  = StaticText.TextId.AssetDownload0009;
		private const StaticText.TextId STATIC_TEXT_HANDEDNESS  = StaticText.TextId.AssetDownload0010;
		private const StaticText.TextId STATIC_TEXT_THREE_SIZE  = StaticText.TextId.AssetDownload0011;
		private const StaticText.TextId STATIC_TEXT_CONSTELLATION = StaticText.TextId.AssetDownload0012;
		private const StaticText.TextId STATIC_TEXT_HOME = StaticText.TextId.AssetDownload0013;
		private const StaticText.TextId STATIC_TEXT_TASTE = StaticText.TextId.AssetDownload0014;
		private const StaticText.TextId STATIC_TEXT_CV = StaticText.TextId.AssetDownload0015;

		/// <summary>
		/// Copies of the move points made in Init. The animation methods read these, so they stay
		/// at zero until Init has run.
		/// </summary>
		private Vector3	_rightAnimeStartPos;
		private Vector3	_leftAnimeStartPos;

		/// <summary>
		/// Layout positions captured in Init before any offset is applied. SetData adds
		/// per-character offsets to these bases, so X offsets do not pile up across repeated calls.
		/// </summary>
		private Vector3 _initCharaPos;
		private Vector3 _initPetitPos;

		private Int32	_index;
		public Int32	index { get { return _index;} set { _index = value; } }

		#region UNITY_INSPECTOR
		[SerializeField] private UITexture		_charaTexture;
		[SerializeField] private UITexture		_petitCharaTexture;
		[SerializeField] private UISprite		_attributeIcon;		
		[SerializeField] private UISprite		_petitCharaStand;		
		[SerializeField] private UISprite		_extentionFrame;
		[SerializeField] private UISprite		_ageFrame;
		[SerializeField] private UISprite		_weightFrame;
		[SerializeField] private UISprite		_birthDayFrame;
		[SerializeField] private UISprite		_bloodTypeFrame;
		[SerializeField] private UISprite		_handednessFrame;
		[SerializeField] private UISprite		_threeSizeFrame;
		[SerializeField] private UISprite		_constellationFrame;
		[SerializeField] private UISprite		_homeFrame;
		[SerializeField] private UISprite		_tasteFrame;
		[SerializeField] private UISprite		_cvFrame;
		[SerializeField] private UILabel		_extentionTitle;
		[SerializeField] private UILabel		_ageTitle;
		[SerializeField] private UILabel		_weightTitle;
		[SerializeField] private UILabel		_birthDayTitle;
		[SerializeField] private UILabel		_bloodTypeTitle;
		[SerializeField] private UILabel		_handednessTitle;
		[SerializeField] private UILabel		_threeSizeTitle;
		[SerializeField] private UILabel		_constellationTitle;
		[SerializeField] private UILabel		_homeTitle;
		[SerializeField] private UILabel		_tasteTitle;
		[SerializeField] private UILabel		_cvTitle;
		[SerializeField] private UILabel		_extentionValue;
		[SerializeField] private UILabel		_ageValue;
		[SerializeField] private UILabel		_weightValue;
		[SerializeField] private UILabel		_birthDayValue;
		[SerializeField] private UILabel		_bloodTypeValue;
		[SerializeField] private UILabel		_handednessValue;
		[SerializeField] private UILabel		_threeSizeValue;
		[SerializeField] private UILabel		_constellationValue;
		[SerializeField] private UILabel		_homeValue;
		[SerializeField] private UILabel		_tasteValue;
		[SerializeField] private UILabel		_cvValue;
		[SerializeField] private UILabel		_charaNameText;
		[SerializeField] private TweenPosition	_tweenPosition;
		#endregion // UNITY_INSPECTOR

		/// <summary>
		/// Must run once before SetData or any animation, because it captures the base positions
		/// and sets the tween duration. It also resets index to 0.
		/// </summary>
		public void Init()
		{
			_index = 0;

			_extentionTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_EXTENTION);
			_ageTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_AGE);
			_weightTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_WEIGHT);
			_birthDayTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_BIRTH_DAY);
			_bloodTypeTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_BLOOD_TYPE);
			_handednessTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_HANDEDNESS);
			_threeSizeTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_THREE_SIZE);
			_constellationTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_CONSTELLATION);
			_homeTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_HOME);
			_tasteTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_TASTE);
			_cvTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_CV);

			gameObject.transform.localScale    = Vector3.one;
			gameObject.transform.localPosition = Vector3.zero;

			_rightAnimeStartPos = RIGHT_MOVE_POS;
			_leftAnimeStartPos  = LEFT_MOVE_POS;

			_initCharaPos = _charaTexture.gameObject.transform.localPosition;
			_initPetitPos = _petitCharaTexture.gameObject.transform.localPosition;

			_tweenPosition.duration = POS_ANIME_TIME;
		}

		public void SetData(AssetDownload.IdleInfo idleInfo, Texture2D charaTexture, Texture2D petitCharaTexture)
		{
			// The position and height are read before the texture is resized, so the vertical
			// recentring below can compare the old and new heights.
			Vector3 _initPos     = _charaTexture.gameObject.transform.localPosition;
			Int32   orgTexHeight = _charaTexture.height;

			_charaTexture.mainTexture = charaTexture;
			_petitCharaTexture.mainTexture = petitCharaTexture;

			// The widget size comes from ResourcesManager.calcTextureSize applied to the source
			// texture's dimensions, not from the raw dimensions.
			_charaTexture.width = ResourcesManager.calcTextureSize(charaTexture.width);
			_charaTexture.height = ResourcesManager.calcTextureSize(charaTexture.height);

			if (Cute.QualityManager.GetAssetQualityLevel() == Cute.QualityManager.AssetQualityLevel.Level_1)
			{
				_petitCharaTexture.width = petitCharaTexture.width;
				_petitCharaTexture.height = petitCharaTexture.height;
			}
			else
			{
				_petitCharaTexture.width = petitCharaTexture.width;
				_petitCharaTexture.height = petitCharaTexture.height;
			}
			// X is rebuilt from the stored base plus charaOffsetX. Y moves by half the height
			// change, so a widget growing from 512 to 1024 high moves up 256. Because Y starts
			// from the current position and the previous height, the total shift over several
			// calls equals half the difference between the latest height and the height before the
			// first call.
			_charaTexture.gameObject.transform.localPosition = new Vector3(_initCharaPos.x + idleInfo.charaOffsetX, _initPos.y + (_charaTexture.height - orgTexHeight) / 2.0f, _initPos.z);
			// The name, like every value field below, is a static text id that is looked up rather
			// than shown directly.
			_charaNameText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(idleInfo.name);

			// The petit texture is always placed at the captured base plus both offsets, whatever
			// earlier calls did.
			Vector3 initPetitPos = _initPetitPos;
			initPetitPos.x += idleInfo.petitOffsetX;
			initPetitPos.y += idleInfo.petitOffsetY;
			_petitCharaTexture.gameObject.transform.localPosition = initPetitPos;

			// The attribute selects both the type icon and the stand sprite through the two-digit
			// format patterns.
			NGUISurpport.ChangeSprite(_attributeIcon, String.Format(ATTRIBUTE_ICON_PATH, idleInfo.attribute), false);
			NGUISurpport.ChangeSprite(_petitCharaStand, String.Format(PETIT_STAND_PATH, idleInfo.attribute), false);

			// All eleven profile frames share the one sprite chosen by attribute.
			String frame_path = FRAME_PATH[idleInfo.attribute];
			NGUISurpport.ChangeSprite(_extentionFrame, frame_path, false);
			NGUISurpport.ChangeSprite(_ageFrame, frame_path, false);
			NGUISurpport.ChangeSprite(_weightFrame, frame_path, false);
			NGUISurpport.ChangeSprite(_birthDayFrame, frame_path, false);
			NGUISurpport.ChangeSprite(_bloodTypeFrame, frame_path, false);
			NGUISurpport.ChangeSprite(_handednessFrame, frame_path, false);
			NGUISurpport.ChangeSprite(_threeSizeFrame, frame_path, false);
			NGUISurpport.ChangeSprite(_constellationFrame, frame_path, false);
			NGUISurpport.ChangeSprite(_homeFrame, frame_path, false);
			NGUISurpport.ChangeSprite(_tasteFrame, frame_path, false);
			NGUISurpport.ChangeSprite(_cvFrame, frame_path, false);

			_extentionValue.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(idleInfo.extention);
			_ageValue.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(idleInfo.age);
			_weightValue.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(idleInfo.weight);
			_birthDayValue.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(idleInfo.birthDay);
			_bloodTypeValue.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(idleInfo.bloodType);
			_handednessValue.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(idleInfo.handedness);
			_threeSizeValue.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(idleInfo.threeSize);
			_constellationValue.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(idleInfo.constellation);
			_homeValue.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(idleInfo.home);
			_tasteValue.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(idleInfo.taste);
			_cvValue.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(idleInfo.cv);

			// Turning the object off and on leaves it active whatever its earlier state, and runs
			// its components' enable handlers again after all the new content is in place.
			gameObject.SetActive(false);
			gameObject.SetActive(true);
		}

		/// <summary>
		/// Parks the panel at the right off-screen point without animating.
		/// </summary>
		public void SetInitAnimePosition()
		{
				gameObject.transform.localPosition = _rightAnimeStartPos;
		}

		public void SetInitScreenPosition()
		{
			gameObject.transform.localPosition = Vector3.zero;
		}

		/// <summary>
		/// ResetToBeginning comes first so that a tween still running or already finished restarts
		/// cleanly. The panel is then activated and placed at the right offset before sliding to
		/// the origin.
		/// </summary>
		public void PlayRightInAnimation()
		{
			_tweenPosition.ResetToBeginning();

			gameObject.SetActive(true);
			gameObject.transform.localPosition = _rightAnimeStartPos;

			_tweenPosition.from = _rightAnimeStartPos;
			_tweenPosition.to = Vector3.zero;
			_tweenPosition.PlayForward();
		}

		/// <summary>
		/// Slides from the origin out to the right point. It neither activates nor places the panel
		/// first, so it expects the panel to already be on screen.
		/// </summary>
		public void PlayRightOutAnimation()
		{
			_tweenPosition.ResetToBeginning();

			_tweenPosition.to = _rightAnimeStartPos;
			_tweenPosition.from = Vector3.zero;
			_tweenPosition.PlayForward();
		}

		/// <summary>
		/// Mirror of PlayRightInAnimation, entering from the left point.
		/// </summary>
		public void PlayLeftInAnimation()
		{
			_tweenPosition.ResetToBeginning();

			gameObject.SetActive(true);
			gameObject.transform.localPosition = _leftAnimeStartPos;

			_tweenPosition.from = _leftAnimeStartPos;
			_tweenPosition.to = Vector3.zero;
			_tweenPosition.PlayForward();
		}

		/// <summary>
		/// Mirror of PlayRightOutAnimation, leaving toward the left point.
		/// </summary>
		public void PlayLeftOutAnimation()
		{
			_tweenPosition.ResetToBeginning();

			_tweenPosition.to = _leftAnimeStartPos;
			_tweenPosition.from = Vector3.zero;
			_tweenPosition.PlayForward();
		}

		/// <summary>
		/// Attaches the delegate to the one shared tween, so it fires after whichever slide plays
		/// next.
		/// </summary>
		public void SetAnimeCallBack(EventDelegate eventDelegate)
		{
			_tweenPosition.SetOnFinished(eventDelegate);
		}
	}
}

/*
 * Builds and holds the object lookups for a ten-slot gacha result Flash scene. Create makes one
 * Sheet per slot; each Sheet finds its sheet motion and builds one Rare per gacha rarity, and each
 * Rare finds its photo planes, fifteen profile text labels and up to three tag motions. Slots
 * beyond the drawn card count get null card, resource and operator data. Rare.SetCardData later
 * reads master card and character data, writes each profile field into both copies of its label,
 * then plays a tag label chosen from rarity or attribute. Create must run before GetSheet or the
 * exception getters, which index the arrays it builds.
 */
using UnityEngine;
using System.Collections.Generic;
using MELVEFEN.Main;
using MELVEFEN.Main.Utility;

namespace Stage
{
	public class GachaAnimeFlashMain
	{
		/// <summary>
		/// Each value indexes Rare._texts and matches one label path in the Rare constructor; Max
		/// sizes that array, so new values must go before it.
		/// </summary>
		public enum eTextType
		{
			TXT_HAND00,
			TXT_BLOOD00,
			TXT_CONSTELLATION00,
			TXT_HIP00,
			TXT_WAIST00,
			TXT_BUST00,
			TXT_WEIGHT00,
			TXT_HEIGHT00,
			TXT_AGE00,
			TXT_BIRTHPLACE00,
			TXT_DAY00,
			TXT_MONTH00,
			TXT_FURIGANA00,
			TXT_NAME00,
			TXT_PR,
			Max,
		}

		/// <summary>
		/// Index into _motionExceptions, which Create sizes by Max and fills only for SR.
		/// </summary>
		public enum eMotionException
		{
			SR,
			Max,
		}

		/// <summary>
		/// Index into _planeExceptions, which Create sizes by Max and fills only for SR.
		/// </summary>
		public enum ePlaneException
		{
			SR,
			Max,
		}

		/// <summary>
		/// Pairs the same-named text label found under two motions so one SetText call writes both
		/// copies; either copy is null when its motion is null or the label is not found.
		/// </summary>
		public class Text
		{
			private FlText _text1;
			private FlText _text2;

			public FlText text1
			{
				get
				{
					return _text1;
				}
			}

			public FlText text2
			{
				get
				{
					return _text2;
				}
			}

			private const int MASTER_STRING_EIEN_17 = 9;
			private const int MASTER_STRING_DIET = 8;
			/// <summary>
			/// Index at which SetText inserts the line break: only text equal to the
			/// MASTER_STRING_DIET master string breaks after 4 characters, every other long enough
			/// text breaks after 3.
			/// </summary>
			private const int EIEN_NEW_LINE_COUNT = 3;
			private const int DIET_NEW_LINE_COUNT = 4;
			/// <summary>
			/// Minimum length for a break, so a 4-character value stays on one line even with
			/// newLine set.
			/// </summary>
			private const int NEW_LINE_TEXT_COUNT = 5;

			public Text(eTextType textType, FlMotion motion1, FlMotion motion2, string path)
			{
				if (motion1 != null)
				{
					_text1 = FlUtility.FindUI<FlText>(motion1.Root, motion1.GameObject, path, false);
				}

				if (motion2 != null)
				{
					_text2 = FlUtility.FindUI<FlText>(motion2.Root, motion2.GameObject, path, false);
				}
			}

			/// <summary>
			/// テキスト情報をセットする
			/// </summary>
			/// <param name="text">表示テキスト</param>
			/// <param name="textCenter">テキスト位置中央揃え</param>
			/// <param name="newLine">テキスト改行</param>
			public void SetText(string text, bool textCenter = false, bool newLine = false)
			{
				// With newLine set, a 6-character value becomes its first 3 characters, a newline,
				// then the other 3; the master string lookups run only after the length check
				// passes.
				if (newLine && NEW_LINE_TEXT_COUNT <= text.Length)
				{
					MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
					if (text == masterString.GetText(MasterString.eCategory.ProfileSpecial, MASTER_STRING_EIEN_17))
					{//「永遠の１７才」
						text = text.Insert(EIEN_NEW_LINE_COUNT, "\n");
					}
					else if (text == masterString.GetText(MasterString.eCategory.ProfileSpecial, MASTER_STRING_DIET))
					{//「DIET」
						text = text.Insert(DIET_NEW_LINE_COUNT, "\n");
					}
					else
					{
						text = text.Insert(EIEN_NEW_LINE_COUNT, "\n");
					}
				}

				// Both copies get the same final text, including any break inserted above.
				SetTextOne(text1, text, textCenter, newLine);
				SetTextOne(text2, text, textCenter, newLine);
			}

			private void SetTextOne(FlText flText, string text, bool textCenter, bool newLine)
			{
				if (flText == null)
				{
					return;
				}

				flText.SetText(text.ToString());
				if (textCenter)
				{
					flText.SetTextAnchor(TextAnchor.MiddleCenter);
				}

				// The length here counts the inserted newline: a 9-character result gets size 17
				// (26 - 9), 8 characters gets 18, and 16 or more clamps to 10. Shorter texts keep
				// their font size but still get the 0.5 line spacing.
				if (newLine)
				{
					flText.MainTextMesh.lineSpacing = 0.5f;
					if (8 <= text.Length)
					{
						flText.MainTextMesh.fontSize = Mathf.Clamp(26 - text.Length, 10, 18);
					}
				}
			}
		}

		/// <summary>
		/// Layout for one gacha rarity inside a sheet motion: its set motion, the two photo planes,
		/// the profile texts and the tag motions.
		/// </summary>
		public class Rare
		{
			//motion
			[SerializeField]
			private FlMotion _motion;

			public FlMotion motion
			{
				get
				{
					return _motion;
				}
			}

			//text
			[SerializeField]
			private Text[] _texts;

			/// <summary>
			/// Indexes by the enum value, so textType must be below eTextType.Max.
			/// </summary>
			public Text GetText(eTextType textType)
			{
				return _texts[(int)textType];
			}

			//photo
			[SerializeField]
			private FlPlane _planePhoto;

			public FlPlane photo
			{
				get
				{
					return _planePhoto;
				}
			}

			[SerializeField]
			private FlPlane _planePhotoOut;

			public FlPlane photoOut
			{
				get
				{
					return _planePhotoOut;
				}
			}

			void CreateText(FlMotion motion1, FlMotion FlMotio2, eTextType textType, string path)
			{
				_texts[(int)textType] = new Text(textType, motion1, FlMotio2, path);
			}

			public Rare(GachaSelectDefine.eGachaRareType rareType, FlMotion motion)
			{
				//_motion
				if (rareType > GachaSelectDefine.eGachaRareType.SSR)
				{
					rareType = GachaSelectDefine.eGachaRareType.SSR;
				}
				// The {0:00} format pads the number to two digits: a rarity value of 3 gives
				// OBJ_sheet_set_03/MOT_mc_sheet_set_03.
				_motion = FlUtility.FindUI<FlMotion>(motion.Root, motion.GameObject, string.Format("OBJ_sheet_set_{0:00}/MOT_mc_sheet_set_{0:00}", (int)rareType), false);
				// Without a set motion nothing else is looked up, and the planes, texts and tag
				// motions all stay null.
				if (_motion == null)
				{
					return;
				}

				//_plane
				_planePhoto = FlUtility.FindUI<FlPlane>(_motion.Root, _motion.GameObject, "PLN_dum_photo_00", false);
				// PadLeft(2, '0') gives the same two-digit form as the {0:00} format above, so
				// both paths name the rarity alike.
				_planePhotoOut = FlUtility.FindUI<FlPlane>(_motion.Root, _motion.GameObject, "OBJ_sheet_scroll/offset/MOT_mc_sheet_scroll_" + ((int)rareType).ToString().PadLeft(2, '0') + "/PLN_dum_photo_00", false);
				FlMotion motionScroll = FlUtility.FindUI<FlMotion>(_motion.Root, _motion.GameObject, "OBJ_sheet_scroll/offset/MOT_mc_sheet_scroll_" + ((int)rareType).ToString().PadLeft(2, '0'), true);
				FlMotion motionSheetResize = FlUtility.FindUI<FlMotion>(_motion.Root, _motion.GameObject, "OBJ_sheet/MOT_mc_sheet_resize", true);
				// Texts and tags are built only when the scroll or the resize motion exists;
				// otherwise _texts and _motionFussens stay null, which SetText and SetFusen check
				// for.
				if (motionScroll == null && motionSheetResize == null)
				{
					return;

				}

				//Text
				_texts = new Text[(int)eTextType.Max];
				// Each Text reads its label from both the scroll and the resize motion; these path
				// strings must match the Flash object names.
				CreateText(motionScroll, motionSheetResize, eTextType.TXT_HAND00, "TXT_txt_hand00");
				CreateText(motionScroll, motionSheetResize, eTextType.TXT_BLOOD00, "TXT_txt_blood00");
				CreateText(motionScroll, motionSheetResize, eTextType.TXT_CONSTELLATION00, "TXT_txt_constellation00");
				CreateText(motionScroll, motionSheetResize, eTextType.TXT_HIP00, "TXT_txt_hip00");
				CreateText(motionScroll, motionSheetResize, eTextType.TXT_WAIST00, "TXT_txt_waist00");
				CreateText(motionScroll, motionSheetResize, eTextType.TXT_BUST00, "TXT_txt_bust00");
				CreateText(motionScroll, motionSheetResize, eTextType.TXT_WEIGHT00, "TXT_txt_weight00");
				CreateText(motionScroll, motionSheetResize, eTextType.TXT_HEIGHT00, "TXT_txt_height00");
				CreateText(motionScroll, motionSheetResize, eTextType.TXT_AGE00, "TXT_txt_age00");
				CreateText(motionScroll, motionSheetResize, eTextType.TXT_BIRTHPLACE00, "TXT_txt_birthplace00");
				CreateText(motionScroll, motionSheetResize, eTextType.TXT_DAY00, "TXT_txt_day00");
				CreateText(motionScroll, motionSheetResize, eTextType.TXT_MONTH00, "TXT_txt_month00");
				CreateText(motionScroll, motionSheetResize, eTextType.TXT_FURIGANA00, "TXT_txt_furigana00");
				CreateText(motionScroll, motionSheetResize, eTextType.TXT_NAME00, "TXT_txt_name00");
				CreateText(motionScroll, motionSheetResize, eTextType.TXT_PR, "TXT_txt_pr00");

				//fusen
				_motionFussens = new FlMotion[3];
				string fusenOffsetPath = "OBJ_fusen/offset/MOT_mc_fusen_set_00";
				FlMotion motionSheetWait = FlUtility.FindUI<FlMotion>(_motion.Root, _motion.GameObject, "OBJ_sheet_wait/MOT_mc_sheet_wait", true);
				// Each of the scroll, resize and wait motions is optional; a missing one leaves its
				// tag motion null.
				if (motionScroll != null)
				{
					_motionFussens[0] = FlUtility.FindUI<FlMotion>(motionScroll.Root, motionScroll.GameObject, fusenOffsetPath, true);
				}
				if (motionSheetResize != null)
				{
					_motionFussens[1] = FlUtility.FindUI<FlMotion>(motionSheetResize.Root, motionSheetResize.GameObject, fusenOffsetPath, true);
				}
				if (motionSheetWait != null)
				{
					_motionFussens[2] = FlUtility.FindUI<FlMotion>(motionSheetWait.Root, motionSheetWait.GameObject, fusenOffsetPath, true);
				}
			}

			[SerializeField]
			private FlMotion[] _motionFussens;

			/// <summary>
			/// A limitLineBreak of 0 turns the break off; otherwise one newline goes in at that
			/// index when the text is longer. A 20-character PR text with limit 15 becomes 15
			/// characters, a newline and 5. Only one break is ever added, before any newLine
			/// handling in Text.SetText.
			/// </summary>
			private void SetText(eTextType textType, string text, bool textCenter = false, bool newLine = false, int limitLineBreak = 0)
			{
				if (limitLineBreak != 0 && limitLineBreak < text.Length)
				{//一行に入る改行の限界の文字数があるか
					text = text.Insert(limitLineBreak, "\n");
				}

				// Covers a Rare whose constructor returned before building the texts.
				if (_texts == null)
				{
					return;
				}

				_texts[(int)textType].SetText(text, textCenter, newLine);
			}

			private void SetFusen(string label)
			{
				if (_motionFussens == null)
				{
					return;
				}

				// Each present tag motion gets reset mode None and then plays the label; null
				// slots are skipped.
				for (int i = 0; i < _motionFussens.Length; i++)
				{
					if (_motionFussens[i] == null)
					{
						continue;
					}
					_motionFussens[i].SetResetModeType(FlMotion.ResetModeTypes.None);
					_motionFussens[i].SetMotionPlay(label);
				}
			}

			/// <summary>
			/// Values of 5000 and up are read as ProfileSpecial master string ids offset by 5000,
			/// so 5003 reads entry 3; smaller values are shown as plain numbers.
			/// </summary>
			private string ChangeOtherText(int value)
			{
				string text = null;
				if (5000 <= value)
				{
					text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.ProfileSpecial, value - 5000);
				}
				else
				{
					text = value.ToString();
				}

				return text;
			}

			public void SetCardData(int cardNo)
			{
				// Nothing is written while the master data manager has no instance or the
				// character table is not loaded.
				if (true == SingletonMonoBehaviour<MasterDataManager>.IsInstanceEmpty())
				{
					return;
				}

				//Text
				MasterCharaData masterCharaData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCharaData;
				if (masterCharaData == null)
				{
					return;
				}

				if (masterCharaData.dictionary == null)
				{
					return;
				}

				MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(cardNo);
				// The card number leads to card data, whose charaId keys the character dictionary;
				// neither result is checked, so cardNo must exist in both tables.
				MasterCharaData.CharaData charaData = masterCharaData.dictionary[(int)cardData.charaId];
				SetText(eTextType.TXT_HAND00, charaData.hand_text, true);
				SetText(eTextType.TXT_BLOOD00, charaData.blood_type_text, true);
				SetText(eTextType.TXT_CONSTELLATION00, charaData.constellation_text, true);
				// The three sizes, weight, height and age pass newLine, so they get the break and
				// font size rules in Text; the other fields only choose centering.
				SetText(eTextType.TXT_HIP00, charaData.body_size_3_text, true, true);
				SetText(eTextType.TXT_WAIST00, charaData.body_size_2_text, true, true);
				SetText(eTextType.TXT_BUST00, charaData.body_size_1_text, true, true);
				SetText(eTextType.TXT_WEIGHT00, charaData.weight_text_direct, true, true);
				SetText(eTextType.TXT_HEIGHT00, charaData.height_text_direct, true, true);
				SetText(eTextType.TXT_AGE00, charaData.age_text_direct, true, true);
				SetText(eTextType.TXT_FURIGANA00, charaData.nameKana);
				SetText(eTextType.TXT_DAY00, charaData.birthDay.ToString());
				SetText(eTextType.TXT_MONTH00, charaData.birthMonth.ToString());
				SetText(eTextType.TXT_BIRTHPLACE00, charaData.home_town_text);
				SetText(eTextType.TXT_NAME00, charaData.name);
				SetText(eTextType.TXT_PR, charaData.favorite, false, false, PR_LINEBREAK_LIMIT );//最大５つの場合があり、改行はせずテキストの表示の限界を超えた場合に改行のみ

				//Texture
				switch ((GameDefine.eCardRarity)(int)cardData.rarity)
				{
					// SR and SR+ cards play the SR tag; other rarities pick cu, co or pa from the
					// attribute, and any other attribute plays no tag.
					case GameDefine.eCardRarity.SRare:
					case GameDefine.eCardRarity.SRare_Plus:
						SetFusen("SR");
						break;
					default:
						switch ((GameDefine.eAttributeType)(int)cardData.attribute)
						{
							case GameDefine.eAttributeType.Cute:
								SetFusen("cu");
								break;
							case GameDefine.eAttributeType.Cool:
								SetFusen("co");
								break;
							case GameDefine.eAttributeType.Passion:
								SetFusen("pa");
								break;
						}
						break;
				}
			}
		}

		//static
		public const int _mainSheetCount = 10;
		const int PR_LINEBREAK_LIMIT = 15;//PR文で自動で改行する限界文字数

		[SerializeField]
		FlashOperateStage _operate;

		[SerializeField]
		Sheet[] _sheets;

		/// <summary>
		/// Scene objects outside the per-sheet layout, indexed by the exception enums and filled
		/// once in Create.
		/// </summary>
		FlMotion[] _motionExceptions;
		FlPlane[] _planeExceptions;

		/// <summary>
		/// One result slot: its sheet motion, a Rare for every gacha rarity, and the card,
		/// character resource and rarity operator handed in by Create.
		/// </summary>
		public class Sheet
		{
			[SerializeField]
			private FlMotion _motionSheet;
			public FlMotion GetMotionSheet()
			{
				return _motionSheet;
			}

			//Rare
			[SerializeField]
			private Rare[] _rares;

			public Rare GetRare(GachaSelectDefine.eGachaRareType rareType)
			{
				return _rares[(int)rareType];
			}

			public int GetRareMax()
			{
				return _rares.Length;
			}

			public FlMotion GetMotionRare(GachaSelectDefine.eGachaRareType rareType)
			{
				return _rares[(int)rareType].motion;
			}

			public Rare GettMotionRareData(GachaSelectDefine.eGachaRareType rareType)
			{
				return _rares[(int)rareType];
			}

			private int _mySheetIdx;
			public int mySheetIdx
			{
				get
				{
					return _mySheetIdx;
				}
			}

			private GachaGetCardData _myGachaGetData;
			public GachaGetCardData myGachaGetData
			{
				get
				{
					return _myGachaGetData;
				}
			}

			private GachaAnimeCharaResourceBase _myChareRes;
			public GachaAnimeCharaResourceBase myChareRes
			{
				get
				{
					return _myChareRes;
				}
			}

			/// <summary>
			/// Reads the rarity from the card data, so it needs a slot that received a drawn card.
			/// </summary>
			public GachaSelectDefine.eGachaRareType myRareType
			{
				get
				{
					return _myGachaGetData.rareType;
				}
			}

			private GachaAnimeFlashOperateRareBase _myOperateRare;
			public GachaAnimeFlashOperateRareBase myOperateRare
			{
				get
				{
					return _myOperateRare;
				}
			}

			/// <summary>
			/// Motion of the Rare that matches this sheet's own card rarity.
			/// </summary>
			public FlMotion myMotionRare
			{
				get
				{
					return GetMotionRare(myRareType);
				}
			}

			public Sheet(FlashOperateStage flashOperate, int sheetIdx, GachaGetCardData gachaGetData, GachaAnimeCharaResourceBase chareRes, GachaAnimeFlashOperateRareBase operateRare)
			{
				_mySheetIdx = sheetIdx;
				_myGachaGetData = gachaGetData;
				_myChareRes = chareRes;
				_myOperateRare = operateRare;

				// Flash object names count from 1, so sheetIdx 0 looks under OBJ_sheet1.
				_motionSheet = flashOperate.FildUIMotion(string.Format("MOT_root/MOT_all/OBJ_sheet{0}/MOT_mc_sheet", sheetIdx + 1));
				// When the sheet motion is missing, _rares stays null and no Rare is built.
				if (_motionSheet == null)
				{
					return;
				}

				// One Rare per rarity value below Max, stored at its own value, so GetRare and
				// GetMotionRare index directly by rarity.
				_rares = new Rare[(int)GachaSelectDefine.eGachaRareType.Max];
				for (int i = 0; i < _rares.Length; i++)
				{
					GachaSelectDefine.eGachaRareType rareType = (GachaSelectDefine.eGachaRareType)i;
					_rares[i] = new Rare(rareType, _motionSheet);
				}
			}
		}

		public void Create(FlashOperateStage operate, TempData.GachaTempData gachaTemp, Dictionary<int,GachaAnimeCharaResourceBase> dictionaryCharaRes, Dictionary<GachaAnimeFlashOperateBase.eFlashType, GachaAnimeFlashOperateBase> dictionaryFlashOperates)
		{
			_operate = operate;

			//Sheets
			_sheets = new Sheet[_mainSheetCount];
			for (int i = 0; i < _sheets.Length; i++)
			{
				//reward
				GachaGetCardData gachaGetData = null;
				GachaAnimeCharaResourceBase chareRes = null;
				GachaAnimeFlashOperateRareBase operateRare = null;
				// Slots past the drawn card count keep null data: with 3 cards, sheets 3 to 9 are
				// still built but carry no card, resource or operator. For drawn cards, cardNo
				// must be a key in dictionaryCharaRes and the flash type a key in
				// dictionaryFlashOperates; the as cast gives null when the operator is not a
				// GachaAnimeFlashOperateRareBase.
				if (i < gachaTemp.gachaGetDataCardList.Count)
				{
					//reward
					gachaGetData = gachaTemp.gachaGetDataCardList[i];

					//chare
					chareRes = dictionaryCharaRes[gachaGetData.cardNo];

					//operate
					operateRare = dictionaryFlashOperates[GachaAnimeUtil.GetRareTypeToFlashType(gachaGetData.rareType)] as GachaAnimeFlashOperateRareBase;
				}

				_sheets[i] = new Sheet(operate, i, gachaGetData, chareRes, operateRare);
			}

			//Exception
			_motionExceptions = new FlMotion[(int)eMotionException.Max];
			// The SR exception motion is looked up from the stage root, not from any sheet.
			_motionExceptions[(int)eMotionException.SR] = FlUtility.FindUI<FlMotion>(_operate.flRoot, _operate.flRoot.gameObject, "MOT_root/MOT_all/OBJ_sheet_set_02_in/MOT_mc_sheet_set_02_in", false);

			//プレーンの例外
			var _rootMotion = _motionExceptions[(int)eMotionException.SR];
			_planeExceptions = new FlPlane[(int)ePlaneException.Max];
			// The exception plane is found under the SR exception motion, so it depends on the
			// lookup above.
			_planeExceptions[(int)ePlaneException.SR] = FlUtility.FindUI<FlPlane>(_rootMotion.Root, _rootMotion.GameObject, "PLN_dum_photo_00", false);
		}

		public Sheet GetSheet(int sheetIdx)
		{
			// sheetIdx runs from 0 to GetSheetMax() - 1, which is 9 after Create.
			return _sheets[sheetIdx];
		}

		public int GetSheetMax()
		{
			return _sheets.Length;
		}

		public FlMotion GetExceptionMotion(eMotionException exception)
		{
			return _motionExceptions[(int)exception];
		}

		public FlPlane GetExceptionPlane(ePlaneException exception)
		{
			return _planeExceptions[(int)exception];
		}
	}
}

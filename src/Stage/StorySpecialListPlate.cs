/*
 * Draws one plate in the special story list, which works in one of two modes.
 * SetCategoriesStoryData sets up a category plate: it stores _categoryId and _callbackSelect,
 * sizes the frame and collider to fit the title's line count, and shows the event period and
 * release counts. SetData sets up a single story plate: it sets _categoryId to -1, clears
 * _callbackSelect and stores _callbackPlateSelect. OnPushStoryPlate checks _callbackSelect first,
 * so on a reused plate a category callback takes priority over a leftover story callback. Update
 * keeps asking the parent view for the thumbnail while the texture is still missing.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Stage {
	public class StorySpecialListPlate : StoryListPlateBase {
		/// <summary>
		/// STYLE_1 values equal the defaults and are used for one-line category titles; STYLE_2
		/// values are used when the title wraps.
		/// </summary>
		private const float LINE_SPRITE_DEFAULT_POS_Y = 18f;
		private const float LINE_SPRITE_CATEGORY_POS_Y_STYLE_1 = 18f;
		private const float LINE_SPRITE_CATEGORY_POS_Y_STYLE_2 = 10f;
		private const float DESCRIPTION_LABEL_DEFAULT_POS_Y = 11f;
		private const float DESCRIPTION_LABEL_CATEGORY_POS_Y_STYLE_1 = 11f;
		private const float DESCRIPTION_LABEL_CATEGORY_POS_Y_STYLE_2 = 2f;
		private const int DESCRIPTION_FONT_DEFAULT_SIZE = 15;
		private const int DESCRIPTION_FONT_CATEGORY_SIZE = 18;
		private const int TITLE_LABEL_DEFAULT_POS_Y = 46;
		private const int TITLE_LABEL_CATEGORY_POS_Y_STYLE_1 = 46;
		private const int TITLE_LABEL_CATEGORY_POS_Y_STYLE_2 = 64;
		private const int DEFAULT_FRAME_HEIGHT = 118;
		private const int CATEGORY_FRAME_HEIGHT = 158;
		private const float RELEASE_INFO_POS_Y_STYLE_1 = -42;
		private const float RELEASE_INFO_POS_Y_STYLE_2 = -58.4f;
		/// <summary>
		/// Captures a hyphen-separated four-two-two digit date, and the replace pattern rewrites it
		/// with slashes. The trailing time text is dropped because ".*" is part of the match.
		/// </summary>
		private const string TIME_STRING_MATCH_PATTERN = "([0-9]{4})-([0-9]{2})-([0-9]{2}).*";
		private const string TIME_STRING_REPLACE_PATTERN = "$1/$2/$3";
		/// <summary>
		/// A measured title height above 20 is treated as more than one line.
		/// </summary>
		private const int LABEL_HEIGHT_FOR_ONE_LINE = 20;

		[SerializeField] private UISprite _lineSprite;
		[SerializeField] private GameObject _releaseInfo;
		[SerializeField] private UILabel _releaseInfoLabel;
		[SerializeField] private BoxCollider _boxCollider;

		/// <summary>
		/// Holds the category id for category plates, or -1 in story mode; it is passed to
		/// _callbackSelect on press.
		/// </summary>
		private int _categoryId;

		#region プロパティ
		/// <summary>
		/// Set by the owning list; Update needs it to fetch a missing thumbnail.
		/// </summary>
		private StorySpecialSelect _parentView;

		public StorySpecialSelect parentView {
			set { _parentView = value; }
		}
		#endregion




		void Start() {
			ResourcesManager.ResizeUISpriteSliced(_frameSprite);
		}


		/// <summary>
		/// Runs every frame, but only fetches when an id is set, the texture is missing and a
		/// parent view exists.
		/// </summary>
		void Update() {
			// テクスチャそのものがない場合にパーサーから再度取得する
			if(_selectedId > 0 && _storyImage.mainTexture == null && _parentView != null) {
				_storyImage.mainTexture = _parentView.GetThumbnailTexture(_selectedId);
			}
		}

		/// <summary>
		/// ストーリー選択一覧その２で使用する〇月〇話専用のリストプレート
		/// </summary>
		/// <param name="category">カテゴリ情報</param>
		/// <param name="callback">カテゴリ押下時のコールバック</param>
		/// <param name="assetName"></param>
		/// <param name="texture"></param>
		public void SetCategoriesStoryData(int index, WorkStoryData.StoryCategoryData category, CallBackSelect callback, string assetName = null, Texture2D texture = null) {
			_categoryId = category.id;

			// タイトル情報
			_titleLabel.text = (string)category.data.title;
			// Forces the label to lay out now, so localSize.y reflects the wrapped title before
			// the height check.
			_titleLabel.ProcessText();
			// For a wrapped title the frame grows from 118 to 158, the title moves up to 64 and
			// the release info moves down to -58.4. The line and description move to 10 and 2.
			if(_titleLabel.localSize.y > LABEL_HEIGHT_FOR_ONE_LINE) {
				_frameSprite.height = CATEGORY_FRAME_HEIGHT;
				// The collider height is kept equal to the frame height so the tap area matches
				// the visible plate.
				var vec = _boxCollider.size;
				vec.y = CATEGORY_FRAME_HEIGHT;
				_boxCollider.size = vec;

				var tmpVec = _titleLabel.transform.localPosition;
				tmpVec.y = TITLE_LABEL_CATEGORY_POS_Y_STYLE_2;
				_titleLabel.transform.localPosition = tmpVec;

				_releaseInfo.SetActive(true);
				vec = _releaseInfo.transform.localPosition;
				vec.y = RELEASE_INFO_POS_Y_STYLE_2;
				_releaseInfo.transform.localPosition = vec;

				vec = _lineSprite.transform.localPosition;
				vec.y = LINE_SPRITE_CATEGORY_POS_Y_STYLE_2;
				_lineSprite.transform.localPosition = vec;

				vec = _descriptionLabel.transform.localPosition;
				vec.y = DESCRIPTION_LABEL_CATEGORY_POS_Y_STYLE_2;
				_descriptionLabel.transform.localPosition = vec;
				
				_descriptionLabel.fontSize = DESCRIPTION_FONT_CATEGORY_SIZE;
			} else {
				_frameSprite.height = DEFAULT_FRAME_HEIGHT;
				var vec = _boxCollider.size;
				vec.y = DEFAULT_FRAME_HEIGHT;
				_boxCollider.size = vec;

				var tmpVec = _titleLabel.transform.localPosition;
				tmpVec.y = TITLE_LABEL_CATEGORY_POS_Y_STYLE_1;
				_titleLabel.transform.localPosition = tmpVec;

				_releaseInfo.SetActive(true);
				vec = _releaseInfo.transform.localPosition;
				vec.y = RELEASE_INFO_POS_Y_STYLE_1;
				_releaseInfo.transform.localPosition = vec;

				vec = _lineSprite.transform.localPosition;
				vec.y = LINE_SPRITE_CATEGORY_POS_Y_STYLE_1;
				_lineSprite.transform.localPosition = vec;

				vec = _descriptionLabel.transform.localPosition;
				vec.y = DESCRIPTION_LABEL_CATEGORY_POS_Y_STYLE_1;
				_descriptionLabel.transform.localPosition = vec;

				// Both branches use the larger category font size of 18.
				_descriptionLabel.fontSize = DESCRIPTION_FONT_CATEGORY_SIZE;
			}


			// The event period comes from the master event data linked to this category; the start
			// and end strings are reformatted by the regex into the Story0058 text.
			int eventId = (int)WorkDataManager.instance.storyData.GetEventIdForCategoryId(_categoryId);
			MasterEventData.EventData eventData = MasterDataManager.instance.masterEventData.Get(eventId);
			Regex regex = new Regex(TIME_STRING_MATCH_PATTERN, RegexOptions.Compiled);
			string startString = regex.Replace((string)eventData.eventStart, TIME_STRING_REPLACE_PATTERN);
			string endString = regex.Replace((string)eventData.eventEnd, TIME_STRING_REPLACE_PATTERN);
			_descriptionLabel.text = string.Format(StoryStaticText.GetStaticString(StaticText.TextId.Story0058), startString, endString);

			// そのカテゴリにあるストーリー情報から、現在内容している中で最大のidをSelectedIDに書き込んで置く
			List<WorkStoryData.StoryDetailData> storyDataList = WorkDataManager.instance.storyData.GetReleasedEventStoryDataList(category.id, true);
			// Element 0 is read, so the category must have at least one released story at this
			// point.
			string maxStoryIdString = storyDataList[0].data.dialogId.ToString();
			Regex maxRegex = new Regex("[0-9]{2}$");
			// Replaces the last two digits with 00; for example, dialogId 123456 becomes "123400",
			// which parses to 123400.
			maxStoryIdString = maxRegex.Replace(maxStoryIdString, "00");
			_selectedId = int.Parse(maxStoryIdString);

			// ActionButtonの状態を押せるように設定
			_supporter.SetButtonEnabled(true);

			// フレーム画像の書き込み
			_storyImage.mainTexture = texture;

			// メインテキストの色を変更する
			_descriptionLabel.color = Color.black;

			// Shows the New icon if any released story in the category still has OPEN status.
			List<WorkStoryData.StoryDetailData> detailStoryDataList = WorkDataManager.instance.storyData.GetReleasedEventStoryDataList(category.id, true);
			int detailStoryDataNum = detailStoryDataList.Count;
			bool newIconActive = false;
			for(int i=0; i<detailStoryDataNum; i++) {
				if(detailStoryDataList[i].status == StoryDefine.STATUS.OPEN) {
					newIconActive = true;
					break;
				}
			}
			_supporter.SetNewIconVisible(newIconActive);

			// 最下段のストーリー解放状況更新
			KeyValuePair<int, int> counts = WorkDataManager.instance.storyData.GetOpenedEventStoryCountByCategory(category.id);
			// A negative count from either side opens an error popup with the TITLE button and
			// leaves the release label unchanged.
			if(counts.Key < 0 || counts.Value < 0) {
				SceneManager.instance.OpenErrorPopup(
					MasterDataManager.instance.GetStaticText(StaticText.TextId.System0005),
					MasterDataManager.instance.GetStaticText(StaticText.TextId.System0047),
					Popup.eButtonType.TITLE,
					null,
					null);
			} else {
				string template = MasterDataManager.instance.GetStaticText(StaticText.TextId.Story0075);
				_releaseInfoLabel.text = string.Format(template, counts.Key, counts.Value);
			}

			// コールバックの保持
			_callbackSelect = callback;
		}


		/// <summary>
		/// `基本`UIプレートを初期化する
		/// stroyDetail: 梱包されているストーリー情報
		/// </summary>
		public override void SetData(WorkStoryData.StoryDetailData storyDetail, CallbackPlateSelect callbackPlateSelect, string assetName = null, Texture2D texture = null) {
			// -1 marks story mode; the release info is hidden and the frame and collider shrink to
			// the default height of 118.
			_categoryId = -1;

			// フレームの縮小処理
			_frameSprite.height = DEFAULT_FRAME_HEIGHT;
			var vec = _boxCollider.size;
			vec.y = DEFAULT_FRAME_HEIGHT;
			_boxCollider.size = vec;

			// お知らせ情報の描画停止
			_releaseInfo.SetActive(false);

			// ボタン押下時のコールバックのセット
			_callbackPlateSelect = callbackPlateSelect;

			// タイトル情報
			_titleLabel.text = (string)storyDetail.data.title;

			// 説明を開きにする
			vec = _lineSprite.transform.localPosition;
			vec.y = LINE_SPRITE_DEFAULT_POS_Y;
			_lineSprite.transform.localPosition = vec;

			// 説明
			vec = _descriptionLabel.transform.localPosition;
			vec.y = DESCRIPTION_LABEL_DEFAULT_POS_Y;
			_descriptionLabel.transform.localPosition = vec;
			_descriptionLabel.text = (string)storyDetail.data.subTitle;
			_descriptionLabel.fontSize = DESCRIPTION_FONT_DEFAULT_SIZE;

			// 選択する際に必要
			_selectedId = (int)storyDetail.data.dialogId;
			// OnPushStoryPlate uses _storyDetailId to set up the temporary story data; Update uses
			// _selectedId to fetch the thumbnail.
			_storyDetailId = storyDetail.id;

			// ボタン＆サムネイル描画のコールバック関数
			Action drawThumbnailCallback = () => {
				// ActionButtonの状態を押せるように設定
				_supporter.SetButtonEnabled(true);
				// フレーム画像の書き込み
				_storyImage.mainTexture = texture;
				// メインテキストの色を変更する
				_descriptionLabel.color = Color.black;
			};

			// 状態によって記入ラベルの不透名とNewアイコンの表示、非表示を切り分ける
			switch (storyDetail.status) {
			// OPEN and FINISH both enable the button and draw the thumbnail, and only OPEN shows
			// New. Any other status disables the button and replaces the subtitle with the release
			// requirement. The [000000] NGUI colour tag draws that text black even though the
			// label tint is white.
			case StoryDefine.STATUS.OPEN:
				_supporter.SetNewIconVisible(true);
				drawThumbnailCallback();
				break;
			case StoryDefine.STATUS.FINISH:
				_supporter.SetNewIconVisible(false);
				drawThumbnailCallback();
				break;
			default:
				// フレーム画像の書き込み
				_storyImage.mainTexture = texture;
				// ActionButtonの状態を押せないように設定
				_supporter.SetButtonEnabled(false);
				// NewIconを表示しない
				_supporter.SetNewIconVisible(false);
				// メインテキストの色を変更する
				_descriptionLabel.color = Color.white;
				_descriptionLabel.text = "[000000]" + CreateReleaseRequierString(ref storyDetail);
				break;
			}

			// カテゴリ選択のコールバックの反映を除去する
			_callbackSelect = null;
			// The base setup runs last, after this plate's own layout, and receives no asset name
			// or texture.
			base.SetData(storyDetail, callbackPlateSelect);
		}


		/// <summary>
		/// Ignores presses while the story view is changing or the button is disabled.
		/// </summary>
		public override void OnPushStoryPlate() {
			// 選択できる状態ではない場合は処理しない
			if(TempData.instance.storyTemp.isStoryChangingView) { return; }

			// 押せない場合は処理しない
			if(_button.state == UIButtonColor.State.Disabled) { return; }

			// カテゴリープレートならば
			if(_callbackSelect != null) {
				// A category plate reports its id and its current title text.
				_callbackSelect(_categoryId, _titleLabel.text);
				return;
			}

			// 情報プレートならば
			if(_callbackPlateSelect != null) {
				// Prepares the temporary story data for the Special select view before handing
				// this plate to the callback.
				Story.Manager.Instance.SetupTempStoryData(_storyDetailId, StageSceneDefine.eViewId.Story_Select_Special);
				_callbackPlateSelect(this);
			}
		}

	}
}

/*
 * Fills the popup that shows the item cost of releasing an event story. SetupReleaseInfo looks up
 * the exchange entry for the detail id, its cost item and the player's holding. It shows a warning
 * when the holding is short and shows before and after counts, with the after count floored at
 * zero, then runs the setup callback. Init only sets the title text.
 */
using UnityEngine;
using System;

namespace Stage
{
	public class StoryReleaseEventStoryPopup : StoryReleaseInfoPopupBase
	{
		// タイトル文字列
		private const int TITLE_INDEX = 45;

		// 説明文字列
		private const int EXPLAIN_INDEX = 46;

		// 所持数文字列
		private const int POSSESSION_NUM_TEXT_INDEX = 47;

		// 所持数文字列（消費後）
		private const int AFTER_POSSESSION_NUM_TEXT_INDEX = 48;

		/// <summary>
		/// Filled by Init from the EventCommon string category.
		/// </summary>
		[SerializeField]
		private UILabel _titleLabel;

		// 説明文字列
		[SerializeField]
		private UILabel _explainLabel;

		// 所持数文字列
		[SerializeField]
		private UILabel _PossessionNumLabel;

		// 消費前の所持数
		[SerializeField]
		private UILabel _beforePossessionNumLabel;

		// 消費後の所持数
		[SerializeField]
		private UILabel _afterPossessionNumLabel;

		[SerializeField]
		private UISprite _warningIcon;

		[SerializeField]
		private UILabel _warningLabel;

		public float	releaseEventStoryHeight = 350.0f;

		/// <summary>
		/// UIの初期化処理
		/// </summary>
		public void Init()
		{
			var master = SingletonMonoBehaviour<MasterDataManager>.instance;

			_titleLabel.text = master.masterString.GetText(MasterString.eCategory.EventCommon, TITLE_INDEX);
		}

		/// <summary>
		/// リリース条件の情報設定
		/// </summary>
		/// <param name="detailId">Detail identifier.</param>
		/// <param name="setupCallback">Setup callback.</param>
		public override void SetupReleaseInfo(int detailId, Action setupCallback)
		{
			// Stores the detail id and the callback in the base before _setupCallback is read at
			// the end.
			base.SetupReleaseInfo(detailId, setupCallback);

			MasterDataManager master = SingletonMonoBehaviour<MasterDataManager>.instance;
			var workItemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData;

			MasterStoryExchangeData.StoryExchangeData storyExchangeData = master.masterStoryExchangeData.Get(detailId);
			// The dictionary indexer throws if the cost item has no master entry.
			MasterItemData.ItemData masterItemData = master.masterItemData.dictionary[(int)storyExchangeData.costId];

			// The holding stays 0 when the player has no entry for the cost item.
			int myPossessionNum = 0; // 自分の所持数
			WorkItemData.ItemData workItem = null;
			if (workItemData.dictionary.ContainsKey((int)storyExchangeData.costId))
			{
				workItem = workItemData.dictionary[(int)storyExchangeData.costId];
				if( workItem != null)
				{
					myPossessionNum = (int)workItem.num;
				}
			}


			_PossessionNumLabel.text = masterItemData.name;
			_warningLabel.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Story0076), masterItemData.name);

			// Example: holding 3 with cost 5 shows the warning, and the after count 3 - 5 = -2 is
			// then raised to 0.
			if (myPossessionNum >= (int)storyExchangeData.costValue)
			{
				_warningIcon.gameObject.SetActive(false);
				_warningLabel.gameObject.SetActive(false);
			}
			else
			{
				_warningIcon.gameObject.SetActive(true);
				_warningLabel.gameObject.SetActive(true);
			}

			int afterPossessionNum = myPossessionNum - (int)storyExchangeData.costValue;
			if(afterPossessionNum < 0)
			{
				afterPossessionNum = 0;
			}

			// 所持数設定
			SetPossessionNumText(myPossessionNum, afterPossessionNum);

			// 交換したアイテム名を設定
			SetExplainText(masterItemData.name, (int)storyExchangeData.costValue);

			// Runs synchronously, after all labels are set.
			if (_setupCallback != null)
			{
				_setupCallback();
			}
		}


		/// <summary>
		/// 交換するアイテム情報設定
		/// </summary>
		/// <param name="itemName">Item name.</param>
		/// <param name="num">Number.</param>
		private void SetExplainText(string itemName, int num)
		{
			// The EventCommon text at EXPLAIN_INDEX receives the item name and the cost.
			_explainLabel.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventCommon,EXPLAIN_INDEX),itemName,num);
		}

		/// <summary>
		/// 所有数情報設定
		/// </summary>
		/// <param name="beforeNum">Before number.</param>
		/// <param name="afterNum">After number.</param>
		private void SetPossessionNumText(int beforeNum, int afterNum)
		{
			_beforePossessionNumLabel.text = beforeNum.ToString();
			// The before count is shown as a plain number; the after count goes through the
			// EventCommon text template.
			_afterPossessionNumLabel.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventCommon, AFTER_POSSESSION_NUM_TEXT_INDEX),afterNum);
		}
	}
}

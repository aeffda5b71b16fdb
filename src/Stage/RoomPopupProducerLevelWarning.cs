/*
 * Fills a warning popup that compares the producer's current level with the level required. Init
 * sets the fixed title and sub text, and SetData writes both numbers.
 */
using UnityEngine;

namespace Stage
{
	public class RoomPopupProducerLevelWarning : MonoBehaviour
	{
		private const string TEXT_LEVEL = "{0}";

		[SerializeField]
		private UILabel _labelCurrentLevel;

		[SerializeField]
		private UILabel _labelNecessaryLevel;

		[SerializeField]
		private UILabel _labelTitle;

		[SerializeField]
		private UILabel _labelSubText;

		public void Init()
		{
			this._labelTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0097);
			this._labelSubText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0079);
		}

		/// <summary>
		/// Both values are written as plain integers with no range check, so zero or negative
		/// levels show as they are.
		/// </summary>
		public void SetData(int currentLevel, int necessaryLevel)
		{
			this.SetCurrentLevel(currentLevel);
			this.SetNecessaryLevel(necessaryLevel);
		}

		private void SetCurrentLevel(int level)
		{
			this._labelCurrentLevel.text = string.Format("{0}", level);
		}

		private void SetNecessaryLevel(int level)
		{
			this._labelNecessaryLevel.text = string.Format("{0}", level);
		}
	}
}

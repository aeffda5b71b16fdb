/*
 * Fills one plate of the caravan schedule from caravan master data for an event and a day order.
 * SetBonusPlate picks the frame sprite from the day's type, the day sprite from its order, and the
 * label from its date. SetGrayFlag separately greys the plate and shows a stamp once that day has
 * passed.
 */
using UnityEngine;

namespace Stage
{
	public class CaravanBonusPlateScript : MonoBehaviour
	{
		/// <summary>
		/// スケジュールプレートのスプライト名
		/// </summary>
		private const string SCHEDULE_TYPE_SPRITE_PATH = "ev_200_frame_schedule_{0:D2}";

		/// <summary>
		/// 日付のスプライト名
		/// </summary>
		private const string DATE_SPRITE_PATH = "ev_200_text_schedule_{0:D2}";


		[SerializeField]
		private UISprite _bonusSprite;

		[SerializeField]
		private UISprite _dateSprite;

		[SerializeField]
		private UILabel _dateLabel;

		[SerializeField]
		private UISprite _stampSprite;

		/// <summary>
		/// ボーナスプレートを設定
		/// </summary>
		/// <param name="eventId">Event identifier.</param>
		/// <param name="dateInt">Date int.</param>
		public void SetBonusPlate(int eventId, int dateInt)
		{
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

			// Null when the event has no entry for this day order; in that case the whole plate
			// sprite is hidden.
			MasterCaravanData.CaravanData caravanData = masterDataManager.masterCaravanData.GetWithEventIdAndDateOrder(eventId, dateInt);
			if (caravanData != null)
			{
				_bonusSprite.gameObject.SetActive(true);
				_dateLabel.text = TimeUtil.ToUserTimeOnlyDate(caravanData.date);
				// D2 pads to two digits, so type 3 gives the suffix "03".
				_bonusSprite.spriteName = string.Format(SCHEDULE_TYPE_SPRITE_PATH, caravanData.type);

				if (masterDataManager.masterCaravanData.IsLast(eventId, dateInt))
				{
					// The event's last day always takes the fixed suffix 99 instead of its own
					// order number.
					_dateSprite.spriteName = string.Format(DATE_SPRITE_PATH, 99);
				}
				else
				{
					// Other days use their order, for example order 4 gives "..._04".
					_dateSprite.spriteName = string.Format(DATE_SPRITE_PATH, caravanData.dateOrder);
				}
			}
			else
			{
				_bonusSprite.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// グレーフラグを設定（trueならグレーアウト、falseなら通常表示）
		/// </summary>
		/// <param name="grayFlag">If set to <c>true</c> gray flag.</param>
		public void SetGrayFlag(bool grayFlag)
		{
			// A greyed plate gets a grey tint and a visible stamp. Otherwise the tint is reset to
			// white and the stamp is hidden, so the flag can be toggled either way.
			if (grayFlag)
			{
				_bonusSprite.color = Color.gray;
				_stampSprite.gameObject.SetActive(true);
			}
			else
			{
				_bonusSprite.color = Color.white;
				_stampSprite.gameObject.SetActive(false);
			}
		}
	}
}

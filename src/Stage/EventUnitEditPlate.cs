/*
 * Turns horizontal drags on a team plate into one step through the units. NGUI drag deltas are
 * summed from drag start. Once the sum passes 50 to the left or right, the linked
 * EventUnitEditTeam gets NextMove or PrevMove, and nonMoveFlag then blocks further steps until the
 * drag ends.
 */
using UnityEngine;

namespace Stage
{
	public class EventUnitEditPlate : MonoBehaviour
	{
		private EventUnitEditTeam _editTeamScript = null;
		public DelegateFunc CallbackEditTeam = null;
		public SetPopupBack PopupBackSetting = null;
		public Vector2 total = new Vector2();
		private bool _nonMoveFlag = false;

		public bool nonMoveFlag
		{
            get { return _nonMoveFlag; }
			set { _nonMoveFlag = value; }
		}

		public delegate void DelegateFunc();
		public delegate void SetPopupBack(Popup popup);

		/// <summary>
		/// EditTeamスクリプトをセットします
		/// </summary>
		/// <param name="editTeamScript">EditTeamスクリプト。</param>
		public void SetEditTeamScript(EventUnitEditTeam editTeamScript)
		{
			_editTeamScript = editTeamScript;
		}

		#region ドラッグ関連

		/// <summary>
		/// クリックした時
		/// </summary>
		void OnClick()
		{
        }

		/// <summary>
		/// ドラッグ開始時
		/// </summary>
		void OnDragStart()
        {
			total = Vector2.zero;
		}

		/// <summary>
		/// ドラッグ時
		/// </summary>
		/// <param name="delta">移動量。</param>
		void OnDrag(Vector2 delta)
		{
			// Example: deltas of -20, -20 and -15 sum to -55, which is below -50, so NextMove runs
			// once; a sum of exactly ±50 triggers nothing. SetEditTeamScript must have been called
			// before any drag.
			total += delta;

			if (nonMoveFlag == false)
			{
				// もし50以上になると移動する
				if (total.x < -50)
				{
					_editTeamScript.NextMove();

					nonMoveFlag = true;
				}
				else if (total.x > 50)
				{
					_editTeamScript.PrevMove();

					nonMoveFlag = true;
				}
			}
		}

		/// <summary>
		/// ドラッグ終了時
		/// </summary>
		void OnDragEnd()
		{
			nonMoveFlag = false;
		}

		#endregion
	}
}

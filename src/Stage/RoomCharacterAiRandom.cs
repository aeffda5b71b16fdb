/*
 * Picks a random next action for a room character from a weighted list chosen by the current mode;
 * SetMode rebuilds the list and GetRandom draws one entry from it uniformly.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	public class RoomCharacterAiRandom
	{
		public enum Mode
		{
			Start,
			Run,
			RunGuest,
		};
		public enum RandomType
		{
			Wait,
			Walk,
			Animation,
			Item,
			MoveHand,

			Max,
		};
		private Mode _mode;
		public Mode mode
		{
			get { return _mode; }
		}
		private List<RandomType> _listRandom;

		public RoomCharacterAiRandom()
		{
			_listRandom = new List<RandomType>();
			SetMode(Mode.Start);
		}

		/// <summary>
		/// Repeated entries act as weights. In Run mode, Walk, Animation and Item each come up with
		/// a 2/7 chance and Wait with 1/7. MoveHand appears only in Start mode, and Max is never
		/// added.
		/// </summary>
		public void SetMode(Mode mode)
		{
			_mode = mode;
			_listRandom.Clear();
			switch ( _mode)
			{
				case Mode.Start:
					_listRandom.Add(RandomType.Wait);
					_listRandom.Add(RandomType.Walk);
					_listRandom.Add(RandomType.MoveHand);
					break;
				case Mode.Run:
					_listRandom.Add(RandomType.Wait);
					_listRandom.Add(RandomType.Walk);
					_listRandom.Add(RandomType.Walk);
					_listRandom.Add(RandomType.Animation);
					_listRandom.Add(RandomType.Animation);
					_listRandom.Add(RandomType.Item);
					_listRandom.Add(RandomType.Item);
					break;
				case Mode.RunGuest:
					_listRandom.Add(RandomType.Wait);
					_listRandom.Add(RandomType.Walk);
					_listRandom.Add(RandomType.Walk);
					_listRandom.Add(RandomType.Animation);
					_listRandom.Add(RandomType.Animation);
					break;
			}
		}

		public RandomType GetRandom()
		{
			int num = Random.Range(0, _listRandom.Count);
			return _listRandom[num];
		}
	}
}

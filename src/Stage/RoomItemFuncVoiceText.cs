/*
 * Drives the speech balloon of a room item. A subclass's Init creates the balloon and sets the
 * voice table and comment ID. SetCharaBalloonText then picks a random voice entry, looks up its
 * comment, shows it in the balloon and plays the voice if the record is voiced. The base class
 * holds the item, table and ID, and moves the balloon for callers.
 */
using UnityEngine;

using System;


namespace Stage
{
	public abstract class RoomItemFuncVoiceTextBase
	{
		RoomItemBase 			_roomItem;
		public RoomItemBase roomItem
		{
			get { return _roomItem; }
			protected set { _roomItem = value; }
		}

		SoundDefine.VoiceData[] _voiceData;
		public SoundDefine.VoiceData[] voiceData
		{
			get { return _voiceData; }
			protected set { _voiceData = value; }
		}

		/// <summary>
		/// -1 means no comment is set, and SetCharaBalloonText returns early on it, so Init must
		/// run before any text can be shown.
		/// </summary>
		int	_cardCommentID = -1;
		public int cardCommentID
		{
			get { return _cardCommentID; }
			protected set { _cardCommentID = value; }
		}

		//	コンストラクタ.
		public RoomItemFuncVoiceTextBase(RoomItemBase roomItem)
		{
			_roomItem = roomItem;
		}

		public abstract void Init();

		public virtual void UpdateObjectTransform(Vector2 scale, Vector2 pos)
		{
			RoomCharacterBalloon balloon = _roomItem.charaBalloon;
			if(balloon != null)
			{
				balloon.transform.localScale = scale;
				balloon.transform.localPosition = pos;
			}
		}

		public virtual void SetCharaBalloonText()
		{

		}
	}

	public class RoomItemFuncVoiceTextChihiro : RoomItemFuncVoiceTextBase
	{
		//	コンストラクタ.
		public RoomItemFuncVoiceTextChihiro(RoomItemBase roomItem):base(roomItem)
		{
		}

		public override void Init()
		{
			roomItem.CreateBalloon(RoomCharacterBalloon.eBalloonType.OTHER);
			cardCommentID = 0;
			voiceData = RoomDefine.CHIHIRO_VOICE_TABLE;
		}

		public override void SetCharaBalloonText()
		{
			if(cardCommentID == -1)
				return;

			RoomCharacterBalloon balloon = roomItem.charaBalloon;

			// Random.Range with int arguments excludes the maximum, so the index runs from 0 to
			// Length - 1. The table must hold at least one entry.
			SoundDefine.VoiceData voiceData = this.voiceData[UnityEngine.Random.Range(0, this.voiceData.Length)];

			// The comment record is keyed by comment ID plus the chosen entry's type and index,
			// both narrowed to byte.
			var record = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.Get(cardCommentID, (byte)voiceData._type, (byte)voiceData._index );
			balloon.SetText(record.comment);
			balloon.SetDepth( RoomSingleton<RoomBalloonManager>.instance.GetDepth() );

			if(record.isVoice)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceNavi(voiceData._type, voiceData._index);
			}
		}
	}
}

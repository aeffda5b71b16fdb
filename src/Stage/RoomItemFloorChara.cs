/*
 * A floor room item that shows a speech balloon for a character card. When voice entries exist for
 * its item ID, it builds a voice list from master data and preloads each clip. On balloon display
 * it picks one entry at random, shows the matching card comment and plays the voice if the comment
 * has one.
 */
using UnityEngine;
using System;

namespace Stage
{
	public class RoomItemFloorChara : RoomItemFloor
	{
		public RoomItemFloorChara()
		{

		}
		public override RoomItemBase.eType type { get { return RoomItemBase.eType.FloorChara; } }

		protected override void CreateObject()
		{
			base.CreateObject();
			this.CreateBalloon(RoomCharacterBalloon.eBalloonType.CP);

			if (RoomSingleton<RoomDataManager>.instance.voiceItemDic.ContainsKey(this.itemID))
			{
				this.cardCommentID	= (int)this._workItemData._masterItem.cardCommentID;
				// The array length comes from the master play count, while the loop below fills
				// one slot per entry in the room voice dictionary list.
				this.voiceData = new SoundDefine.VoiceData[(int)this._workItemData._masterItem.cardCommentPlayNum];

				for (int i = 0; i < RoomSingleton<RoomDataManager>.instance.voiceItemDic[this.itemID].Count; i++)
				{
					this.voiceData[i]._type		= 5;
					this.voiceData[i]._index	= RoomSingleton<RoomDataManager>.instance.voiceItemDic[this.itemID][i];

					// The same comment ID, type 5 and index are later passed to GetCardComments
					// and PlayVoiceCharaSingle, so the preloaded clip is the one that gets played.
					SingletonMonoBehaviour<AudioManager>.instance.LoadCharaVoiceSingle(this.cardCommentID, 5, this.voiceData[i]._index);
				}
			}
		}
		public override void SetObjectSortDepth( int depth )
		{
			base.SetObjectSortDepth( depth );
		}
		public override void UpdateObjectTransform( Vector2 scale, Vector2 pos )
		{
			base.UpdateObjectTransform( scale, pos );

			if (this.charaBalloon != null)
			{
				// Keeps the balloon at the same scale and local position as the item object.
				this.charaBalloon.transform.localScale		= scale;
				this.charaBalloon.transform.localPosition	= pos;
			}
		}
		protected override void SetCharaBalloonText()
		{
			// A cardCommentID of -1 skips the text, depth and voice entirely.
			if (this.cardCommentID == -1)
				return;

			// Random.Range with int arguments excludes the maximum, so a length of 3 picks index
			// 0, 1 or 2.
			var vData = this.voiceData[UnityEngine.Random.Range(0, this.voiceData.Length)];

			var cardCommentData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.GetCardComments(this.cardCommentID, vData._type, vData._index);
			this.charaBalloon.SetText( cardCommentData.comment );
			this.charaBalloon.SetDepth( RoomSingleton<RoomBalloonManager>.instance.GetDepth() );

			if (cardCommentData.isVoice)
				SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCharaSingle((int)this.workItemData._masterItem.cardCommentID, vData._type, vData._index, true );
		}
	}
}

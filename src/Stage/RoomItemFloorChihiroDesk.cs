/*
 * A level-up floor item that uses an OTHER-type balloon. Its voice list is fixed by
 * RoomDefine.CHIHIRO_VOICE_TABLE, and its comment ID is set to 0 in place of master item data. On
 * display it picks a random table entry, shows the matching card comment, and plays voiced
 * comments through the navigator voice path rather than the character voice path.
 */
using System;
using UnityEngine;


namespace Stage
{
	public class RoomItemFloorChihiroDesk : RoomItemFloorLevelUp
	{
        
        public RoomItemFloorChihiroDesk()
		{

		}
		public override RoomItemBase.eType type { get { return RoomItemBase.eType.FloorChihiroDesk; } }


		protected override void CreateObject()
		{
			base.CreateObject();
			this.CreateBalloon(RoomCharacterBalloon.eBalloonType.OTHER);
			this.cardCommentID = 0;
			this.voiceData		 = RoomDefine.CHIHIRO_VOICE_TABLE;

		}
		public override void SetObjectSortDepth( int depth )
		{

			base.SetObjectSortDepth( depth );
		}

		public override void UpdateObjectTransform( UnityEngine.Vector2 scale, UnityEngine.Vector2 pos )
		{
			base.UpdateObjectTransform( scale, pos );

			// The balloon always follows the object's scale and position.
			this.charaBalloon.transform.localScale = scale;
			this.charaBalloon.transform.localPosition = pos;
		}

		protected override void SetCharaBalloonText()
		{

			if (this.cardCommentID == -1)
				return;

			var vData = this.voiceData[UnityEngine.Random.Range(0, this.voiceData.Length)];

			var cardCommentData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.GetCardComments(this.cardCommentID, vData._type, vData._index);
			this.charaBalloon.SetText( cardCommentData.comment );
			this.charaBalloon.SetDepth( RoomSingleton<RoomBalloonManager>.instance.GetDepth() );

			if (cardCommentData.isVoice)
				SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceNavi(vData._type, vData._index, true );
		}
	}
}

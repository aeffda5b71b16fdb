/*
 * Keeps a touched character in place until its voice ends and its wait time runs out, then returns
 * to WaitAI.
 */
namespace Stage
{
	/// <summary>
	/// クリック操作時のロジック
	/// </summary>
	public class RoomStateCharaTouch : RoomStateCharaBase
	{
		// 初期化処理
		public RoomStateCharaTouch(RoomCharacter ins) : base(ins)
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Init()
		{
		}

		// 終了
		public override void After()
		{
			// 吹き出しオブジェクトを終了
			charaIns.charaBalloon.gameObject.SetActive(false);
		}

		// 更新
		public override void Update()
		{
			// The wait time drains even while a voice plays, so the state can end as soon as the
			// voice stops.
			charaIns._aiParam.waitTime -= UnityEngine.Time.deltaTime;
			if (RoomSingleton<RoomVoiceManager>.instance.IsPlayVoice(charaIns.charaIndex))
			{
				return;
			}
			if (charaIns._aiParam.waitTime <= 0.0f)
			{
				// A pending AI event other than the touch itself may take over instead.
				if(charaIns._aiEventParam.eventType != RoomObjectBase.eAIEvent.Touch && charaIns.RunAIEvent())
				{
					return;
				}

				charaIns._aiEventParam.eventType = RoomObjectBase.eAIEvent.WaitAIEvent;		// AI再登録

				// クリック吹き出し以外は消す
				if( charaIns.charaBalloon.balloonType != RoomCharacterBalloon.eBalloonType.GIVE_HEART)
				{
					charaIns.charaBalloon.gameObject.SetActive(false);
				}
				ChangeState(RoomObjectBase.eState.WaitAI);							// ステート移行
			}
		}
	}
}

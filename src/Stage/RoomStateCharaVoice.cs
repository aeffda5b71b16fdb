/*
 * Holds a character while its voice line plays. Once the wait time has also expired, it hides the
 * balloon, re-registers the AI and returns to WaitAI.
 */
namespace Stage
{
	public class RoomStateCharaVoice : RoomStateCharaBase
	{
		// 初期化処理
		public RoomStateCharaVoice(RoomCharacter ins) : base(ins)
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
			// The wait time drains even during playback, so the state can end on the first frame
			// after the voice stops.
			charaIns._aiParam.waitTime -= UnityEngine.Time.deltaTime;
			if (RoomSingleton<RoomVoiceManager>.instance.IsPlayVoice(charaIns.charaIndex))
			{
				return;
			}
			if (charaIns._aiParam.waitTime <= 0.0f)
			{
				charaIns._aiEventParam.eventType = RoomObjectBase.eAIEvent.WaitAIEvent;		// AI再登録
				charaIns.charaBalloon.gameObject.SetActive(false);
				ChangeState(RoomObjectBase.eState.WaitAI);							// ステート移行
			}
		}
	}
}

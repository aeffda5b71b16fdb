/*
 * Places the room's card and guest characters on walkable floor cells, then drives them on each
 * update. Create collects walkable floors, reserves the cell nearest the front point for the first
 * character when an idol present can be received, and fills _roomCharacter contiguously from index
 * 0, counting placed characters in _useCharacterMax; every per-character loop here stops at that
 * count. Starting preloads animations after Create, and Update runs a rare random voice talk event
 * followed by the AI of idle characters. Talk events stay off after Init until
 * SetTalkEventEnabel(true), and _oldTalkEventIndex keeps the last talker or touched character from
 * being picked next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage {
	public class RoomCharacterManager : RoomSingleton<RoomCharacterManager> {
		private const float OLD_TALKEVENT_CANT_TIME = 8f;

		private enum eFlag {
			TalkEvent,
			Max,
		};
		/// <summary>
		/// Bit flags indexed by eFlag; the TalkEvent bit gates RunTalkEvent.
		/// </summary>
		private BitArray _flag = new BitArray((int)eFlag.Max);

		// スパインキャラのアクションを制御するコンポーネント
		private RoomCharacter[] _roomCharacter;
		public RoomCharacter[] roomCharacter {
			get { return _roomCharacter; }
		}

		// ルーム内でスパインキャラを使用している数
		private int _useCharacterMax;
		public int useCharacterMax {
			get { return _useCharacterMax; }
		}

		// スパインキャラのリソースを管理
		private StageSpineResourceManager _spineResouceManager = new StageSpineResourceManager();
		public StageSpineResourceManager spineResouceManager {
			get { return _spineResouceManager; }
		}

		// 追加クリエータ用
		private RoomAddCharacterManager _addCharacterManager = new RoomAddCharacterManager();
		public RoomAddCharacterManager addCharacterManager
		{
			get { return _addCharacterManager; }
		}

		/// <summary>
		/// Turns talk events off; they stay off until SetTalkEventEnabel(true) is called.
		/// </summary>
		public void Init() {
			_flag.Set((int)eFlag.TalkEvent, false);
		}

		public void Create() {
			StageSpineLoader.GetInstance().Init(SingletonMonoBehaviour<WorkDataManager>.instance.roomData.isSpineNewSystem);

			RoomDataManager roomDataManager = RoomSingleton<RoomDataManager>.instance;

			// カードキャラの配置処理 /////////////////////////////////////////////////////

			int frontPosNo = -1;	// 一番正面に近い位置
			int bottomPosNo = -1;	// 一番底辺に近い位置（左上側）
			float frontLength = float.MaxValue;	// 一番正面に近い距離
			float bottomLength = float.MaxValue;// 一番底辺に近い位置
			System.Collections.Generic.List<int> floorNoList = new System.Collections.Generic.List<int>();
			bool isFrontPos = false;	// 一番正面に近い位置が正面側か

			// 全マップチェック
			RoomMapDataManager mapDataManager = RoomSingleton<RoomMapDataManager>.instance;
			// Scans floor numbers 0 to 255 and keeps each walkable one in floorNoList; frontPosNo
			// and bottomPosNo hold indexes into that list, not floor numbers.
			for (int num = 0; num < 256; ++num)
			{
				if (mapDataManager.IsWalk(num) == false)
				{ 
					continue;
				}

				// 最低一つの設置出来る場所があった。
				if (frontPosNo != -1)
				{
					// The first walkable floor skips this scoring and simply becomes the default
					// front choice; its own distance is never measured.
					RoomPos pos = RoomUtil.FloorNoToXY(num);
					Vector2 chara = new Vector2((float)pos._x, (float)pos._y);

					// 一番正面に近い位置のflootNo
					float length = Vector2.Distance(RoomIdolPresent.CHARA_POS_FRONT_POS, chara);
					bool isFront = pos._x >= RoomIdolPresent.CHARA_POS_FRONT_POS.x && pos._y <= RoomIdolPresent.CHARA_POS_FRONT_POS.y;
					// A floor in the front region (x at or above and y at or below the front
					// point) replaces a choice outside it; within the same region the nearer floor
					// wins, and on equal distance the later one wins because of >=. Since
					// frontLength starts at float.MaxValue, the second walkable floor always
					// replaces the first.
					if ((isFrontPos == isFront && frontLength >= length) || (isFrontPos == false && isFront == true))
					{
						isFrontPos = isFront;
						frontPosNo = floorNoList.Count;
						frontLength = length;
					}

					// 一番底辺に近い位置のflootNo
					//festivalマップの設定によると、
					//底辺は「左上」と「右上」
					//トゥインクルマップは底辺が「右上」のみ

					//前提1：底辺は左上or右上
					//条件1：同値なら右優先
					if (pos._x == RoomIdolPresent.CHARA_POS_FRONT_POS.x && pos._y <= RoomIdolPresent.CHARA_POS_FRONT_POS.y)
					{
						// Floors on the vertical line x == front x, at or below the front y, score
						// by their y distance, e.g. a front y of 10 and a floor y of 7 give 3; the
						// smallest score wins and later floors win ties.
						float distanceToBottom = (int)RoomIdolPresent.CHARA_POS_FRONT_POS.y - pos._y;
						if (bottomLength >= distanceToBottom)
						{
							bottomPosNo = floorNoList.Count;
							bottomLength = distanceToBottom;
						}
					}
					else if (pos._y == RoomIdolPresent.CHARA_POS_FRONT_POS.y)
					{
						// Floors on the horizontal line y == front y score by how far their x lies
						// at or beyond the front x; floors before the front x are ignored.
						if (pos._x >= RoomIdolPresent.CHARA_POS_FRONT_POS.x)
						{
							float distanceToBottom = pos._x - RoomIdolPresent.CHARA_POS_FRONT_POS.x;
							if (bottomLength >= distanceToBottom)
							{
								bottomPosNo = floorNoList.Count;
								bottomLength = distanceToBottom;
							}
						}
					}
				}
				else
				{
					// 座標が無いので、配置の優先順位をリストに足しておく。
					frontPosNo = floorNoList.Count;
				}
				floorNoList.Add(num);
			}

			// 底辺の方が正面やんけ〜
			if (bottomPosNo != -1)
			{
				// bottomPosNo is set only for floors on those two lines, so whenever one was found
				// it replaces the distance-based front choice.
				RoomPos pos = RoomUtil.FloorNoToXY(floorNoList[bottomPosNo]);
				if ((pos._x == RoomIdolPresent.CHARA_POS_FRONT_POS.x && pos._y <= RoomIdolPresent.CHARA_POS_FRONT_POS.y)
				|| (pos._y == RoomIdolPresent.CHARA_POS_FRONT_POS.y && pos._x >= RoomIdolPresent.CHARA_POS_FRONT_POS.x))
				{
					frontPosNo = bottomPosNo;
				}
			}
			// Slots are filled from index 0 by AddCharacter; slots at or beyond _useCharacterMax
			// stay null.
			_roomCharacter = new RoomCharacter[_addCharacterManager.GetCharacterMax()];

			RoomIdolPresent roomIdolPresent = roomDataManager.roomIdolPresent;
			// The short-circuit means roomIdolPresent is non-null wherever isCanReceive is true,
			// which the later uses rely on.
			bool isCanReceive = roomIdolPresent != null && (roomIdolPresent.IsReceivePossibility(true) == true);
			
			_useCharacterMax = 0;
			for (int num = 0; num < _roomCharacter.Length; ++num)
			{
				if (floorNoList.Count == 0)
				{
					break;
				}

				// カードキャラの数を超えると配置しない
				if (num >= roomDataManager.cardIDList.Count)
				{
					break;
				}

				// 配置座標のリスト番号を見つける。
				int listIndex = 0;
				// Only the first card can take the reserved front cell. At that point nothing has
				// been removed from floorNoList yet, so frontPosNo is still a valid index. If
				// there were no walkable floors, the loop has already stopped above.
				if (num == 0 && isCanReceive == true && roomIdolPresent.isStartReceive == true)
				{
					listIndex = frontPosNo;
				}
				else
				{
					listIndex = Random.Range(0, floorNoList.Count);
				}
				int floorNo = floorNoList[listIndex];
				// Removing the chosen entry keeps two characters from sharing a floor; if
				// AddCharacter skips the card, this floor still stays out of the list.
				floorNoList.RemoveAt(listIndex);

				RoomCharacterData roomCharacterData = roomDataManager.cardIDList[num];
				// The card index num and the slot index can differ: AddCharacter stores into slot
				// _useCharacterMax, which does not advance for a card whose id is not positive.
				AddCharacter(roomCharacterData, floorNo);
			}

			// ゲストキャラ生成
			if (_addCharacterManager.IsAddCharacter() == true)
			{
				// Guests take random floors from what the cards left over; once floors run out,
				// the remaining guests are not created.
				for (int num = 0; num < _addCharacterManager.GetAddCharacterCount(); ++num)
				{
					if (floorNoList.Count == 0)
					{
						break;
					}

					int listIndex = Random.Range(0, floorNoList.Count);
					int index = floorNoList[listIndex];
					floorNoList.RemoveAt(listIndex);

					AddCharacter(null, index, _addCharacterManager.GetData(num));
				}
			}

			if (isCanReceive == true)
			{
				int index = roomIdolPresent.roomCharacterIndex;
				// The index is checked because it may lie past the array or point at an empty slot
				// when fewer characters were placed than cards listed.
				if (0 <= index && index < _roomCharacter.Length && _roomCharacter[index] != null)
				{
					_roomCharacter[index].SetIdolPresent(roomIdolPresent);
				}
			}
		}

		// 動きがついている物の読み込みを呼び出す。
		public void Starting() {
			// With the new Spine system only the common part is loaded; the old system also
			// collects item idle animations and loads each one into every character.
			if (SingletonMonoBehaviour<WorkDataManager>.instance.roomData.isSpineNewSystem)
			{
				// 必要で共通部分のみの読み込み。解放しないので読み込んでおいても問題ない。
				for (int num = 0; num < _useCharacterMax; ++num)
				{
					RoomCharacter chara = _roomCharacter[num];
					chara.StartCommonLoad();
				}
			}
			else
			{
				RoomItemManager roomItemManager = RoomSingleton<RoomItemManager>.instance;
				// Used as a set of distinct idle animation ids, so each id is loaded once per
				// character.
				Dictionary<int, bool> itemAnimationIdList = new Dictionary<int, bool>(); 
				// Checks item slots 0 to 383, skipping empty slots and animations that
				// RoomUtil.IsSpineAnimationLoad rejects.
				for (int num = 0; num < 384; ++num)
				{
					RoomItemBase roomItem = roomItemManager.GetRoomItem(num);
					if (roomItem == null)
					{
						continue;
					}

					MasterRoomItemAnime.RoomItemAnime anime = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemAnime.GetDataFromAnimeId((int)roomItem.workItemData._masterDetail.animeId, 0);
					int idleAnimation = (int)anime.playAnimeId;
					if (RoomUtil.IsSpineAnimationLoad(idleAnimation) == false)
					{
						continue;
					}

					// 前に呼ばれたデータと重複していないか。
					if (itemAnimationIdList.ContainsKey(idleAnimation) == true)
					{
						continue;
					}
					// 全アイドルタイプ配列に設定
					itemAnimationIdList.Add(idleAnimation, true);
				}

				// アニメーションタイプ指定
				for (int num = 0; num < _useCharacterMax; ++num)
				{
					RoomCharacter chara = _roomCharacter[num];

					// 必要で共通部分のみの読み込み。解放しないので読み込んでおいても問題ない。
					chara.StartCommonLoad();
				}

				// キャラ個別の動き読み込み → 全キャラ個別で読み込む。
				for (int charaNum = 0; charaNum < _useCharacterMax; ++charaNum)
				{
					RoomCharacter chara = _roomCharacter[charaNum];
					foreach (int animation in itemAnimationIdList.Keys)
					{
						chara.LoadAnimation(animation);
					}
				}
			}
		}

		/// <summary>
		/// Both steps only touch slots below _useCharacterMax, so calling this before Create has
		/// placed anyone does nothing.
		/// </summary>
		public void Update() {
			
			RunTalkEvent();
			RunAI();
		}

		/// <summary>
		/// 会話イベント中は、会話イベントは発生させない
		/// </summary>
		public void SetTalkEventEnabel(bool enable) {
			_flag.Set((int)eFlag.TalkEvent, enable);
		}

		/// <summary>
		/// キャラクターの更新処理を止めた直後に使用する
		/// </summary>
		public void ForceWaitAI(int charaIndex, bool balloonReset = false) {
			// -1 stands for no character and makes the call do nothing; balloonReset only
			// deactivates the balloon's GameObject.
			if (charaIndex != -1) {
				RoomCharacter roomCharacter = _roomCharacter[charaIndex];
				roomCharacter.ForceWaitAI();

				// 吹き出しをoffに
				if (balloonReset) {
					roomCharacter.charaBalloon.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// キャラクターの表示切り替え
		/// </summary>
		public void ToggleRender(bool active) {
			// Item animations are reset for every placed character, whether the characters are
			// being shown or hidden.
			RoomResourceManager resourceManager = SingletonMonoBehaviour<RoomResourceManager>.instance;

			//オブジェクトのまとめている地点を表示操作
			resourceManager.charaGameObj.SetActive(active);


			// 道具を持たせているアニメーションを終了させる
			for (int charaNum = 0; charaNum < _useCharacterMax; ++charaNum) {
				_roomCharacter[charaNum].ResetItemAnime();
			}
		}

		/// <summary>
		/// 表示切り替え（マイセット編集シーン用）
		/// </summary>
		public void ToggleRenderForMyset(bool active) {
			RoomResourceManager resourceManager = SingletonMonoBehaviour<RoomResourceManager>.instance;

			//オブジェクトのまとめている地点を表示操作
			resourceManager.charaGameObj.SetActive(active);


			// 道具を持たせているアニメーションを終了させる
			for (int charaNum = 0; charaNum < _useCharacterMax; ++charaNum) {
				// Same as ToggleRender, but item movement is reset as well.
				_roomCharacter[charaNum].ResetItemAnime();
				_roomCharacter[charaNum].ResetItemMove();	//マイセット編集中表示チラつき対策
			}
		}

		/// <summary>
		/// キャラのタッチ処理
		/// </summary>
		public void TouchExec(int charaIndex) {
			// The decide sound plays before the idol present check, so it also sounds when the
			// touch event itself is skipped.
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1, false);
			RoomCharacter roomCharacter = _roomCharacter[charaIndex];

			// 共通でアイドルプレゼントタップの場合は、このタッチイベントは発生しない
			if (roomCharacter.IsIdolPresentReceiveEnable() == true)
			{
				return;
			}

			RoomObjectBase.AIEventParam aiEventParam;
			aiEventParam.eventType = RoomObjectBase.eAIEvent.Touch;
			roomCharacter.SetAIEvent(ref aiEventParam);
			// Remembering the index keeps RunTalkEvent from picking this character until
			// StartOldTalkEvent's timer clears it or another character takes its place.
			_oldTalkEventIndex = charaIndex;
		}

		/// <summary>
		/// Sends the same Touch event as TouchExec, but without the sound and without skipping
		/// characters whose idol present can be received.
		/// </summary>
		public void GiveHeartExec( int charaIndex )
		{
			RoomObjectBase.AIEventParam aiEventParam;
			aiEventParam.eventType = RoomObjectBase.eAIEvent.Touch;
			_roomCharacter[ charaIndex ].SetAIEvent( ref aiEventParam );
			_oldTalkEventIndex = charaIndex;
		}

		/// <summary>
		/// -1 means no character is excluded from the next talk event.
		/// </summary>
		private int _oldTalkEventIndex = -1;
		/// <summary>
		/// Rebuilt on every talk event roll; AddCharacter also appends to it, but those entries are
		/// cleared before use.
		/// </summary>
		private List<int> _charaTalkEventList = new List<int>();

		// 誰もしゃべらない現象を防ぐ為のフェイル処理
		private System.Collections.IEnumerator _oldTalkEvent;
		/// <summary>
		/// Restarting drops any earlier timer, so the exclusion is cleared OLD_TALKEVENT_CANT_TIME
		/// (8) seconds after the latest call; the coroutine runs on
		/// RoomControllerBaseSingleton.instance.
		/// </summary>
		public void StartOldTalkEvent() {
			if (_oldTalkEvent != null) {
				RoomControllerBaseSingleton.instance.StopCoroutine(_oldTalkEvent);
			}
			_oldTalkEvent = OldTalkEventCoroutine(OLD_TALKEVENT_CANT_TIME);
			RoomControllerBaseSingleton.instance.StartCoroutine(_oldTalkEvent);
		}

		/// <summary>
		/// アイドルプレゼントの受け取り状態を切り替える
		/// </summary>
		public void ChangeIdolPresentState(bool enable) {
			// Enabling switches on every existing present. Disabling only affects characters in
			// IdolPresentWait with an enabled present: it hides their icon, disables the present
			// and forces them back to waiting for AI.
			for (int index = 0; index < _useCharacterMax; ++index) {
				RoomCharacter roomCharacter = _roomCharacter[index];
				RoomIdolPresent idolPresent = roomCharacter.idolPresent;

				if (enable) {
					if (idolPresent != null) {
						idolPresent.enable = true;
					}
				}
				else if (roomCharacter.state == RoomObjectBase.eState.IdolPresentWait && idolPresent != null && idolPresent.enable) {
					roomCharacter.idolPresentIcon.gameObject.SetActive(false);
					idolPresent.enable = false;
					roomCharacter.ForceWaitAI();
				}
			}
		}

		private IEnumerator OldTalkEventCoroutine(float timeMax) {
			yield return new WaitForSeconds(timeMax);
			_oldTalkEventIndex = -1;
		}

		private void RunTalkEvent() {
			// 止められている場合はイベントは起こしません
			if (_flag.Get((int)eFlag.TalkEvent) == false) {
				return;
			}

			// ボイスが流れている最中に発動させない
			if (RoomSingleton<RoomVoiceManager>.instance.IsPlayVoice()) {
				return;
			}

			// 低頻度になるように設定
			if (Random.Range(0, 50) != 0) {
				return;
			}
			// Getting here needs Random.Range(0, 50) to return 0, a 1 in 50 chance per call since
			// the int upper bound is excluded; the candidate list is then rebuilt from scratch.
			_charaTalkEventList.Clear();

			// 一体が会話中は起こしません
			for (int index = 0; index < _useCharacterMax; ++index) {
				// One character already talking cancels the whole roll, even if candidates were
				// collected before it.
				if (_roomCharacter[index].IsNowTalkEvent()) {
					return;
				}

				// 前回発動した個体以外で、
				// キャラが許す時に会話イベントが起きます
				if (_oldTalkEventIndex != index) {
					if (_roomCharacter[index].IsEntryTalkEvent()) {
						_charaTalkEventList.Add(index);
					}
				}
			}

			if (_charaTalkEventList.Count <= 0) {
				return;
			}

			// The chosen character is remembered, so the next roll skips it.
			_oldTalkEventIndex = _charaTalkEventList[Random.Range(0, _charaTalkEventList.Count)];

			RoomObjectBase.AIEventParam aiEventParam = new RoomObjectBase.AIEventParam();
			aiEventParam.eventType = RoomObjectBase.eAIEvent.Voice;
			_roomCharacter[_oldTalkEventIndex].SetAIEvent(ref aiEventParam);
		}

		private void RunAI() {
			for (int index = 0; index < _useCharacterMax; ++index) {
				RoomCharacter roomCharacter = _roomCharacter[index];

				// Only characters in WaitAI get a new action; the others are left untouched on
				// this call.
				if (roomCharacter.state != RoomObjectBase.eState.WaitAI) {
					continue;
				}
				// ゴミ箱に近づいたら
				// ※true＝ゴミ箱に近づいていて、オートゥー処理を呼んでいる
				if (roomCharacter.CheckEscapeItem())
				{
					continue;
				}
				//AI処理を走らせる
				roomCharacter.RunAction();
			}
		}

		// 追加でキャラクターを生成する場合の特例処理
		private void AddCharacter(RoomCharacterData characterData, int mapPosNo, RoomAddCharacterData addCharacterData = null)
		{
			// A null characterData means a guest built from addCharacterData; otherwise it is a
			// card character. Each created character goes into slot _useCharacterMax, is placed on
			// its floor and released with WaitOff, and then the count advances.
			RoomResourceManager roomResourceManager = SingletonMonoBehaviour<RoomResourceManager>.instance;
			MasterCardComments comments = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments;

			// ゲストキャラで生成
			if (characterData == null)
			{
				RoomCharacterGuest guestChara = roomResourceManager.AddChildChara<RoomCharacterGuest>("Prefabs/Room/Map/RoomCharacter", false);
				guestChara.Create(_useCharacterMax, addCharacterData);
				guestChara.CreateBalloon(RoomCharacterBalloon.eBalloonType.CP);
				// 配置
				guestChara.SetPosFloorNo(mapPosNo);
				_roomCharacter[_useCharacterMax] = guestChara;
				RoomSingleton<RoomMapDataManager>.instance.WaitOff(mapPosNo);
				_charaTalkEventList.Add(_useCharacterMax);
				_useCharacterMax++;
			}
			// カードキャラで生成
			else
			{
				// A card id of 0 or less creates no character and leaves _useCharacterMax
				// unchanged.
				if (characterData.GetCardId() > 0)
				{
					// 登録済みのキャラ。 NPCカードは除外できる。
					MasterCardData.CardData masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(characterData.GetCardId());
					MasterCharaData.CharaData masterCharaData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCharaData.dictionary[(int)masterCardData.charaId];

					// ボイスは読み込んでおく。
					ulong id = comments.GetKey((int)masterCardData.id, (int)MasterCardComments.eEmotion.AI, (int)MasterCardComments.eTiming.KEEP_ALIVE);
					// The card's keep-alive AI comment decides whether this card's and its
					// character's voices are preloaded, and only when RoomUtil.IsVoiceLoad allows
					// it.
					MasterCardComments.CardComments cardComments = comments.Get(id);
					if (cardComments.isVoice == true){
						if (RoomUtil.IsVoiceLoad()) {
							SingletonMonoBehaviour<AudioManager>.instance.LoadCardVoice((int)masterCardData.id);
							SingletonMonoBehaviour<AudioManager>.instance.LoadCharaVoice((int)masterCardData.charaId);
						}
					}

					RoomCharacter chara = roomResourceManager.AddChildChara<RoomCharacter>("Prefabs/Room/Map/RoomCharacter", false);
					chara.Create(_useCharacterMax, characterData, (int)masterCharaData.spineSize, (int)masterCharaData.personality);
					// The balloon type is cast straight from the card attribute value, while
					// guests always get the CP type.
					chara.CreateBalloon((RoomCharacterBalloon.eBalloonType)(int)masterCardData.attribute);

					// 配置
					chara.SetPosFloorNo(mapPosNo);
					_roomCharacter[_useCharacterMax] = chara;
					RoomSingleton<RoomMapDataManager>.instance.WaitOff(mapPosNo);
					_charaTalkEventList.Add(_useCharacterMax);
					_useCharacterMax++;
				}
			}
		}
	}
}	// end of namespce Stage

/*
 * Runs a shared item animation for one of several characters that use the same room item together.
 * Init registers the character on the item and gets the group object from the multi-animation
 * manager; the character in the First position acts as host. Each Update first waits in
 * CheckLoadAnime until this character's animation data is loaded and every group member has
 * reported load end. It then builds the In/Mid/Out clip table once and starts the first clip.
 * Later Updates play one more clip each time the previous one stops, while an optional speech
 * balloon with voice counts down beside it. When no clip is left, the character releases the item
 * and the group and returns to the WaitAI state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Stage.Room;

namespace Stage
{
	// NPCオブジェクトに設定されているアイテムのアニメーション開始
	public class RoomStateCharaItemAnimeMultiRun : RoomStateCharaBase
	{
		// アイテムのアニメーション情報
		private struct PlayAnimeData
		{
			// ランダム番号
			public int _aiNo;
			public string _animeName;
		}

		/// <summary>
		/// PlayItemFirstInit fills this table once per run. A phase whose clip exists neither for
		/// the drawn random number nor for number 0 is left out. A non-empty table is what marks
		/// initialisation as done.
		/// </summary>
		private Dictionary<RoomDefine.eAnime, PlayAnimeData> _playAnimeDic = new Dictionary<RoomDefine.eAnime, PlayAnimeData>();	// この作業で再生されるアニメ

		/// <summary>
		/// Max means nothing is left to play, and PlayItem treats it as the end of the sequence.
		/// </summary>
		private RoomDefine.eAnime _playAnime = RoomDefine.eAnime.Max;								// 現在再生中のアニメ番号
		/// <summary>
		/// Remaining Mid repetitions, read from the group object after loading; PlayItem decrements
		/// it once per Mid clip.
		/// </summary>
		private int _animeCount;
		private RoomItemBase _roomItem;
		private MasterRoomItemExtension.RoomItemExtensionCharaItemVoice _extensionCharaItemVoice;
		/// <summary>
		/// Seconds left before the balloon appears; it is set to -1 once the balloon has been
		/// shown.
		/// </summary>
		float _charaItemVoiceStartWait;
		/// <summary>
		/// Seconds the shown balloon stays visible before this state hides it.
		/// </summary>
		float _charaItemVoiceDrawWait;
		/// <summary>
		/// Set once the animation id is usable, so the random draw and the loop count are reported
		/// to the group only once per run.
		/// </summary>
		private bool _animeLoadEnd;
		private RoomDefine.DirType _itemDirType = RoomDefine.DirType.Max;
		/// <summary>
		/// True for the character in the First position. Only this character draws the random
		/// number, drives the item's own animation and plays item sound effects.
		/// </summary>
		private bool _isHost;

		private RoomMultiAnimationObject _multiAnimeObject;

		// 初期化処理
		public RoomStateCharaItemAnimeMultiRun(RoomCharacter ins) : base(ins)
		{
		}

		// 初期化処理
		public override void Init()
		{
			_animeLoadEnd = false;
			_roomItem = RoomSingleton<RoomItemManager>.instance.GetRoomItem(charaIns.aiParam.itemIndex);	// 使用するアイテム情報を取得

			// アイテムに対してキャラが使用するアニメを開始
			_roomItem.AddUseCharaIndex(charaIns.charaIndex);

			_multiAnimeObject = RoomSingleton<RoomMultiAnimationManager>.instance.GetAnimationObject(charaIns);
			_isHost = RoomMultiAnimationObject.ePosType.First == _multiAnimeObject.SertchCharacterPosType(charaIns);

			// PlayItemFirstInit treats a non-empty table as already initialised, so the table must
			// start empty here.
			_playAnimeDic.Clear();
		}

		// アニメロードが完了しているかチェック
		bool CheckLoadAnime()
		{
			// This block runs until the load succeeds; after that only the group check in
			// PlayItemFirstInit is repeated.
			if( !_animeLoadEnd)
			{
				var master = _roomItem.workItemData._masterAnime;	//使用しているアイテムのアニメ情報
				// Keeps returning false, and so holds Update, until the character can play this
				// item's animation id.
				if( !charaIns.IsEnableAnimationId((int)master.playAnimeId)){
					return false;
				}
				_animeLoadEnd = true;
				int randomNo = -1;
				var masterDetail = _roomItem.workItemData._masterDetail;
				var masterAnime = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemAnime;
				// Only the host draws. Other members keep -1 and later take the group's value or
				// their own AI type.
				if (_isHost)
				{
					if( _roomItem.workItemData._masterItem.IsRandomAnime())
					{
						// ランダムあり
						int randomSum = 0;
						// 前と同じ番号は使わない
						for( int i = 0 ; i < (int)_roomItem.workItemData._masterItem.maxRandomAnime ; i ++)
						{
							// Skips the entry played last time on this same animation id, so the
							// host does not pick it twice in a row.
							if( (int)masterDetail.animeId == _roomItem.oldPlayAnimeId && i == _roomItem.oldRandomAiNo)
							{
								// 同じなのでランダムを無効にする
							}
							else
							{
								randomSum += (int)masterAnime.GetDataFromAnimeId((int)_roomItem.workItemData._masterDetail.animeId, i).randomParam;
							}
						}

						// Weighted draw. Example: weights 3, 5 and 2 with entry 1 excluded give
						// randomSum 5; selectValue 0–2 picks entry 0 and 3–4 picks entry 2. If
						// every weight is zero, Range(0, 0) returns 0, nothing satisfies 0 < 0,
						// and randomNo stays -1.
						int selectValue = UnityEngine.Random.Range(0, randomSum);			// 抽選値
						randomSum = 0;
						for( int i = 0 ; i < (int)_roomItem.workItemData._masterItem.maxRandomAnime ; i ++)
						{
							if( (int)masterDetail.animeId == _roomItem.oldPlayAnimeId && i == _roomItem.oldRandomAiNo)
							{
								// 同じなのでランダムを無効にする
							}
							else
							{
								randomSum += (int)masterAnime.GetDataFromAnimeId((int)_roomItem.workItemData._masterDetail.animeId, i).randomParam;
								if( selectValue < randomSum)
								{
									randomNo = i;
									break;
								}
							}
						}
					}
				}

				// まずループ回数を決める
				var masterAnimeData = masterAnime.GetDataFromAnimeId((int)masterDetail.animeId, 0);
				// Integer Range excludes its upper bound, so adding 1 makes maxLoopNum reachable:
				// min 2 and max 4 give 2, 3 or 4. The range is read from random entry 0.
				int animeLoopCount = UnityEngine.Random.Range( (int)masterAnimeData.minLoopNum , (int)masterAnimeData.maxLoopNum + 1);
				// Reports this member as loaded to the group object, together with its loop count
				// and random number.
				_multiAnimeObject.SetItemAnimeRunLoadEnd(charaIns, animeLoopCount, randomNo);
			}

			// Returns false until every group member is ready and the clip table exists.
			return PlayItemFirstInit();
		}

		// アイテムの初期化
		private bool PlayItemFirstInit()
		{
			// Already initialised on an earlier frame, so the table is built only once per run.
			if( _playAnimeDic.Count >= 1)
			{
				return true;
			}

			bool allEnd = false;
			// Waits until every group member has reached AnimeRunLoadEnd. A failed check and an
			// incomplete group both keep returning false.
			if (!_multiAnimeObject.IsStateCheckAll(charaIns, RoomMultiAnimationObject.eState.AnimeRunLoadEnd, ref allEnd))
			{
				return false;
			}

			if( !allEnd)
			{
				return false;
			}

			// アニメのランダム指定
			int animeDataRandomNo = _multiAnimeObject.GetAnimeDataRandomNo(charaIns);
			int randomNo = 0;
			// A non-negative group value wins; otherwise the character's AI type is used as the
			// random number.
			if( animeDataRandomNo >= 0)
			{
				randomNo = animeDataRandomNo;
			}
			else
			{
				randomNo = (int)charaIns.aiType;
			}


			var masterItemDetail = _roomItem.workItemData._masterDetail;
			// Stored for GetAnimeName and for mirroring the balloon offset in Update.
			_itemDirType = _roomItem.dirType;				// アイテムが向いている方向
			var masterItemAnime = _roomItem.workItemData._masterAnime;

			_playAnimeDic.Clear();
			// The loop count comes from the group object. The next call records the animation id
			// and random number on the item, and the host's next draw in CheckLoadAnime excludes
			// that pair.
			_animeCount = _multiAnimeObject.GetAnimeDataAnimeLoopCount(charaIns);		// ループ回数

			// アニメを検索する
			_roomItem.SetOldAnimeParam((int)masterItemDetail.animeId, randomNo);
			// For each phase, the chosen number is tried first and number 0 is used as a fallback;
			// a phase with neither clip is skipped.
			for(int i = 0 ; i < (int)RoomDefine.eAnime.Max ; i ++)
			{
				PlayAnimeData playAnimeData;
				playAnimeData._aiNo = randomNo;
				playAnimeData._animeName = GetAnimeName(_multiAnimeObject.GetCharaPosType(charaIns), _itemDirType, (int)masterItemAnime.playAnimeId, randomNo, (RoomDefine.eAnime)i);

				if ( !charaIns.spine.IsAnimation(playAnimeData._animeName))
				{
					// 無いので０にして代用してみる
					playAnimeData._aiNo = 0;
					playAnimeData._animeName = GetAnimeName(_multiAnimeObject.GetCharaPosType(charaIns), _itemDirType, (int)masterItemAnime.playAnimeId, playAnimeData._aiNo, (RoomDefine.eAnime)i);

					if ( !charaIns.spine.IsAnimation(playAnimeData._animeName))
					{
						continue;
					}
					
				}

				// 登録
				_playAnimeDic[(RoomDefine.eAnime)i] = playAnimeData;
			}

			// 開始アニメを決める
			_playAnime = RoomDefine.eAnime.Max;
			// The first phase present in enum order becomes the starting clip. If none was found,
			// _playAnime stays Max and PlayItem ends the run.
			for(int i = 0 ; i < (int)RoomDefine.eAnime.Max ; i ++)
			{
				if( _playAnimeDic.ContainsKey((RoomDefine.eAnime)i))
				{
					//あった
					_playAnime = (RoomDefine.eAnime)i;
					break;
				}
			}

			// 声情報の取得
			_extensionCharaItemVoice = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemExtension.GetCharaItemVoice((int)_roomItem.workItemData._masterItem.id, RoomItemSpecialId.SubRoomItemCharaVoice, (int)charaIns.aiType);
			// When there is no entry for this character's AI type, the generic entry under type 0
			// is used.
			if( _extensionCharaItemVoice == null)
			{
				_extensionCharaItemVoice = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemExtension.GetCharaItemVoice((int)_roomItem.workItemData._masterItem.id, RoomItemSpecialId.SubRoomItemCharaVoice, 0);	// 無ければ汎用
			}

			var balloon = charaIns.charaBalloon;
			if( balloon.gameObject.activeSelf)
			{
				// 吹き出し出てたら無効
				_extensionCharaItemVoice = null;
			}

			if( _extensionCharaItemVoice != null)
			{
				// Range(0, 100) gives 0–99, so probability works as a percentage: 30 triggers
				// about three times in ten, 100 always and 0 never.
				if( UnityEngine.Random.Range(0 , 100) < (int)_extensionCharaItemVoice.probability)
				{
					// 発動
					_charaItemVoiceStartWait = (float)_extensionCharaItemVoice.waitForStartTime;
					_charaItemVoiceDrawWait = (float)_extensionCharaItemVoice.drawTime;
					balloon.gameObject.SetActive(false);
				}
				else
				{
					// A failed roll clears the voice entry, so Update and After skip all balloon
					// handling.
					_charaItemVoiceStartWait = 0.0f;
					_charaItemVoiceDrawWait = 0.0f;
					_extensionCharaItemVoice = null;
				}
			}

			// アイテムの開始のアニメを再生
			PlayItem();

			return true;
		}

		/// <summary>
		/// 終了
		/// </summary>
		public override void After()
		{
			if( charaIns == null)
			{
				return;
			}
			// 声情報を出し続けていたら消す
			if( _extensionCharaItemVoice != null)
			{
				// Hides only a balloon this state may have shown; when no voice was chosen, the
				// balloon is left alone.
				var balloon = charaIns.charaBalloon;
				balloon.gameObject.SetActive(false);
			}
		}

		// 更新
		public override void Update()
		{
			// Nothing below runs until loading and group setup have finished.
			if (!CheckLoadAnime())
			{
				// アニメロード完了待ち
				return;
			}

			var balloon = charaIns.charaBalloon;

			// 声の再生処理
			if( _extensionCharaItemVoice != null)
			{
				// 吹き出しが発生したので声カットする
				if( balloon.gameObject.activeSelf && balloon.balloonType == RoomCharacterBalloon.eBalloonType.GIVE_HEART)
				{
					// A heart-giving balloon takes over, and dropping the voice entry keeps this
					// state from hiding or replacing it.
					_extensionCharaItemVoice = null;
				}
				else if( _charaItemVoiceStartWait > 0.0f || _charaItemVoiceDrawWait > 0.0f)
				{
					// An active balloon means the voice text is on screen, so the display time
					// counts down instead of the start delay.
					if( balloon.gameObject.activeSelf)
					{
						//描画中
						_charaItemVoiceDrawWait -= Time.deltaTime;
						if( _charaItemVoiceDrawWait <= 0.0f)
						{
							_charaItemVoiceDrawWait = 0.0f;
							balloon.gameObject.SetActive(false);
						}
					}
					else
					{
						//まだ描画開始していない
						float oldStartWait = _charaItemVoiceStartWait;
						// oldStartWait keeps the value from before this frame's decrement. It is
						// negative only when the balloon was already shown once and then hidden by
						// something else.
						_charaItemVoiceStartWait -= Time.deltaTime;
						if( _charaItemVoiceStartWait <= 0.0f)
						{
							// -1 stops the start delay from counting again; from now on the draw
							// wait drives this branch.
							_charaItemVoiceStartWait = -1.0f;
							var cardData = charaIns.characterData;
							balloon.SetBalloonType((RoomCharacterBalloon.eBalloonType)(int)cardData.GetMasterCard().attribute, null);	// キャラ属性

							balloon.gameObject.transform.localPosition = RoomDefine.BALLOON_POS;
							Vector3 addMove = Vector3.zero;
							// The offset is mirrored in X when the item faces left; for example,
							// posMoveX 20 becomes -20.
							switch( _itemDirType)
							{
							case RoomDefine.DirType.Left:
								addMove = new Vector3(-_extensionCharaItemVoice.posMoveX, _extensionCharaItemVoice.posMoveY);
								break;
							default:
								addMove = new Vector3(_extensionCharaItemVoice.posMoveX, _extensionCharaItemVoice.posMoveY);
								break;
							}
							
							balloon.SetAddMovePos(addMove);

							MasterDataManager masterData = SingletonMonoBehaviour<MasterDataManager>.instance;
							MasterCardComments masterComments = masterData.masterCardComments;
							int charaId = cardData.GetCharaId();
							int useType = _extensionCharaItemVoice.charaCommentUseType;
							int index = _extensionCharaItemVoice.charaCommentIndex;

							// The comment key combines the character id with the entry's use type
							// and index, each narrowed to a byte.
							ulong commentKey = masterComments.GetKey(charaId, (byte)useType, (byte)index);

							string comment = StageUtil.GetCardCommentWithInsert(commentKey);
							// With no comment text, the voice is dropped and the balloon stays
							// hidden.
							if( string.IsNullOrEmpty(comment))
							{
								_charaItemVoiceStartWait = -1.0f;
								_charaItemVoiceDrawWait = 0.0f;
								_extensionCharaItemVoice = null;
							}
							else
							{
								balloon.SetText(comment);
								balloon.gameObject.SetActive(true);
								balloon.SetDepth(RoomSingleton<RoomBalloonManager>.instance.GetDepth());

								// 音声再生
								if( oldStartWait >= 0)
								{
									// The voice plays only on the first showing, when oldStartWait
									// is not negative. If the balloon was hidden elsewhere and
									// shown again, the text reappears without the audio replaying.
									if( RoomUtil.IsSoundPlay()
										 && masterData.masterCardComments.IsVoice(charaId)
										 && RoomUtil.IsVoiceLoad())
									{
										RoomSingleton<RoomVoiceManager>.instance.SetOldVoice(charaIns.charaIndex);//二重再生防止
										SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceChara(charaId, useType, index, true);
									}
								}
							}
						}
					}
				}
			}

			// アニメ終了があるか？
			if( !charaIns.spine.isPlayAnime && !PlayItem())
			{
				// 終了
				_roomItem.RemoveUseCharaIndex(charaIns.charaIndex);	// アイテムに対する使用を解除して終了
				// Reached when the current clip has stopped and PlayItem had nothing left to play.
				// Only the host stops the shared item animation.
				if( _isHost)
				{
					_roomItem.StopAnimation();						// アイテムに対してアニメの停止
				}

				_roomItem.SetAnimeFlagOff(charaIns._aiParam.itemAnimePosNo);	//アイテムのアニメオフ

				// Leaves the group, then frees the map's animation slot for this trigger.
				RoomSingleton<RoomMultiAnimationManager>.instance.Remove(charaIns);
				RoomSingleton<RoomMapDataManager>.instance.AnimeUseOff(charaIns._aiParam.trgNo);
				charaIns.UpdateDepth();
				// Goes back to the looping idle clip before handing control back to the AI.
				charaIns.spine.PlayAnimeEx("anime_9000_000_00_3", true);
				charaIns._aiEventParam.eventType = RoomObjectBase.eAIEvent.WaitAIEvent;	// AI再登録
				if( SingletonMonoBehaviour<WorkDataManager>.instance.roomData.isSpineNewSystem)
				{
					var masterAnimeItem = _roomItem.workItemData._masterAnime;
					charaIns.UnloadAnimation((int)masterAnimeItem.playAnimeId, true);	// アニメのアンロード
				}
				ChangeState(RoomObjectBase.eState.WaitAI);			// ステート移行

				// 声情報を出し続けていたら消す
				if( _extensionCharaItemVoice != null)
				{
					balloon.gameObject.SetActive(false);
				}
			}
		}


		// アイテム再生処理
		public bool PlayItem()
		{
			// Max or a missing phase ends the sequence: the character gets a random move animation
			// type, and false tells Update to finish.
			if( _playAnime == RoomDefine.eAnime.Max || !_playAnimeDic.ContainsKey(_playAnime))
			{
				// 無い
				charaIns.move.ChangeAnimeTypeRandom();
				return false;
			}

			// Keeps the character one depth above the item's current depth for every clip.
			charaIns.spine.SetDepth(_roomItem.nowDepth + 1);

			// Clearing all Spine tracks before In removes whatever the character was playing.
			if( _playAnime == RoomDefine.eAnime.In)
			{
				// 最初なのでまず全てクリア
				charaIns.spine.skeletonAnimation.state.ClearTracks();
			}

			// キャラクターのアニメーション再生
			charaIns.spine.PlayAnime(_playAnimeDic[_playAnime]._animeName, false);

			if( _isHost)
			{
				// アイテムのアニメーション再生
				_roomItem.PlayAnimation(_playAnimeDic[_playAnime]._aiNo, _playAnime, _itemDirType);
			}

			// Plays the current phase, then moves on: In goes to Mid, Mid repeats until
			// _animeCount reaches 0, and Out goes to Max. With _animeCount 2 the order is In, Mid,
			// Mid, Out, and the next call returns false.
			switch( _playAnime)
			{
			case RoomDefine.eAnime.In:
				// Se再生
				PlaySeItem(_roomItem.workItemData, _playAnimeDic[_playAnime]._aiNo, MasterRoomItemAnime.eSe.In);
				_playAnime = RoomDefine.eAnime.Mid;
				break;
			case RoomDefine.eAnime.Mid:
				{
					// Se再生
					PlaySeItem(_roomItem.workItemData, _playAnimeDic[_playAnime]._aiNo, MasterRoomItemAnime.eSe.Mid);
					// A count of 0 or less still plays one Mid before moving to Out.
					_animeCount --;
					if( _animeCount <= 0)
					{
						_playAnime = RoomDefine.eAnime.Out;
					}
				}
				break;
			case RoomDefine.eAnime.Out:
				// Se再生
				PlaySeItem(_roomItem.workItemData, _playAnimeDic[_playAnime]._aiNo, MasterRoomItemAnime.eSe.Out);
				_playAnime = RoomDefine.eAnime.Max;
				break;
			}
			return true;
		}

		//!< アイテムSe再生
		void PlaySeItem(RoomWorkTempItemSetData roomWorkItemData, int aiNo, MasterRoomItemAnime.eSe seType)
		{
			// Group members other than the host stay silent for item sound effects.
			if (!_isHost)
			{
				return;
			}
			if(!RoomUtil.IsSoundPlay())
			{
				return;
			}

			var masterAnimeAi = roomWorkItemData.GetMasterAnimeAi(aiNo);
			// The sound name is read from animeSe, indexed by the phase's sound type, and only
			// when IsAnimeSe reports one.
			if( masterAnimeAi.IsAnimeSe( seType))
			{
				string seName = (string)masterAnimeAi.animeSe[(int)seType];
				_roomItem.PlaySe( seName);
			}
		}

		//!< 名前取得
		string GetAnimeName(RoomMultiAnimationObject.ePosType posType, RoomDefine.DirType itemDirType, int playAnimeId, int charaAiNo, RoomDefine.eAnime anime)
		{
			// The First position uses Right or Left and the Second position uses RightUp or
			// LeftUp, chosen by the item's facing. Any other position falls through to LeftUp.
			switch( posType)
			{
			case RoomMultiAnimationObject.ePosType.First:
				switch( itemDirType)
				{
				case RoomDefine.DirType.Right:
					return RoomUtil.ToAnime(playAnimeId, charaAiNo, anime, RoomDefine.eAnimeDirType.Right); //描画時に反転させている。つまり右側表示
				default:
					return RoomUtil.ToAnime(playAnimeId, charaAiNo, anime, RoomDefine.eAnimeDirType.Left); //描画時に反転させている。つまり左側表示
				}

			case RoomMultiAnimationObject.ePosType.Second:
				switch( itemDirType)
				{
				case RoomDefine.DirType.Right:
					return RoomUtil.ToAnime(playAnimeId, charaAiNo, anime, RoomDefine.eAnimeDirType.RightUp);
				default:
					return RoomUtil.ToAnime(playAnimeId, charaAiNo, anime, RoomDefine.eAnimeDirType.LeftUp);
				}
			}

			// 例外
			return RoomUtil.ToAnime(playAnimeId, charaAiNo, anime, RoomDefine.eAnimeDirType.LeftUp);
		}
	}
}

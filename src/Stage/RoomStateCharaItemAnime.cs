/*
 * Drives a character that is using a room item. It registers on the item and idles until the
 * item's animation set is available. It then picks an AI variant and builds In, Mid and Out
 * animation names for the item's facing. It plays In once, Mid a random number of times, then Out,
 * running each phase on the item with its sound. An optional comment balloon with voice may appear
 * after a delay. When no phase is left, it releases the item, the map slot and (under the new
 * spine system) the animation, and returns to WaitAI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// アイテムと連動ステート.
	/// </summary>
	public class RoomStateCharaItemAnime : RoomStateCharaBase
	{
		/// <summary>
		/// The next phase to play; Max means none is left.
		/// </summary>
		private RoomDefine.eAnime _playAnime = RoomDefine.eAnime.Max;

		private struct PlayAnimeData
		{
			public int _aiNo;
			public string _animeName;
		}
		/// <summary>
		/// Name and variant for each phase; a phase whose animation is not found is left out.
		/// </summary>
		private Dictionary<RoomDefine.eAnime, PlayAnimeData> _playAnimeDic = new Dictionary<RoomDefine.eAnime, PlayAnimeData>();
		private RoomDefine.DirType _itemDirType = RoomDefine.DirType.Max;
		/// <summary>
		/// Mid plays left before moving to Out.
		/// </summary>
		private int _animeCount = 0;
		private RoomItemBase _roomItem = null;
		private MasterRoomItemExtension.RoomItemExtensionCharaItemVoice _extensionCharaItemVoice = null;
		/// <summary>
		/// Seconds until the balloon appears; -1 marks it as already shown.
		/// </summary>
		private float _charaItemVoiceStartWait = 0.0f;
		/// <summary>
		/// Seconds the balloon stays once it is visible.
		/// </summary>
		private float _charaItemVoiceDrawWait = 0.0f;

		/// <summary>
		/// Latch so that PlayItemFirstInit runs only once per entry.
		/// </summary>
		private bool _animeLoadEnd = false;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public RoomStateCharaItemAnime(RoomCharacter ins) : base(ins)
		{
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Init()
		{
			// Reset so that each entry waits for the animation load again.
			_animeLoadEnd = false;
			_roomItem = RoomSingleton<RoomItemManager>.instance.GetRoomItem(
				charaIns.aiParam.itemIndex);
			// Registers the character on the item; Update removes it when the sequence ends.
			_roomItem.AddUseCharaIndex(charaIns.charaIndex);

			// Until the animations can be used, the character idles.
			if (!CheckLoadAnime()) {
				charaIns.spine.PlayAnimeEx("anime_9000_000_00_3", true);
			}
		}

		/// <summary>
		/// Called from Init and from every Update, so a load that completes later still starts the
		/// sequence on that frame.
		/// </summary>
		private bool CheckLoadAnime()
		{
			if (!_animeLoadEnd) {
				
				MasterRoomItemAnime.RoomItemAnime itemAnime = _roomItem.workItemData._masterAnime;				
				if (!charaIns.IsEnableAnimationId(itemAnime.playAnimeId)) {
					return false;
				}
				
				PlayItemFirstInit();
				_animeLoadEnd = true;
			}
			
			return true;
		}

		/// <summary>
		/// アイテムで再生するアニメの初期化.
		/// </summary>
		private void PlayItemFirstInit()
		{
			MasterRoomItemDetail.RoomItemDetail roomItemDetail =
				_roomItem.workItemData._masterDetail;
			MasterRoomItemAnime itemAnimeMaster =
				SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemAnime;
			
			int aiNo = 0;	// 0:基本 1:ランダム１ 2:ランダム２

			//再生するＡIを決める
			if (_roomItem.workItemData._masterItem.IsRandomAnime()) {
				//ランダムで再生するＡＩを決める
				aiNo = 0;	// 0:基本 1:ランダム１ 2:ランダム２
				
				// First pass: sums the variant weights, skipping the variant this item played last
				// time if the anime id matches.
				int totalRandomParam = 0;
				for (int i = 0; i < _roomItem.workItemData._masterItem.maxRandomAnime; ++i) {
					if (roomItemDetail.animeId == _roomItem.oldPlayAnimeId
					    && i == _roomItem.oldRandomAiNo) {
						//すぐ前に再生した物と同じならパスする
						continue;
					}
					totalRandomParam += itemAnimeMaster.GetDataFromAnimeId(
										_roomItem.workItemData._masterDetail.animeId, i).randomParam;
				}
				// Example: weights 50, 30, 20 with variant 1 skipped give a total of 70; a roll of
				// 60 passes 50, reaches 70 and picks variant 2.
				int rand = UnityEngine.Random.Range(0, totalRandomParam);
				totalRandomParam = 0;
				for (int i = 0; i < _roomItem.workItemData._masterItem.maxRandomAnime; ++i) {
					if (roomItemDetail.animeId == _roomItem.oldPlayAnimeId
					    && i == _roomItem.oldRandomAiNo) {
						//すぐ前に再生した物と同じならパスする
						continue;
					}
					// Second pass: uses the same order and the same skip, so the running sums
					// match the first pass.
					totalRandomParam += (int)itemAnimeMaster.GetDataFromAnimeId(
											_roomItem.workItemData._masterDetail.animeId, i).randomParam;
					if (rand < totalRandomParam) {
						aiNo = i;
						break;
					}
				}
			} else {
				//必ず random_param を持っていない
				aiNo = (int)charaIns.aiType;
			}

			_itemDirType = _roomItem.dirType;

			// The reverse flag mirrors the item's facing.
			if (charaIns._aiParam.itemAnimeReverse) {
				_itemDirType = (_itemDirType == RoomDefine.DirType.Left) ? RoomDefine.DirType.Right : RoomDefine.DirType.Left;
			}
			
			MasterRoomItemAnime.RoomItemAnime masterItemAnime =
				itemAnimeMaster.GetDataFromAnimeId(roomItemDetail.animeId, aiNo);
			
			MasterRoomItemAnime.RoomItemAnime itemAnime = _roomItem.workItemData._masterAnime;

			_playAnimeDic.Clear();
			// The upper bound is exclusive, so min 2 and max 4 give 2 to 4 loops.
			_animeCount = UnityEngine.Random.Range(masterItemAnime.minLoopNum, masterItemAnime.maxLoopNum + 1);
			// Recorded so that the next pick can skip this variant.
			_roomItem.SetOldAnimeParam(roomItemDetail.animeId, aiNo);

			PlayAnimeData animeData;
			// A facing other than Left or Right falls back to Left.
			for (int i = 0; i < (int)RoomDefine.eAnime.Max; ++i) {
				animeData._aiNo = aiNo;
				switch (_itemDirType) {
				case RoomDefine.DirType.Left:
				default:
					animeData._animeName = RoomUtil.ToAnime(itemAnime.playAnimeId, aiNo, (RoomDefine.eAnime)i, RoomDefine.eAnimeDirType.Left);
					break;
				case RoomDefine.DirType.Right:
					animeData._animeName = RoomUtil.ToAnime(itemAnime.playAnimeId, aiNo, (RoomDefine.eAnime)i, RoomDefine.eAnimeDirType.Right);
					break;
				}
				// Falls back to variant 0; if that animation is also missing, the phase is left
				// out.
				if (!charaIns.spine.IsAnimation(animeData._animeName)) {
					//ここに来ないはず
					animeData._aiNo = 0;
					switch (_itemDirType) {
					case RoomDefine.DirType.Left:
						animeData._animeName = RoomUtil.ToAnime(itemAnime.playAnimeId, 0, (RoomDefine.eAnime)i, RoomDefine.eAnimeDirType.Left);
						break;
					case RoomDefine.DirType.Right:
						animeData._animeName = RoomUtil.ToAnime(itemAnime.playAnimeId, 0, (RoomDefine.eAnime)i, RoomDefine.eAnimeDirType.Right);
						break;
					}
					if (!charaIns.spine.IsAnimation(animeData._animeName)) {
					    continue;
					}
				}
				_playAnimeDic[(RoomDefine.eAnime)i] = animeData;
			}

			_playAnime = RoomDefine.eAnime.Max;

			// The first phase present, in enum order, becomes the starting phase.
			for (int i = 0; i < (int)RoomDefine.eAnime.Max; ++i) {
				if (_playAnimeDic.ContainsKey((RoomDefine.eAnime)i)) {
					_playAnime = (RoomDefine.eAnime)i;
					break;
				}
			}
			MasterDataManager mdm = SingletonMonoBehaviour<MasterDataManager>.instance;
			// Looks up the voice data for the character's aiType first, then falls back to type 0.
			_extensionCharaItemVoice = mdm.masterRoomItemExtension.GetCharaItemVoice(
				_roomItem.workItemData._masterItem.id, Stage.Room.RoomItemSpecialId.SubRoomItemCharaVoice, (int)charaIns.aiType);
			if (_extensionCharaItemVoice == null) {
				_extensionCharaItemVoice = mdm.masterRoomItemExtension.GetCharaItemVoice(
					_roomItem.workItemData._masterItem.id, Stage.Room.RoomItemSpecialId.SubRoomItemCharaVoice, 0);
			}
			RoomCharacterBalloon characterBalloon = charaIns.charaBalloon;
			// A balloon that is already showing cancels the voice this time.
			if (characterBalloon.gameObject.activeSelf) {
			    _extensionCharaItemVoice = null;
			}
			if (_extensionCharaItemVoice != null) {
				// probability is a percentage: 30 means rolls 0 to 29 out of 0 to 99 show the
				// comment.
				if (UnityEngine.Random.Range(0, 100) < _extensionCharaItemVoice.probability) {
					_charaItemVoiceStartWait = _extensionCharaItemVoice.waitForStartTime;
					_charaItemVoiceDrawWait = _extensionCharaItemVoice.drawTime;
					characterBalloon.gameObject.SetActive(false);
				} else {
					_charaItemVoiceStartWait = 0.0f;
					_charaItemVoiceDrawWait = 0.0f;
					_extensionCharaItemVoice = null;
				}
			}

			// Starts the first phase at once.
			PlayItem();
		}

		/// <summary>
		/// 抜ける時の処理.
		/// </summary>
		public override void After() {
			if (charaIns == null) {
				return;
			}
			// The balloon is hidden only when this state's voice is still active.
			if (_extensionCharaItemVoice != null) {
				RoomCharacterBalloon characterBalloon = charaIns.charaBalloon;
				characterBalloon.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// 更新.
		/// </summary>
		public override void Update()
		{
			if (!CheckLoadAnime()) {
				return;
			}
			RoomCharacterBalloon balloon = charaIns.charaBalloon;
			if (_extensionCharaItemVoice != null) {
				// A GIVE_HEART balloon takes over and cancels the comment.
				if (balloon.gameObject.activeSelf && balloon.balloonType == RoomCharacterBalloon.eBalloonType.GIVE_HEART) {
					_extensionCharaItemVoice = null;
				} else 
				if (_charaItemVoiceStartWait > 0.0f || _charaItemVoiceDrawWait > 0.0f) {
					// A visible balloon means the comment is showing, so its draw time counts
					// down.
					if (balloon.gameObject.activeSelf) {
						_charaItemVoiceDrawWait -= UnityEngine.Time.deltaTime;
						if (_charaItemVoiceDrawWait <= 0.0f) {
							_charaItemVoiceDrawWait = 0.0f;
							balloon.gameObject.SetActive(false);
						}
					} else {
						// oldWait is -1 once the comment has fired, so a re-shown balloon does not
						// replay the voice.
						float oldWait = _charaItemVoiceStartWait;
						_charaItemVoiceStartWait -= UnityEngine.Time.deltaTime;
						if (_charaItemVoiceStartWait <= 0.0f) {
							_charaItemVoiceStartWait = -1.0f;
							RoomCharacterData characterData = charaIns.characterData;
							balloon.SetBalloonType((RoomCharacterBalloon.eBalloonType)(int)characterData.GetMasterCard().attribute, null);
							balloon.transform.localPosition = (Vector3)RoomDefine.BALLOON_POS;
							Vector3 posAdd;
							// Facing Left mirrors the horizontal offset.
							switch (_itemDirType) {
							case RoomDefine.DirType.Left:
								posAdd = new Vector3(-_extensionCharaItemVoice.posMoveX, _extensionCharaItemVoice.posMoveY);
								break;
							case RoomDefine.DirType.Right:
							default:
								posAdd = new Vector3(_extensionCharaItemVoice.posMoveX, _extensionCharaItemVoice.posMoveY);
								break;
							}
							balloon.SetAddMovePos(posAdd);
							
							MasterDataManager mdm = SingletonMonoBehaviour<MasterDataManager>.instance;
							MasterCardComments comments = mdm.masterCardComments;
							int charaId = characterData.GetCharaId();
							byte commetUseType = (byte)(int)_extensionCharaItemVoice.charaCommentUseType;
							byte commentIndex = (byte)(int)_extensionCharaItemVoice.charaCommentIndex;
							// The comment key is built from the character id, the use type and the
							// index.
							ulong commentKey = comments.GetKey(charaId, commetUseType, commentIndex);
							string commentText = StageUtil.GetCardCommentWithInsert(commentKey);
							// Empty text cancels the comment without showing the balloon.
							if (String.IsNullOrEmpty(commentText)) {
								_charaItemVoiceStartWait = -1.0f;
								_charaItemVoiceDrawWait = 0.0f;
								_extensionCharaItemVoice = null;
							} else {
								balloon.SetText(commentText);
								balloon.gameObject.SetActive(true);
								balloon.SetDepth(RoomSingleton<RoomBalloonManager>.instance.GetDepth());
								
								// The voice plays only on first display, with sound on, a voiced
								// character and voice data loaded.
								if (oldWait >= 0.0f 
								    && RoomUtil.IsSoundPlay()
								    && comments.IsVoice(charaId)
								    && RoomUtil.IsVoiceLoad()) {
								    RoomSingleton<RoomVoiceManager>.instance.SetOldVoice(charaIns.charaIndex);
								    SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceChara(charaId, commetUseType, commentIndex, true);
								}
							}
						}
					}
				}
			}

			// Each time an animation ends, PlayItem advances the phase; false means the sequence
			// is over.
			if (!charaIns.spine.isPlayAnime && !PlayItem()) {
				_roomItem.RemoveUseCharaIndex(charaIns.charaIndex);
				_roomItem.StopAnimation();
				_roomItem.SetAnimeFlagOff(charaIns._aiParam.itemAnimePosNo);
				RoomSingleton<RoomMapDataManager>.instance.AnimeUseOff(charaIns._aiParam.trgNo);
				charaIns.UpdateDepth();
				charaIns.spine.PlayAnimeEx("anime_9000_000_00_3", true);
				charaIns._aiEventParam.eventType = RoomObjectBase.eAIEvent.WaitAIEvent;
				{
					// Unloading happens only under the new spine system.
					if (SingletonMonoBehaviour<WorkDataManager>.instance.roomData.isSpineNewSystem) {
						MasterRoomItemAnime.RoomItemAnime itemAnime = _roomItem.workItemData._masterAnime;
						charaIns.UnloadAnimation(itemAnime.playAnimeId, true);
					}
				}
				ChangeState(RoomObjectBase.eState.WaitAI);
				if (_extensionCharaItemVoice != null) {
					balloon.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// アイテムを再生する.
		/// </summary>
		public bool PlayItem()
		{
			// A missing phase ends the sequence; if Mid is absent, it ends after In.
			if (_playAnime == RoomDefine.eAnime.Max || !_playAnimeDic.ContainsKey(_playAnime)) {
				charaIns.move.ChangeAnimeTypeRandom();
				return false;
			}

			// 一つ後ろのデプスを参照にする.
			charaIns.spine.SetDepth(_roomItem.nowDepth + 1);
			charaIns.spine.PlayAnime(_playAnimeDic[_playAnime]._animeName, false);
			_roomItem.PlayAnimation(_playAnimeDic[_playAnime]._aiNo, _playAnime, _itemDirType);

			switch (_playAnime) {
			case RoomDefine.eAnime.In:
				PlaySeItem(_roomItem.workItemData, _playAnimeDic[_playAnime]._aiNo,
				           MasterRoomItemAnime.eSe.In);
				// In plays once.
				_playAnime = RoomDefine.eAnime.Mid;
				break;
			case RoomDefine.eAnime.Mid:
				PlaySeItem(_roomItem.workItemData, _playAnimeDic[_playAnime]._aiNo,
				           MasterRoomItemAnime.eSe.Mid);
				// Example: a count of 3 plays Mid three times; a count of 0 still plays it once,
				// because the decrement follows the play.
				--_animeCount;
				if (_animeCount <= 0) {
					_playAnime = RoomDefine.eAnime.Out;
				}
				break;
			case RoomDefine.eAnime.Out:
				PlaySeItem(_roomItem.workItemData, _playAnimeDic[_playAnime]._aiNo,
				           MasterRoomItemAnime.eSe.Out);
				// Out is the last phase; the next call returns false.
				_playAnime = RoomDefine.eAnime.Max;
				break;
			}
			
			return true;
		}
		
		/// <summary>
		/// SE指定したアニメを再生する.
		/// </summary>
		private void PlaySeItem(RoomWorkTempItemSetData roomWorkItemData, int aiNo,
		                        MasterRoomItemAnime.eSe seType)
		{
			if (!RoomUtil.IsSoundPlay()) {
				return;
			}

			MasterRoomItemAnime.RoomItemAnime roomItemAnime = roomWorkItemData.GetMasterAnimeAi(aiNo);
			// Plays only if this variant defines a sound for the phase.
			if (roomItemAnime.IsAnimeSe(seType)) {
				string seName = (string)roomItemAnime.animeSe[(int)seType];
				_roomItem.PlaySe(seName);
			}
		}
	}
}

/*
 * Drives one character in a room scene as a state machine built on RoomObjectBase. EntryStateExec
 * registers a handler object per state, and the public Run* and Set* methods move the character
 * between those states. RunAction and RunAIEvent are the decision points that choose between
 * waiting, walking, playing animations, item animations and talk events. Item use goes through
 * SearchAnimePos, which fills _animePos from the shared _roomRoot search and the map's wait flags;
 * SetAIItem then picks one candidate and marks the item and floor as in use. The reset and force
 * methods undo those marks. Most branches also check TempData's multi-animation flag and
 * WorkDataManager's isSpineNewSystem flag.
 */
using Spine;
using System.Collections.Generic;
using System;

namespace Stage
{
	public class RoomCharacter : RoomObjectBase
	{
		/// <summary>
		/// Local offset of the idol present icon relative to the character; SetIdolPresent applies
		/// it after the icon's own SetParam call.
		/// </summary>
		public static readonly UnityEngine.Vector2 IDOL_PRESENT_ICON_POS = new UnityEngine.Vector2(30,130);//以前のアイコン位置
		public RoomObjectBase.eState state
		{
			// Reads the state stored in the base class's _aiParam, so it reflects the last
			// ChangeState or the direct _aiParam.state writes made in this class.
			get { return _aiParam.state; }
		}

		public RoomDefine.eAiType aiType
		{
			get { return _aiType; }
			protected set { _aiType = value; }
		}

		public SpineAnimation spine
		{
			get { return _spine; }
			protected set { _spine = value; }
		}

		public int charaIndex
		{
			get { return _charaIndex; }
			protected set { _charaIndex = value; }
		}

		public RoomCharacterData characterData
		{
			get { return _characterData; }
			protected set { _characterData = value; }
		}
        public int cardID
        {
            // Reads the card id from _characterData on every call, so it needs Create to have run
            // first.
            get { return _characterData.GetCardId(); }
        }

        public int floorNo
		{
			get { return _floorNo; }
			set { _floorNo = value; }
		}

		public RoomRoot roomRoot
		{
			get { return _roomRoot; }
		}

		public List<animPosData> animePos
		{
			get { return _animePos; }
		}

		public List<string> animeList
		{
			get { return _animeList; }
		}

		public ulong oldVoiceKey
		{
			get { return _oldVoiceKey; }
			protected set { _oldVoiceKey = value; }
		}

		public RoomCharacterBalloon charaBalloon
		{
			get { return _charaBalloon; }
		}

		public int baseDepth
		{
			get { return _baseDepth; }
		}

		public int spineSize
		{
			get { return _spineSize;}
			protected set { _spineSize = value; }
		}

		protected RoomCharacterAiRandom aiRnadom
		{
			get { return _aiRnadom; }
		}

		public RoomCharacterMove move
		{
			get { return _move; }
			protected set { _move = value; }
		}

		public RoomIdolPresent idolPresent
		{
			get { return _idolPresent; }
		}

		public RoomIdolPresentIcon idolPresentIcon
		{
			get { return _idolPresentIcon; }
		}

		private RoomDefine.eAiType _aiType;
		private SpineAnimation _spine;
		private int _charaIndex;
		private RoomCharacterData _characterData;
		private int _floorNo;

		/// <summary>
		/// Item animation candidates, cleared and refilled by SearchAnimePos and
		/// SearchAnimePosItemIndex and read by SetAIItem, which picks one entry at random.
		/// </summary>
		private List<animPosData> _animePos = new List<animPosData>();
		/// <summary>
		/// Queue of animation names consumed from the front by RunAIEventAnimeList.
		/// </summary>
		private List<string> _animeList = new List<string>();

		/// <summary>
		/// Key returned by the previous PlayVoice call and passed back into the next one; a
		/// returned 0 means no voice was played.
		/// </summary>
		private ulong _oldVoiceKey;

		private RoomCharacterBalloon _charaBalloon;

		private int _baseDepth;
		private int _spineSize;

		/// <summary>
		/// Random picker that RunAction uses to choose the next behaviour; CheckCommonWaitChange
		/// switches it to Run mode.
		/// </summary>
		private RoomCharacterAiRandom _aiRnadom = new RoomCharacterAiRandom();
		private RoomCharacterMove _move;

		private RoomIdolPresent _idolPresent;
		private RoomIdolPresentIcon _idolPresentIcon;

		/// <summary>
		/// Shared search buffer: each SearchRange call overwrites roomCanMoveNo and roomCanMoveNum,
		/// so those results must be read before the next search on this character.
		/// </summary>
		private RoomRoot _roomRoot = new RoomRoot();

		/// <summary>
		/// Sound load number for the current item animation, set by SetAIItem and SetMultiAnime and
		/// used when the spine "se" event fires.
		/// </summary>
		private int _seLoadNo;

		/// <summary>
		/// Registers one handler per state, then enters StartWait; StartCommonLoad later moves the
		/// character on from there.
		/// </summary>
		protected override void EntryStateExec()
		{
			EntryState( RoomObjectBase.eState.StartWait, new RoomStateEmpty() );
			EntryState(RoomObjectBase.eState.CommonLoadStart, new RoomStateCharaCommonLoadStart(this));
			EntryState( RoomObjectBase.eState.WaitAI, new RoomStateCharaWaitAI( this ) );
			EntryState( RoomObjectBase.eState.Wait,	new RoomStateCharaWait(	this ) );
			EntryState(RoomObjectBase.eState.Walk, new RoomStateCharaWalk(this));
			EntryState(RoomObjectBase.eState.EscapeWalk, new RoomStateCharaEscapeWalk(this));
			EntryState( RoomObjectBase.eState.Animation, new RoomStateCharaAnimation( this ) );
			EntryState( RoomObjectBase.eState.Voice, new RoomStateCharaVoice( this ) );
			EntryState( RoomObjectBase.eState.Touch, new RoomStateCharaTouch( this ) );
			EntryState( RoomObjectBase.eState.AnimeList, new RoomStateCharaAnimeList( this ) );
			EntryState( RoomObjectBase.eState.ItemAnime, new RoomStateCharaItemAnime( this ) );
			// The flag is read only here at registration, so the two multi-animation states exist
			// only if multi-animation was enabled when the character was set up.
			if (SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
			{
				EntryState(RoomObjectBase.eState.ItemAnimeMultiWait, new RoomStateCharaItemAnimeMultiWait(this));
				EntryState(RoomObjectBase.eState.ItemAnimeMultiRun, new RoomStateCharaItemAnimeMultiRun(this));
			}
			EntryState( RoomObjectBase.eState.ItemMove, new RoomStateCharaItemMove( this ) );
			EntryState( RoomObjectBase.eState.MoveHand, new RoomStateCharaMoveHand( this ) );
			EntryState( RoomObjectBase.eState.CharaMove, new RoomStateCharaMove( this ) );
			EntryState( RoomObjectBase.eState.CharaMoveEnd, new RoomStateCharaMoveEnd( this ) );
			EntryState( RoomObjectBase.eState.CharaPanicMove, new RoomStateCharaPanicMove( this ) );
			EntryState( RoomObjectBase.eState.CharaPanicMoveEnd, new RoomStateCharaPanicMoveEnd( this ) );
			EntryState( RoomObjectBase.eState.CharaGivePresentStartWait, new RoomStateCharaGivePresentStartWait( this ) );
			EntryState( RoomObjectBase.eState.CharaGivePresent, new RoomStateCharaGivePresent( this ) );
			EntryState( RoomObjectBase.eState.CharaGivePresentEndWait, new RoomStateCharaGivePresentEndWait( this ) );
			EntryState( RoomObjectBase.eState.IdolPresentWait, new RoomStateCharaIdolPresentWait( this ) );
			EntryState( RoomObjectBase.eState.IdolPresentRun, new RoomStateCharaIdolPresentRun( this ) );

			ChangeState( RoomObjectBase.eState.StartWait );
		}

		/// <summary>
		/// Once the random AI is in Run mode this does nothing; until then it switches to Run as
		/// soon as animation id 9100 is reported usable for this character's spine size.
		/// </summary>
		protected virtual void CheckCommonWaitChange()
		{
			if( _aiRnadom.mode == RoomCharacterAiRandom.Mode.Run )
			{
				return;
			}

			if( IsEnableAnimationId( 9100 ) )
			{
				_aiRnadom.SetMode( RoomCharacterAiRandom.Mode.Run );
			}
		}

		/// <summary>
		/// Filter passed to LoadCharacterAnimation that decides whether an animation entry is
		/// created for this character. Basic animations are kept when their AI type is 0 or equals
		/// the character's. Item animations flagged isItemRandom are always kept. Other animations
		/// are kept only when their AI type matches the character's. A type-0 animation is also
		/// kept, unless the character's own typed variant is already in createTable.
		/// </summary>
		private bool CreateAnimationEnableCallback(string animeName, HashSet<string> createTable, object characterObject )
		{
			RoomCharacter character = characterObject as RoomCharacter;

			int animeId = RoomUtil.GetAnimationValue(animeName, RoomDefine.eAnimeNumType.AnimeNo);
			int aiType = RoomUtil.GetAnimationValue(animeName, RoomDefine.eAnimeNumType.AiType);

			//基礎アニメ
			if (SpineDefine.IsBasicAnime(animeId))
			{
				if (aiType == 0 || aiType == (int)character.aiType)
				{
					return true;
				}

				return false;
			}

			int anime = RoomUtil.GetAnimationValue(animeName, RoomDefine.eAnimeNumType.AnimeType);
			int dir = RoomUtil.GetAnimationValue(animeName, RoomDefine.eAnimeNumType.DirType);

			var masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			MasterRoomItemAnime.RoomItemAnime masterAnime = masterDataManager.masterRoomItemAnime.GetDataFromAnimeId(RoomUtil.AnimeNoToAnimeIdx(animeId), aiType);
			if (masterAnime.isItemRandom)
			{
				return true;
			}

			// A character of Normal AI type never takes an item animation restricted to a nonzero
			// AI type.
			if( aiType != 0
			&&	character.aiType == RoomDefine.eAiType.Normal)
			{
				return false;
			}

			if( (int)character.aiType != aiType )
			{
				// Example: the character has AI type 2 and the entry has AI type 0. The name is
				// rebuilt with AI type 2; if that variant is already in createTable, the generic
				// one is skipped so only the typed one is created.
				if( aiType == 0 )
				{
					string anime1 = RoomUtil.ToAnime( animeId, (int)character.aiType, (RoomDefine.eAnime)anime, (RoomDefine.eAnimeDirType)dir );
					if(createTable.Contains(anime1))
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Cancels an item animation in progress and returns the character to WaitAI. It releases
		/// the item's position flag, the multi-animation registration and the map floor's anime
		/// use. It also reloops the default animation and frees the item's animation data. States
		/// that are not item states are left untouched.
		/// </summary>
		public void ResetItemAnime()
		{
			if (SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
			{
				switch (_aiParam.state)
				{
					case RoomObjectBase.eState.ItemAnimeMultiWait:
						{
							// In the multi wait state the balloon stays as it is, and the
							// character's index is not removed from the item's users; item sound
							// is not stopped here either.
							RoomItemBase setItem = RoomSingleton<RoomItemManager>.instance.GetRoomItem(_aiParam.itemIndex);
							setItem.StopAnimation();
							setItem.SetAnimeFlagOff(_aiParam.itemAnimePosNo);

							RoomSingleton<RoomMultiAnimationManager>.instance.Remove(this);

							RoomSingleton<RoomMapDataManager>.instance.AnimeUseOff(_aiParam.trgNo);
							UpdateDepth();
							_spine.PlayAnimeEx("anime_9000_000_00_3", true);
							_aiEventParam.eventType = RoomObjectBase.eAIEvent.WaitAIEvent;
							ChangeState(RoomObjectBase.eState.WaitAI);

							// The unload reads the item's playAnimeId after the state change, so
							// setItem has to stay valid through this branch.
							UnloadAnimation((int)setItem.workItemData._masterAnime.playAnimeId, true); //※やめるときにアニメ解放

							break;
						}
					case RoomObjectBase.eState.ItemAnime:
					case RoomObjectBase.eState.ItemAnimeMultiRun:
						{
							_charaBalloon.gameObject.SetActive(false);
							RoomItemBase setItem = RoomSingleton<RoomItemManager>.instance.GetRoomItem(_aiParam.itemIndex);
							setItem.RemoveUseCharaIndex(_charaIndex);
							setItem.StopAnimation();
							setItem.StopSe();
							setItem.SetAnimeFlagOff(_aiParam.itemAnimePosNo);

							RoomSingleton<RoomMultiAnimationManager>.instance.Remove(this);

							RoomSingleton<RoomMapDataManager>.instance.AnimeUseOff(_aiParam.trgNo);
							UpdateDepth();
							_spine.PlayAnimeEx("anime_9000_000_00_3", true);
							_aiEventParam.eventType = RoomObjectBase.eAIEvent.WaitAIEvent;
							ChangeState(RoomObjectBase.eState.WaitAI);

							UnloadAnimation((int)setItem.workItemData._masterAnime.playAnimeId, true); //※やめるときにアニメ解放

							break;
						}
				}
			}
			else
			{
				// With multi-animation disabled, only the ItemAnime state is reset, and item sound
				// is not stopped.
				if (_aiParam.state == RoomObjectBase.eState.ItemAnime)
				{
					_charaBalloon.gameObject.SetActive(false);
					RoomItemBase setItem = RoomSingleton<RoomItemManager>.instance.GetRoomItem(_aiParam.itemIndex);
					setItem.RemoveUseCharaIndex(_charaIndex);
					setItem.StopAnimation();
					setItem.SetAnimeFlagOff(_aiParam.itemAnimePosNo);
					RoomSingleton<RoomMapDataManager>.instance.AnimeUseOff(_aiParam.trgNo);
					UpdateDepth();
					_spine.PlayAnimeEx("anime_9000_000_00_3", true);
					_aiEventParam.eventType = RoomObjectBase.eAIEvent.WaitAIEvent;
					ChangeState(RoomObjectBase.eState.WaitAI);

					UnloadAnimation((int)setItem.workItemData._masterAnime.playAnimeId, true); //※やめるときにアニメ解放
				}
			}
		}

		/// <summary>
		/// Abandons walking toward an item and returns to WaitAI. The item's position flag, user
		/// index and map anime use are released only when the stored position number is within the
		/// item's animation positions and its playAnimeId is nonzero; otherwise only the state is
		/// reset.
		/// </summary>
		public void ResetItemMove()
		{
			if(_aiParam.state == RoomObjectBase.eState.ItemMove)
			{
				RoomItemBase ite = RoomSingleton<RoomItemManager>.instance.GetRoomItem(_aiParam.itemIndex);

				if (_aiParam.itemAnimePosNo >= ite.workItemData._masterAnime.animePos.Count)
				{
					ChangeStateWaitAIAndEvent();
					return;
				}

				if ((int)ite.workItemData._masterAnime.playAnimeId == 0)
				{
					ChangeStateWaitAIAndEvent();
					return;
				}

				if (SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
				{
					RoomSingleton<RoomMultiAnimationManager>.instance.Remove(this);
				}

				UnloadAnimation((int)ite.workItemData._masterAnime.playAnimeId, true); //※やめるときにアニメ解放

				ite.RemoveUseCharaIndex(_charaIndex);
				ite.SetAnimeFlagOff(_aiParam.itemAnimePosNo);
				RoomSingleton<RoomMapDataManager>.instance.AnimeUseOff(_aiParam.trgNo);
				_aiEventParam.eventType = RoomObjectBase.eAIEvent.WaitAIEvent;
				ChangeState(RoomObjectBase.eState.WaitAI);
			}
		}

		/// <summary>
		/// Shared exit for ResetItemMove's early returns: marks the event as WaitAIEvent, then
		/// enters WaitAI.
		/// </summary>
		private void ChangeStateWaitAIAndEvent()
		{
			_aiEventParam.eventType = RoomObjectBase.eAIEvent.WaitAIEvent;
			ChangeState(RoomObjectBase.eState.WaitAI);
        }

		/// <summary>
		/// Must run before any other member that uses _spine or _move. The spine is initialised
		/// with the manager's resource manager before the character's sprite is applied. The
		/// animation event hook is installed, and _move is built from the same spine, AI type and
		/// size.
		/// </summary>
		public virtual void Create(int charaIndex, RoomCharacterData characterData, int spineSize, int aiType)
		{
			_charaIndex = charaIndex;
			_characterData = characterData;
			_aiType = (RoomDefine.eAiType)aiType;
			_spineSize = spineSize;

			_spine = gameObject.GetComponent<SpineAnimation>();
			_spine.Init(RoomSingleton<RoomCharacterManager>.instance.spineResouceManager);
			_spine.ChangeSpriteCharacter( _characterData.GetCardId(), spineSize );
			_spine.SetAnimeEventDelegate(SetEventDelegate);

			_move = new RoomCharacterMove(_spine, _aiType, _spineSize);

			_spine.PlayAnime( "anime_9000_000_00_3", true );
		}

		/// <summary>
		/// Only the first call takes effect. The icon is created as a hidden child with the loaded
		/// present prefab inside it. Its position is set after SetParam, so IDOL_PRESENT_ICON_POS
		/// is the final local position.
		/// </summary>
		public void SetIdolPresent( RoomIdolPresent idolPresent )
		{
            if(_idolPresent != null) return;

			_idolPresent = idolPresent;
			//アイドルプレゼントアイコンを生成s
			_idolPresentIcon = RoomIdolPresentIcon.CreateObject(this.gameObject).GetComponent<RoomIdolPresentIcon>();
			_idolPresentIcon.Init(NGUITools.AddChild(_idolPresentIcon.gameObject, SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("Anime/Room/pf_fl_rom_iconPresent_00") as UnityEngine.GameObject));
			_idolPresentIcon.SetParam();	//位置調整
			_idolPresentIcon.transform.localPosition = IDOL_PRESENT_ICON_POS;
			_idolPresentIcon.gameObject.SetActive(false);
		}

        //初登場かどうかを調べるIDOLPRESENT
        public bool IsIdolPresentReceiveEnable()
        {
            // Without an idol present assigned this is always false.
            if (this._idolPresent == null) return false;
            else return _idolPresent.IsReceiveEnable();
        }


        //ItemからIDOLPRESENT演出を開始する
        public void RunCharaIdolPresentRun()
        {
			// Runs only when the character is already waiting in IdolPresentWait; in any other
			// state the call is ignored.
			if(state != RoomObjectBase.eState.IdolPresentWait) return;
			ChangeState(RoomObjectBase.eState.IdolPresentRun);
        }


        /// <summary>
        /// Spine event hook installed in Create. Only events named "se" are handled; their string
        /// is played with the sound load number of the current item animation.
        /// </summary>
        protected void SetEventDelegate(AnimationState state, int trackIndex, Event e)
		{
			switch (e.Data.name)
			{
				case "se":
					RoomUtil.PlayRoomSeAnime( e.String, _seLoadNo );
					break;
			}
		}

		/// <summary>
		/// Creates the balloon hidden at BALLOON_POS and registers it with the balloon manager.
		/// ResetItemAnime, the talk events and ChangeGiveHeartUIMode use _charaBalloon without a
		/// null check, so this must run first.
		/// </summary>
		public void CreateBalloon(RoomCharacterBalloon.eBalloonType balloonType )
		{
			_charaBalloon = RoomUtil.AddChildGetComponent<RoomCharacterBalloon>(gameObject, "Prefabs/Room/Parts/RoomCharacterBalloon", false);
			_charaBalloon.gameObject.SetActive(false);
			_charaBalloon.SetBalloonType(balloonType);
			_charaBalloon.transform.localPosition = RoomDefine.BALLOON_POS;
			RoomSingleton<RoomBalloonManager>.instance.Entry(_charaBalloon);
		}

		public void StartCommonLoad()
		{
			// Ignored unless the character is still in StartWait, so repeated calls load only
			// once.
			if(state != RoomObjectBase.eState.StartWait) return;
			ChangeState(RoomObjectBase.eState.CommonLoadStart);
		}

		/// <summary>
		/// Fills _animePos with every item animation slot the character could use within the given
		/// search cost, and returns whether any was found. The current floor is flagged as waiting
		/// during the search and unflagged at the end. A candidate floor must be flagged as waiting
		/// and carry anime data. Its item slot must be free, not in a level-up, allowed for this AI
		/// type and, outside the new spine system, loadable for this spine size.
		/// </summary>
		public virtual bool SearchAnimePos(bool posCheck = true, int searchCost = 8)
		{
			var mapManager = RoomSingleton<RoomMapDataManager>.instance;
			RoomSingleton<RoomMapDataManager>.instance.WaitOn( _floorNo );
			_roomRoot.SearchRange( _floorNo, searchCost ); // ここのサーチで結果が変わるのはマルチアニメーションOFF対応・ONに向けた手当では変えようがないです
			_animePos.Clear();

			bool isMultiEnable = false;
			if( SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
			{
				var roomDataManager = RoomSingleton<RoomDataManager>.instance;
				RoomIdolPresent roomIdolPresent = roomDataManager.roomIdolPresent;
				int cardCount = RoomSingleton<RoomDataManager>.instance.cardIDList.Count;
				bool isIdolPresent = roomIdolPresent != null && roomIdolPresent.IsReceiveEnable();
				// Multi-type item animations are allowed only with enough cards in the room.
				// Example: with 2 cards and no receivable idol present this is true; with 2 cards
				// and a receivable present it is false; with 3 cards and a receivable present it
				// is true.
				isMultiEnable = (cardCount >= 2 && !isIdolPresent) || (cardCount >= 3 && isIdolPresent);
			}

			for( int i = 0; i < _roomRoot.roomCanMoveNum; i++ )
			{
				if( mapManager.IsWait( _roomRoot.roomCanMoveNo[i] )==false )
				{
					continue;
				}

				if( posCheck == true )
				{
					// With posCheck the character's own floor is excluded, so only slots it would
					// walk to are listed.
					if( this._floorNo == _roomRoot.roomCanMoveNo[i] )
					{
						continue;	//開始aiterを確認
					}
				}

				//アニメの座標候補を探す。
				if( mapManager.IsAnime( _roomRoot.roomCanMoveNo[i] ) )
				{
					var anime = mapManager.GetRoomMapAnimeData( _roomRoot.roomCanMoveNo[i] );
					var animeList = anime.animeDataList;

					var itemMgr = RoomSingleton<RoomItemManager>.instance;

					for( int ii = 0; ii < animeList.Count; ii++ )
					{																//アイテムの空き
						var roomItem			= itemMgr.GetRoomItem( animeList[ii]._itemIndex );
						var roomItemAnime		= roomItem.workItemData;
						var masterAnime			= roomItemAnime._masterAnime;
						int masterAnimeIdx;
						if( SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
						{
							if( !isMultiEnable && masterAnime.animeReverseType == RoomDefine.eAnimeReverseType.Multi )
							{
								continue;
							}
							masterAnimeIdx		= (int)masterAnime.playAnimeId;
						}
						else
						{
							if( masterAnime != null && masterAnime.animeReverseType == RoomDefine.eAnimeReverseType.Multi )
							{
								continue;
							}
							masterAnimeIdx = (int)roomItemAnime._masterAnime.playAnimeId;
						}
						var masterItem			= roomItemAnime._masterItem;

						if( !SingletonMonoBehaviour<WorkDataManager>.instance.roomData.isSpineNewSystem &&
							!this.spine.IsEnableAnimationId( masterAnimeIdx, _spineSize ) )
						{
							continue;
						}

						if (roomItem.IsAnimeFlag( animeList[ii]._itemAnimePosNo ))
						{
							continue; //既に使用されている場合は除外
						}
						if (roomItem.IsNowLevelUp())
						{
							continue; //レベルアップ演出中の場合も除外
						}
						//キャラのAI値に限定したアイテムの探索
						if ( masterItem.IsEnableAnime( _aiType ) )
						{
							var posData			= new animPosData();
							posData.floorNo		= _roomRoot.roomCanMoveNo[i];
							posData.animeData	= animeList[ii];
							_animePos.Add( posData );
							continue;
						}
					}
				}
			}
			RoomSingleton<RoomMapDataManager>.instance.WaitOff( _floorNo );
			return _animePos.Count == 0 ? false : true;
		}
		/// <summary>
		/// Same filters as SearchAnimePos, but without the multi-type check, and it looks for one
		/// specific item index and position number. At most one entry ends up in _animePos, and the
		/// search returns true as soon as that slot is found.
		/// </summary>
		public virtual bool SearchAnimePosItemIndex(int searchItemIndex, int searchItemAnimePosNo, bool posCheck = true, int searchCost = 8)
		{
			var mapManager = RoomSingleton<RoomMapDataManager>.instance;
			RoomSingleton<RoomMapDataManager>.instance.WaitOn(_floorNo);
			_roomRoot.SearchRange(_floorNo, searchCost); // ここのサーチで結果が変わるのはマルチアニメーションOFF対応・ONに向けた手当では変えようがないです
			_animePos.Clear();
			for (int i = 0; i < _roomRoot.roomCanMoveNum; i++)
			{
				if (mapManager.IsWait(_roomRoot.roomCanMoveNo[i]) == false)
				{
					continue;
				}

				if (posCheck == true)
				{
					if (this._floorNo == _roomRoot.roomCanMoveNo[i])
					{
						continue;   //開始aiterを確認
					}
				}

				//アニメの座標候補を探す。
				if (mapManager.IsAnime(_roomRoot.roomCanMoveNo[i]))
				{
					var anime = mapManager.GetRoomMapAnimeData(_roomRoot.roomCanMoveNo[i]);
					var animeList = anime.animeDataList;

					var itemMgr = RoomSingleton<RoomItemManager>.instance;

					for (int ii = 0; ii < animeList.Count; ii++)
					{                                                               //アイテムの空き
						var roomItem			= itemMgr.GetRoomItem(animeList[ii]._itemIndex);
						var roomItemAnime		= roomItem.workItemData;
						int masterAnimeIdx		= (int)roomItemAnime._masterAnime.playAnimeId;
						var masterItem			= roomItemAnime._masterItem;

						if( !SingletonMonoBehaviour<WorkDataManager>.instance.roomData.isSpineNewSystem &&
							!this.spine.IsEnableAnimationId( masterAnimeIdx, _spineSize ) )
						{
							continue;
						}

						if (roomItem.IsAnimeFlag(animeList[ii]._itemAnimePosNo))
						{
							continue; //既に使用されている場合は除外
						}
						if (roomItem.IsNowLevelUp())
						{
							continue; //レベルアップ演出中の場合も除外
						}
						//キャラのAI値に限定したアイテムの探索
						if (masterItem.IsEnableAnime(_aiType))
						{
							if (searchItemIndex != animeList[ii]._itemIndex)
							{
								continue;
							}

							if (searchItemAnimePosNo != animeList[ii]._itemAnimePosNo)
							{
								continue;
							}

							var posData = new animPosData();
							posData.floorNo = _roomRoot.roomCanMoveNo[i];
							posData.animeData = animeList[ii];
							_animePos.Add(posData);

							// The early return must release the wait flag itself, matching the
							// release at the end of the method.
							RoomSingleton<RoomMapDataManager>.instance.WaitOff(_floorNo);
							return true;
						}
					}
				}
			}
			RoomSingleton<RoomMapDataManager>.instance.WaitOff(_floorNo);
			return false;
		}

		/// <summary>
		/// Picks and starts the next idle behaviour, returning false when the chosen behaviour has
		/// no valid target. A receivable idol present takes priority and moves the character to
		/// IdolPresentWait. With multi-animation enabled, joining a pending multi-animation comes
		/// next. Only after that does the random picker choose between wait, walk, animation, item
		/// and hand movement.
		/// </summary>
		public bool RunAction()
		{
			RoomObjectBase.AIParam	aiParam;

			if (SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
			{
                if(this._idolPresent != null && this._idolPresent.IsReceivePossibility())
                {
                    this._idolPresent.Update();
                    if(this._idolPresent.state == RoomIdolPresent.State.ReceiveWait)
						{
                        ChangeState( RoomObjectBase.eState.IdolPresentWait);
                        return true;
                    }
                }

                if (RoomSingleton<RoomMultiAnimationManager>.instance.Run(this, true, 8))
				{
					return true;
				}
				// The parameter fields are zeroed here, and state is set in each case before the
				// local struct is passed by ref to SetAI.
				aiParam.itemIndex = 0;
				aiParam.trgNo = 0;
				aiParam.waitTime = 0.0f;
				aiParam.itemAnimePosNo = 0;
				aiParam.itemAnimeReverse = false;
			}
			else
			{
				aiParam.itemIndex = 0;
				aiParam.trgNo = 0;
				aiParam.waitTime = 0.0f;
				aiParam.itemAnimePosNo = 0;
				aiParam.itemAnimeReverse = false;

                if(this._idolPresent != null && this._idolPresent.IsReceivePossibility())
                {
                    this._idolPresent.Update();
                    if(this._idolPresent.state == RoomIdolPresent.State.ReceiveWait)
						{
                        ChangeState( RoomObjectBase.eState.IdolPresentWait);
                        return true;
                    }
                }
            }
            switch ( _aiRnadom.GetRandom() )
			{
				case RoomCharacterAiRandom.RandomType.Wait:
					// With integer arguments Unity's Random.Range excludes the maximum, so this
					// yields 1.
					aiParam.waitTime = UnityEngine.Random.Range( 1, 2 );
					aiParam.state = RoomObjectBase.eState.Wait;
					SetAI(ref aiParam);
					return true;
		
				case RoomCharacterAiRandom.RandomType.Walk:
					if (SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
					{
						// The current floor's wait flag is cleared so it can show up in the range
						// search. If no floor is reachable, the flag is put back to its earlier
						// value.
						bool isSourceFloorTrace = RoomSingleton<RoomMapDataManager>.instance.IsWait(_floorNo);
						RoomSingleton<RoomMapDataManager>.instance.WaitOff(_floorNo);
						this.roomRoot.SearchRange(this.floorNo, 8);
						if (this.roomRoot.roomCanMoveNum > 0)
						{
							aiParam.state = RoomObjectBase.eState.Walk;
							SetAI(ref aiParam);
							return true;
						}
						else
						{
							RoomSingleton<RoomMapDataManager>.instance.SetWaitEnable(_floorNo, isSourceFloorTrace);
						}
					}
					else
					{
						this.roomRoot.SearchRange(this.floorNo, 8);
						// This path needs more than one candidate because SetAIWalk picks from
						// index 1 upward when multi-animation is disabled.
						if (this.roomRoot.roomCanMoveNum > 1)
						{
							aiParam.state = RoomObjectBase.eState.Walk;
							SetAI(ref aiParam);
							return true;
						}
					}
					break;

				case RoomCharacterAiRandom.RandomType.Animation:
					aiParam.state = RoomObjectBase.eState.Animation;
					SetAI(ref aiParam);
					return true;

				case RoomCharacterAiRandom.RandomType.Item:
					// A successful SearchAnimePos leaves _animePos non-empty, which SetAIItem
					// needs when it picks a random entry.
					if (RoomControllerBaseSingleton.instance.IsChangeItemAnimeEnable() && SearchAnimePos(true, 8))
					{
						aiParam.state = RoomObjectBase.eState.Item;
						SetAI(ref aiParam);
						return true;
					}
					break;
				case RoomCharacterAiRandom.RandomType.MoveHand:
					aiParam.waitTime = UnityEngine.Random.Range(1, 2);
					aiParam.state = RoomObjectBase.eState.MoveHand;
					SetAI(ref aiParam);
					return true;

				case RoomCharacterAiRandom.RandomType.Max:
					break;
			}
			return false;
		}

		/// <summary>
		/// Starts a character drag move unless the character is playing an item animation or is in
		/// an idol present state, and reports whether it started. If it was heading to an item or
		/// waiting for a multi-animation, it leaves the multi manager. Under the new spine system
		/// it also frees the item's animation data, if the item still exists.
		/// </summary>
		public virtual bool RunCharaMove()
		{
			switch (state)
			{
				case RoomObjectBase.eState.ItemAnime:
				case RoomObjectBase.eState.ItemAnimeMultiRun:
				case RoomObjectBase.eState.IdolPresentWait:
				case RoomObjectBase.eState.IdolPresentRun:
					return false;
				case RoomObjectBase.eState.ItemMove:
				case RoomObjectBase.eState.ItemAnimeMultiWait:
					if (SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
					{
						RoomSingleton<RoomMultiAnimationManager>.instance.Remove(this);
					}
					if (!SingletonMonoBehaviour<WorkDataManager>.instance.roomData.isSpineNewSystem) { break; }

					RoomItemManager itemManager = RoomSingleton<RoomItemManager>.instance;
					int itemIndex = _aiParam.itemIndex;
					if(itemManager.IsRoomItemEnable(itemIndex))
					{
						RoomItemBase roomItem = itemManager.GetRoomItem(itemIndex);
						int masterAnimeIdx = (int)roomItem.workItemData._masterAnime.playAnimeId;
						UnloadAnimation(masterAnimeIdx, true); //※動き出す場合、アニメ解放
					}
					break;
			}

			// The event and state are set directly, without ChangeState, before the CharaMove
			// request is made through SetAI.
			_aiEventParam.eventType = RoomObjectBase.eAIEvent.WaitAIEvent;
			_aiParam.state = RoomObjectBase.eState.WaitAI;

			RoomObjectBase.AIParam	aiParam;
			aiParam.itemIndex = 0;
			aiParam.trgNo = 0;
			aiParam.waitTime = 0.0f;
			aiParam.itemAnimePosNo = 0;
			aiParam.itemAnimeReverse = false;
			aiParam.state = RoomObjectBase.eState.CharaMove;
			SetAI( ref aiParam );
			return true;
		}

		public void RunCharaPanicMove()
		{
			if( state != RoomObjectBase.eState.CharaMove ) return;
			// Panic move can only follow a normal CharaMove.
			ChangeState( RoomObjectBase.eState.CharaPanicMove );
		}

		public void RunCharaMoveEnd()
		{
			// Any state other than CharaMove is treated as ending a panic move.
			if( state == RoomObjectBase.eState.CharaMove )
			{
				ChangeState( RoomObjectBase.eState.CharaMoveEnd );
			}
			else
			{
				ChangeState( RoomObjectBase.eState.CharaPanicMoveEnd );
			}
		}

		public void RunCharaGivePresent( RoomDefine.eGivePresentType type = RoomDefine.eGivePresentType.Normal )
		{
			ChangeState( RoomObjectBase.eState.CharaGivePresent, type );
		}

		/// <summary>
		/// Tries to start an item animation, first joining a pending multi-animation when that mode
		/// is enabled. In that mode the search widens step by step through costs 0, 1 and 8. At
		/// each step the multi manager is tried first, then SearchAnimePos; the loop stops at the
		/// first cost that finds a slot. Example: nothing at cost 0, a slot at cost 1 → isAnime is
		/// true, the loop breaks and the Item request follows.
		/// </summary>
		public bool RunCharaItemAnime(bool posCheck)
		{
			bool isAnime = false;
			if (SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
			{
				var runSertchProcessing = new System.Func<int, bool>(sertchCount =>
				{
					if (RoomSingleton<RoomMultiAnimationManager>.instance.Run(this, posCheck, sertchCount))
					{
						return true;
					}
					isAnime = SearchAnimePos(posCheck, sertchCount);
					return false;
				});

				var sertchCountTable = new List<int>() {0, 1, 8};

				for (int ii = 0; ii < sertchCountTable.Count; ++ii)
				{
					if(runSertchProcessing(sertchCountTable[ii])) return true;
					if(isAnime) break;
				}
			}
			else
			{
				isAnime = SearchAnimePos(posCheck, 8);
			}
			if (isAnime)
			{
				_aiEventParam.eventType = RoomObjectBase.eAIEvent.WaitAIEvent;
				_aiParam.state = RoomObjectBase.eState.WaitAI;

				RoomObjectBase.AIParam	aiParam;
				aiParam.itemIndex = 0;
				aiParam.trgNo = 0;
				aiParam.waitTime = 0.0f;
				aiParam.itemAnimePosNo = 0;
				aiParam.itemAnimeReverse = false;
				aiParam.state = RoomObjectBase.eState.Item;
				SetAI( ref aiParam );
				return true;
			}
			return false;
		}

		/// <summary>
		/// Moves the character onto a floor cell and recomputes depth from the new y position;
		/// SetPosMoveFloorNo does the same without touching depth.
		/// </summary>
		public void SetPosFloorNo( int setfloorNo )
		{
			transform.localPosition = RoomUtil.FloorNoToPos(setfloorNo);
			UpdateDepth();
			_floorNo = setfloorNo;
		}

		public void SetPosMoveFloorNo(int setfloorNo)
		{
			transform.localPosition = RoomUtil.FloorNoToPos(setfloorNo);
			_floorNo = setfloorNo;
		}

		public void SetPos( UnityEngine.Vector2 vec2 )
		{
			transform.localPosition = vec2;
		}

		public void UpdateDepth()
		{
			// Depth is derived from the local y coordinate, so this has to run after any position
			// change that should affect draw order.
			SetDepth( RoomUtil.CharaPosToDepth( transform.localPosition.y ) );
		}

		/// <summary>
		/// Stores the base depth, lets RoomUtil adjust the position for it, and then layers the
		/// parts above it. The spine goes at base+1 and the idol present icon, when present, at
		/// base+3. Example: depth 7000 draws the spine at 7001 and the icon at 7003.
		/// </summary>
		public void SetDepth( int depth )
		{
			_baseDepth = depth;
			transform.localPosition = RoomUtil.DepthToPos( transform.localPosition, _baseDepth );
			_spine.SetDepth( _baseDepth + 1 );

            if(_idolPresentIcon != null) {
                _idolPresentIcon.SetDepth(_baseDepth + 3);
            }
		}

		public override void SetColor(UnityEngine.Color setColor)
		{
			_spine.SetColor(setColor);
		}

		/// <summary>
		/// If the floor under the character is not walkable, an EscapeItem event is raised;
		/// SetAIEvent accepts that type over any pending event except while in Touch.
		/// </summary>
		public bool CheckEscapeItem()
		{
			var floor = RoomSingleton<RoomMapDataManager>.instance.GetFloorData( _floorNo );
			if( floor.IsWalk() == false )
			{
				RoomObjectBase.AIEventParam	aiEventParam;
				aiEventParam.eventType = RoomObjectBase.eAIEvent.EscapeItem;
				SetAIEvent( ref aiEventParam );
				return true;
			}
			return false;
		}

		/// <summary>
		/// Under the old spine system a completion callback sums the finished load counts for this
		/// animation across every spine size. When that sum equals useCharacterMax, the downloaded
		/// animation resource is removed. Example: three characters in use, two loaded at one size
		/// and one at another → 3 == 3 → removed. The new system loads without that callback.
		/// </summary>
		public virtual void LoadAnimation(int animeId)
		{
			if (!SingletonMonoBehaviour<WorkDataManager>.instance.roomData.isSpineNewSystem)
			{
				_spine.LoadCharacterAnimation(animeId, spineSize, key =>
				{
					StageSpineResourceManager resourceMgr = RoomSingleton<RoomCharacterManager>.instance.spineResouceManager;

					int loadEndKeyCount = 0;
					for (int i = 0; i < RoomDefine.SPINE_SIZES.Length; ++i)
					{
						loadEndKeyCount += resourceMgr.GetLoadEndAnimeKeyCount(RoomUtil.GetCharaAnimationKey(animeId, RoomDefine.SPINE_SIZES[i]));
					}

					int characterMax = RoomSingleton<RoomCharacterManager>.instance.useCharacterMax;

					if (loadEndKeyCount == characterMax)
					{
						//アニメーションIDに対する全キャラクターのロードが終わったら高速ダウンロードデータを削除
						SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.RemoveDownLoadResource(RoomResourceDownloadManager.eDownloadType.SPINE_ANIMATION, animeId);
					}
				}, CreateAnimationEnableCallback, this);
			}
			else
			{
				_spine.LoadCharacterAnimation(animeId, spineSize, null, CreateAnimationEnableCallback, this);
			}
		}

		public void UnloadAnimation(int animeId, bool isSetEnd)
		{
			// Unloading happens only under the new spine system; otherwise the call does nothing.
			if (!SingletonMonoBehaviour<WorkDataManager>.instance.roomData.isSpineNewSystem) return;

			_spine.UnloadCharacterAnimation(animeId, _spineSize, isSetEnd);
		}

		public virtual bool IsEnableAnimationId( int animeId )
		{
			return _spine.IsEnableAnimationId( animeId, spineSize );
		}

		/// <summary>
		/// Applies an AI request only when no event is pending, or the pending event is EscapeItem;
		/// otherwise the request is dropped. The current floor's wait flag is cleared before
		/// dispatch. State values other than the seven listed are ignored.
		/// </summary>
		public void SetAI( ref RoomObjectBase.AIParam aiParam )
		{
			if( _aiEventParam.eventType != RoomObjectBase.eAIEvent.EscapeItem && _aiEventParam.eventType != RoomObjectBase.eAIEvent.None )
			{
				return;
			}

			RoomSingleton<RoomMapDataManager>.instance.WaitOff( _floorNo );

			switch( aiParam.state )
			{
				case RoomObjectBase.eState.Wait:		SetAIWait( ref aiParam );		break;
				case RoomObjectBase.eState.Walk:		SetAIWalk( ref aiParam );		break;
				case RoomObjectBase.eState.EscapeWalk:	SetAIEscapeWalk( ref aiParam ); break;
				case RoomObjectBase.eState.Animation:	SetAIAnimation( ref aiParam );	break;
				case RoomObjectBase.eState.Item:		SetAIItem( ref aiParam );		break;
				case RoomObjectBase.eState.MoveHand:	SetAIMoveHand( ref aiParam );	break;
				case RoomObjectBase.eState.CharaMove:	SetAICharaMove( ref aiParam );	break;
			}
		}

		//AIに切り替える。
		public void ForceWaitAI()
		{
			switch (_aiParam.state)
			{
				case RoomObjectBase.eState.ItemMove:
				case RoomObjectBase.eState.ItemAnime:
				case RoomObjectBase.eState.ItemAnimeMultiWait:
				case RoomObjectBase.eState.ItemAnimeMultiRun:
					RoomItemBase ite = RoomSingleton<RoomItemManager>.instance.GetRoomItem(_aiParam.itemIndex);
					UnloadAnimation((int)ite.workItemData._masterAnime.playAnimeId, true); //※Item実行や移動中にAI切り替え時、アニメ解放
					ite.SetAnimeFlagOff(_aiParam.itemAnimePosNo);
					if (SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
					{
						RoomSingleton<RoomMultiAnimationManager>.instance.Remove(this);
					}
					RoomSingleton<RoomMapDataManager>.instance.AnimeUseOff(_aiParam.trgNo);
					break;
			}

			_spine.PlayAnimeEx("anime_9000_000_00_3", true);
			_aiEventParam.eventType = RoomObjectBase.eAIEvent.WaitAIEvent;
			ChangeState(RoomObjectBase.eState.WaitAI);
		}

		/// <summary>
		/// Enabling cancels a pending or playing voice and turns the balloon into a heart display
		/// showing love over max, such as "40/100". Its depth is offset by charaIndex*10, so
		/// character 2 sits 20 above the manager depth. Disabling only hides the balloon.
		/// </summary>
		public virtual void ChangeGiveHeartUIMode( bool enable )
		{
			if( enable )
			{
				if( _aiParam.state == RoomObjectBase.eState.Voice )
				{
					VoiceCancelToWaitAI();
				}
				SetAiEventRequestCancel( RoomObjectBase.eAIEvent.Voice );

				WorkCardData.CardData cardData = characterData.GetWorkCard();
				_charaBalloon.SetBalloonType( RoomCharacterBalloon.eBalloonType.GIVE_HEART, cardData );
				_charaBalloon.transform.localPosition = RoomDefine.BALLOON_POS;
				_charaBalloon.SetText( string.Format( "{0}/{1}", cardData.love, cardData.GetLoveMax() ) );
				_charaBalloon.SetDepth( RoomSingleton<RoomBalloonManager>.instance.GetDepth() + _charaIndex * 10 );
			}
			_charaBalloon.gameObject.SetActive( enable );
		}

		/// <summary>
		/// Starts this character's part of a multi-animation with parameters already chosen
		/// elsewhere. It waits on the spot if it is already on the target floor, or routes there
		/// with ItemMove. It then marks the item slot and target floor as used and, under the new
		/// spine system, loads the item's animation.
		/// </summary>
		public void SetMultiAnime(RoomObjectBase.AIParam aiParam )
		{
			var mapManager = RoomSingleton<RoomMapDataManager>.instance;
			_aiParam = aiParam;

			//アニメーション
			var itemMgr = RoomSingleton<RoomItemManager>.instance;
			var setItem = itemMgr.GetRoomItem(_aiParam.itemIndex);
			this._seLoadNo = (int)setItem.workItemData._masterAnime.seLoadNo;
			_aiParam = aiParam;

			bool isMultiReverse = setItem.workItemData._masterAnime.animeReverseType == RoomDefine.eAnimeReverseType.Multi;

			if (_aiParam.trgNo == floorNo)
			{
				ChangeState(RoomObjectBase.eState.ItemAnimeMultiWait);
			}
			else
			{
				RoomSingleton<RoomMapDataManager>.instance.WaitOn(this._floorNo);
				_roomRoot.SearchRoot(_aiParam.trgNo); // ここのサーチで結果が変わるのはマルチアニメーションOFF対応・ONに向けた手当では変えようがないです
				ChangeState(RoomObjectBase.eState.ItemMove);
			}
			setItem.SetAnimeFlagOn(_aiParam.itemAnimePosNo);
			mapManager.AnimeUseOn(_aiParam.trgNo);

			if (SingletonMonoBehaviour<WorkDataManager>.instance.roomData.isSpineNewSystem)
			{
				int masterAnimeIdx = (int)setItem.workItemData._masterAnime.playAnimeId;
				LoadAnimation( masterAnimeIdx ); //※新しくアイテムアニメが認められた場合、アニメーションデータ読み込み
			}
		}

		/// <summary>
		/// Wait states take their duration from the request and loop the default animation.
		/// </summary>
		private void SetAIWait( ref RoomObjectBase.AIParam aiParam )
		{
			_aiParam.waitTime = aiParam.waitTime;
			_spine.PlayAnimeEx("anime_9000_000_00_3", true);
			ChangeState( aiParam.state );
		}

		/// <summary>
		/// With multi-animation enabled, the current floor is unflagged for the search and the
		/// target is drawn from all candidates. When it is disabled, the floor stays flagged and
		/// index 0 is skipped; RunAction checks that more than one candidate exists.
		/// </summary>
		private void SetAIWalk( ref RoomObjectBase.AIParam aiParam )
		{
			if (SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
			{
				RoomSingleton<RoomMapDataManager>.instance.WaitOff(this._floorNo);
				this.roomRoot.SearchRange(this.floorNo, 8);
				this.roomRoot.SearchRoot(this.roomRoot.roomCanMoveNo[UnityEngine.Random.Range(0, roomRoot.roomCanMoveNum)]);
				RoomSingleton<RoomMapDataManager>.instance.WaitOn(this._floorNo);
			}
			else
			{
				RoomSingleton<RoomMapDataManager>.instance.WaitOn(this._floorNo);
				this.roomRoot.SearchRange(this.floorNo, 8);
				this.roomRoot.SearchRoot(this.roomRoot.roomCanMoveNo[UnityEngine.Random.Range(1, roomRoot.roomCanMoveNum)]); // ここのサーチで結果が変わるのはマルチアニメーションOFF対応・ONに向けた手当では変えようがないです
			}
			ChangeState( aiParam.state );
		}

		/// <summary>
		/// Routes to the first walkable floor in range, searching with the extra flag. If none is
		/// walkable, moveLocation is left as the last candidate checked, or 0 when the range is
		/// empty.
		/// </summary>
		private void SetAIEscapeWalk( ref RoomObjectBase.AIParam aiParam )
		{
			RoomSingleton<RoomMapDataManager>.instance.WaitOn( _floorNo );
			_roomRoot.SearchRange( _floorNo, 8, true ); // ここのサーチで結果が変わるのはマルチアニメーションOFF対応・ONに向けた手当では変えようがないです
			int moveLocation = 0;
			for( int i = 0; i < _roomRoot.roomCanMoveNum; i++ )
			{
				moveLocation = _roomRoot.roomCanMoveNo[i];
				if( RoomSingleton<RoomMapDataManager>.instance.IsWalk( moveLocation ) )
				{
					break;
				}
			}
			_roomRoot.SearchRoot( moveLocation, true );
			ChangeState( aiParam.state );
		}

		/// <summary>
		/// Randomises the move animation type, then plays one non-looping animation: RoomUtil's
		/// random pick when multi-animation is enabled, otherwise one of six fixed names.
		/// </summary>
		protected virtual void SetAIAnimation( ref RoomObjectBase.AIParam aiParam )
		{
			_aiParam.waitTime = aiParam.waitTime;
            _move.ChangeAnimeTypeRandom();

			if (SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
			{
				RoomUtil.PlayRandomAnimationDef(_spine);
			}
			else
			{
				// Integer Random.Range(0, 6) yields 0 to 5, one value per case below.
				switch (UnityEngine.Random.Range(0, 6))
				{
					case 0:	_spine.PlayAnime("anime_9108_000_00_3", false);	break;
					case 1:	_spine.PlayAnime("anime_9104_000_00_3", false);	break;
					case 2:	_spine.PlayAnime("anime_9105_000_00_3", false);	break;
					case 3:	_spine.PlayAnime("anime_9110_000_00_3", false);	break;
					case 4:	_spine.PlayAnime("anime_9111_000_00_3", false);	break;
					case 5:	_spine.PlayAnime("anime_9109_000_00_3", false);	break;
				}
			}
			ChangeState( aiParam.state );
		}

		/// <summary>
		/// Picks a random slot from _animePos, which must not be empty, and records it in _aiParam.
		/// With multi-animation enabled, an existing multi-animation on that item is joined
		/// instead. A Multi-type item hands over to SetMultiAnime. Otherwise the character animates
		/// in place or walks to the slot, and the slot and floor are marked as used.
		/// </summary>
		private void SetAIItem(ref RoomObjectBase.AIParam aiParam )
		{
			RoomItemBase ite = null;
			var mapManager = RoomSingleton<RoomMapDataManager>.instance;
			if (SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
			{
				int randAnimePos = UnityEngine.Random.Range(0, _animePos.Count);
				var setData = _animePos[randAnimePos];

				var multiAnimationObject = RoomSingleton<RoomMultiAnimationManager>.instance.SertchMultiAnimationObject(setData.animeData._itemIndex);
				if(multiAnimationObject != null)
				{
					multiAnimationObject.Run(this, false, 8);
					return;
				}

				//アニメーション
				var itemMgr = RoomSingleton<RoomItemManager>.instance;
				ite = itemMgr.GetRoomItem(setData.animeData._itemIndex);
				
				bool isMultiReverse = ite.workItemData._masterAnime.animeReverseType == RoomDefine.eAnimeReverseType.Multi;
				_seLoadNo = (int)ite.workItemData._masterAnime.seLoadNo;

				_aiParam.trgNo = setData.floorNo;
				_aiParam.itemIndex = setData.animeData._itemIndex;
				_aiParam.itemAnimePosNo = setData.animeData._itemAnimePosNo;
				_aiParam.itemAnimeReverse = setData.animeData._itemAnimeReverse;

				if (isMultiReverse)
				{
					RoomSingleton<RoomMultiAnimationManager>.instance.AddRun(this, setData);
					SetMultiAnime(_aiParam);
					return;
				}
			}
			else
			{
				int randAnimePos = UnityEngine.Random.Range( 0, _animePos.Count );
				var setData = _animePos[randAnimePos];
				_aiParam.trgNo = setData.floorNo;
				_aiParam.itemIndex = setData.animeData._itemIndex;
				_aiParam.itemAnimePosNo = setData.animeData._itemAnimePosNo;
				_aiParam.itemAnimeReverse = setData.animeData._itemAnimeReverse;
				ite = RoomSingleton<RoomItemManager>.instance.GetRoomItem(_aiParam.itemIndex);
				_seLoadNo = (int)ite.workItemData._masterAnime.seLoadNo;
			}

			if (_aiParam.trgNo == floorNo)
			{
				ChangeState( RoomObjectBase.eState.ItemAnime );
			}
			else
			{
				RoomSingleton<RoomMapDataManager>.instance.WaitOn(this._floorNo);
				_roomRoot.SearchRoot(_aiParam.trgNo); // ここのサーチで結果が変わるのはマルチアニメーションOFF対応・ONに向けた手当では変えようがないです
				ChangeState( RoomObjectBase.eState.ItemMove );
			}
			ite.SetAnimeFlagOn(_aiParam.itemAnimePosNo);
			mapManager.AnimeUseOn(_aiParam.trgNo);

			if( SingletonMonoBehaviour<WorkDataManager>.instance.roomData.isSpineNewSystem )
			{
				int masterAnimeIdx = (int)ite.workItemData._masterAnime.playAnimeId;
				LoadAnimation( masterAnimeIdx ); //※新しくアイテムアニメが認められた場合、アニメーションデータ読み込み
			}
		}

		protected virtual void SetAIMoveHand( ref RoomObjectBase.AIParam aiParam )
		{
			_aiParam.waitTime = aiParam.waitTime;
			_spine.PlayAnimeEx("anime_9001_000_00_3", false);
			ChangeState( aiParam.state );
		}

		/// <summary>
		/// Lifts the character 8 units and raises it to depth 7000 while it is being moved, and
		/// keeps its current floor flagged as waiting.
		/// </summary>
		private void SetAICharaMove( ref RoomObjectBase.AIParam aiParam )
		{
			var pos = transform.localPosition;
			pos.y += 8;
			transform.localPosition = pos;
			SetDepth( 7000 );					//※自キャラクター移動中に一時的に最前面へ
			RoomSingleton<RoomMapDataManager>.instance.WaitOn( floorNo );
			ChangeStateNow( aiParam.state );
		}

		protected void VoiceCancelToWaitAI()
		{
			_aiEventParam.eventType = RoomObjectBase.eAIEvent.WaitAIEvent;
			ChangeState( RoomObjectBase.eState.WaitAI );
		}
		/// <summary>
		/// A new event is stored only when nothing is pending, unless the new event is EscapeItem,
		/// which can always replace the pending one. Events other than EscapeItem are also refused
		/// while the character is in Touch.
		/// </summary>
		public void SetAIEvent( ref RoomObjectBase.AIEventParam aiEventParam  )
		{
			if( aiEventParam.eventType != RoomObjectBase.eAIEvent.EscapeItem && _aiEventParam.eventType != RoomObjectBase.eAIEvent.None )
			{
				return;
			}
			if( aiEventParam.eventType != RoomObjectBase.eAIEvent.EscapeItem && _aiParam.state == RoomObjectBase.eState.Touch )
			{
				return;
			}

			_aiEventParam = aiEventParam;
		}

		/// <summary>
		/// Clears a pending request only if it matches the given event type, replacing it with
		/// WaitAIEvent.
		/// </summary>
		public void SetAiEventRequestCancel( RoomObjectBase.eAIEvent aiEvent )
		{
			if( _aiEventParam.eventType == aiEvent )
			{
				RoomObjectBase.AIEventParam aiEventParam;
				aiEventParam.eventType = RoomObjectBase.eAIEvent.WaitAIEvent;
				_aiEventParam = aiEventParam;
			}
		}

		/// <summary>
		/// Called when the character is ready to act. It may switch the random AI mode and raise
		/// EscapeItem before dispatch, so an unwalkable floor is handled in the same call. It
		/// returns false when no event is pending.
		/// </summary>
		public bool RunAIEvent()
		{
			CheckCommonWaitChange();
			CheckEscapeItem();

			switch( _aiEventParam.eventType )
			{
				case RoomObjectBase.eAIEvent.Touch:              RunAIEventTouch();             return true;
				case RoomObjectBase.eAIEvent.Voice:              RunAIEventVoice();             return true;
				case RoomObjectBase.eAIEvent.AnimeList:          RunAIEventAnimeList();         return true;
				case RoomObjectBase.eAIEvent.EscapeItem:         RunAIEventEscapeItem();        return true;
				case RoomObjectBase.eAIEvent.GivePresentStartWait:	RunAIEventGivePresentStartWait(); return true;
			}
			return false;
		}

		/// <summary>
		/// Plays a waiting voice and shows its line in a balloon for 5 seconds. The request is
		/// dropped back to WaitAI if item animation changes are not allowed, the large title popup
		/// is showing, or no voice was played (key 0).
		/// </summary>
		public virtual void RunAIEventVoice()
		{
			if (!RoomControllerBaseSingleton.instance.IsChangeItemAnimeEnable())
			{
				VoiceCancelToWaitAI();
				return;
			}
			if (SingletonMonoBehaviour<RoomUIManager>.instance.popupTitleL != null && SingletonMonoBehaviour<RoomUIManager>.instance.popupTitleL.IsActive())
			{
				VoiceCancelToWaitAI();
				return;
			}

			_oldVoiceKey = RoomSingleton<RoomVoiceManager>.instance.PlayVoice( characterData, charaIndex, RoomVoiceManager.eVoiceType.WAIT, out var message, _oldVoiceKey );
			if( _oldVoiceKey == 0 )
			{
				VoiceCancelToWaitAI();
				return;
			}
			_aiParam.waitTime = 5.0f;
			_spine.PlayAnime( "anime_9001_000_00_3", false );
			_spine.EntryAnime("anime_9000_000_00_3", true);
			_charaBalloon.gameObject.SetActive( true );
			// The balloon style is taken directly from the card attribute's integer value.
			_charaBalloon.SetBalloonType( (RoomCharacterBalloon.eBalloonType)(int)characterData.GetMasterCard().attribute );
			_charaBalloon.transform.localPosition = RoomDefine.BALLOON_POS;
			_charaBalloon.SetText( message );
			_charaBalloon.SetDepth( RoomSingleton<RoomBalloonManager>.instance.GetDepth() );
			ChangeState( RoomObjectBase.eState.Voice );

			//古いModelTalkイベントを再生
			RoomSingleton<RoomCharacterManager>.instance.StartOldTalkEvent();
		}

		/// <summary>
		/// Same as the voice event, but it uses the tap voice type and has no UI gating, so a touch
		/// always tries to speak.
		/// </summary>
		public virtual void RunAIEventTouch()
		{
			string message;
			_oldVoiceKey = RoomSingleton<RoomVoiceManager>.instance.PlayVoice( characterData, charaIndex, RoomVoiceManager.eVoiceType.TAP, out message, _oldVoiceKey );
			if( _oldVoiceKey == 0 )
			{
				_aiEventParam.eventType = RoomObjectBase.eAIEvent.WaitAIEvent;
				ChangeState( RoomObjectBase.eState.WaitAI );
				return;
			}
			_aiParam.waitTime = 5.0f;
			_spine.PlayAnime( "anime_9001_000_00_3", false );
			_spine.EntryAnime("anime_9000_000_00_3", true);
			_charaBalloon.gameObject.SetActive( true );
			_charaBalloon.SetBalloonType( (RoomCharacterBalloon.eBalloonType)(int)characterData.GetMasterCard().attribute );
			_charaBalloon.transform.localPosition = RoomDefine.BALLOON_POS;
			_charaBalloon.SetText( message );
			_charaBalloon.SetDepth( RoomSingleton<RoomBalloonManager>.instance.GetDepth() );
			ChangeState( RoomObjectBase.eState.Touch );

			//古いModelTalkイベントを再生
			RoomSingleton<RoomCharacterManager>.instance.StartOldTalkEvent();
		}

		/// <summary>
		/// Needs at least one queued name: it plays the head of _animeList and removes it.
		/// </summary>
		public void RunAIEventAnimeList()
		{
			_spine.PlayAnime( _animeList[0], false );
			_animeList.RemoveAt( 0 );
			ChangeState( RoomObjectBase.eState.AnimeList );
		}

		/// <summary>
		/// Writes the state into _aiParam and calls SetAIEscapeWalk directly, bypassing SetAI's
		/// check on the pending event.
		/// </summary>
		public void RunAIEventEscapeItem()
		{
			_aiParam.state = RoomObjectBase.eState.EscapeWalk;
			SetAIEscapeWalk(ref _aiParam);
		}

		public void RunAIEventGivePresentStartWait()
		{
			ChangeState( RoomObjectBase.eState.CharaGivePresentStartWait );
		}

		public bool IsNowTalkEvent()
		{
			// Counts both an active voice or touch state and a still-pending voice or touch event
			// as talking.
			if( state == RoomObjectBase.eState.Voice || state == RoomObjectBase.eState.Touch ||
				aiEventParam.eventType == RoomObjectBase.eAIEvent.Voice || aiEventParam.eventType == RoomObjectBase.eAIEvent.Touch )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Says whether a talk event may start in the current state. Moving, item animation,
		/// present and idol present states refuse it. With multi-animation enabled, walking to an
		/// item is allowed only for non-Multi items and refused when the item is missing; with it
		/// disabled, ItemMove allows talk.
		/// </summary>
		public bool IsEntryTalkEvent()
		{
			switch( state )
			{
				case RoomObjectBase.eState.EscapeWalk:
				case RoomObjectBase.eState.CharaMove:
				case RoomObjectBase.eState.CharaMoveEnd:
				case RoomObjectBase.eState.CharaPanicMove:
				case RoomObjectBase.eState.CharaPanicMoveEnd:
				case RoomObjectBase.eState.ItemAnime:
				case RoomObjectBase.eState.ItemAnimeMultiWait:
				case RoomObjectBase.eState.ItemAnimeMultiRun:
				case RoomObjectBase.eState.CharaGivePresentStartWait:
				case RoomObjectBase.eState.CharaGivePresent:
				case RoomObjectBase.eState.CharaGivePresentEndWait:
				case RoomObjectBase.eState.IdolPresentWait:
				case RoomObjectBase.eState.IdolPresentRun:
					return false;
				case RoomObjectBase.eState.ItemMove:
					if (SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
					{
						RoomItemBase setItem = RoomSingleton<RoomItemManager>.instance.GetRoomItem(_aiParam.itemIndex);
						if (setItem == null)
						{
							return false;
						}
						return !(setItem.workItemData._masterAnime.animeReverseType == RoomDefine.eAnimeReverseType.Multi);
					}
					break;
			}
			return true;
		}

		/// <summary>
		/// A candidate item animation slot: the floor to stand on plus the map's anime data for
		/// that slot.
		/// </summary>
		public struct animPosData
		{
			public int						floorNo;
			public RoomMapAnimeData.AnimeData animeData;
			/// <summary>
			/// Equality on the floor and on four anime data fields (item index, multi flag,
			/// position number and reverse flag); any other anime data fields are not compared.
			/// </summary>
			public bool IsSame(animPosData checkPosData)
			{
				//ItemIndex	
				if (this.animeData._itemIndex != checkPosData.animeData._itemIndex)
				{
					return false;
				}
				//floorNo	
				if (this.floorNo != checkPosData.floorNo)
				{
					return false;
				}
				//_isAnimeMulti
				if (this.animeData._isAnimeMulti != checkPosData.animeData._isAnimeMulti)
				{
					return false;
				}
				//_itemAnimePosNo	
				if (this.animeData._itemAnimePosNo != checkPosData.animeData._itemAnimePosNo)
				{
					return false;
				}
				//_itemAnimeReverse	
				if (this.animeData._itemAnimeReverse != checkPosData.animeData._itemAnimeReverse)
				{
					return false;
				}
				return true;
			}
		}
	}
}

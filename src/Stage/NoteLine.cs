/*
 * Builds the five character buttons of the live note line and forwards play-time events to them.
 * StartInit picks the tk2d sprite collection for the line. Init then creates one CharacterButton
 * per lane, places it, binds its card, and sorts each button whose skill passes its trigger check
 * into exactly one of four skill collections. For every skill-boost button it also stores the
 * master boost row that applies to each other button's skill. The remaining methods relay music
 * time, slide touches, finger ids, pause/resume and end of live to the buttons.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{

        /// <summary>
        /// 各種ノーツ.
        /// </summary>
        public class NoteLine : MonoBehaviour
        {
                /// <summary>
                /// Resource path of the button prefab; Init loads and instantiates a fresh copy
                /// once per loop pass.
                /// </summary>
                private const string NOTELINE_PREFAB_NAME = "Prefabs/Live/CharacterButton";

                #region Editor Params

                /// <summary>
                /// Line sprite whose collection is set by SetTk2DCollection; Init later swaps only
                /// the sprite name inside that collection.
                /// </summary>
                [SerializeField]
                private tk2dSprite _noteLine;

                #endregion

                /// <summary>
                /// キャラボタンリスト.
                /// </summary>
                private CharacterButton[] _characterButtons = new CharacterButton[5];
                /// <summary>
                /// Indexed by lane, not by unit slot: Init stores each button at
                /// LiveDefine.NUM_CHARACTER_POSITION[slot], and entries stay null until Init fills
                /// them.
                /// </summary>
                public CharacterButton[] characterButtons { get { return _characterButtons; } }

                /// <summary>
                /// 擬態スキルキャラボタンリスト.
                /// </summary>
                private List<CharacterButton> _mimingSkillList = new List<CharacterButton>();
                /// <summary>
                /// Filled in Init, each button at most once thanks to the Contains check.
                /// </summary>
                public List<CharacterButton> mimingSkillList { get { return _mimingSkillList; } }

                /// <summary>
                /// ライフガードスキルキャラボタンリスト.
                /// </summary>
                private List<CharacterButton> _lifeGuardSkillList = new List<CharacterButton>();
                /// <summary>
                /// Filled in Init for Life_Guard skills, each button at most once.
                /// </summary>
                public List<CharacterButton> lifeGuardSkillList { get { return _lifeGuardSkillList; } }

                /// <summary>
                /// スキルブーストキャラボタンリスト.
                /// </summary>
                private List<CharacterButton> _skilBoostSkillList = new List<CharacterButton>();
                /// <summary>
                /// Appended to only when the lane is not yet a key of _skillBoostDic, so this list
                /// and that dictionary's keys stay in step.
                /// </summary>
                public List<CharacterButton> skilBoostSkillList { get { return _skilBoostSkillList; } }

                /// <summary>
                /// ノーマルスキルキャラボタンリスト.
                /// </summary>
                private List<CharacterButton> _skillList = new List<CharacterButton>();
                /// <summary>
                /// Catch-all for skill types that are not Miming, Life_Guard or Skill_Boost; each
                /// button is added at most once.
                /// </summary>
                public List<CharacterButton> skillList { get { return _skillList; } }

                /// <summary>
                /// Outer key is the lane index of a skill-boost button; inner key is the buttonId
                /// of another button it affects, mapped to the master boost row found for that
                /// button's skill type.
                /// </summary>
                private Dictionary<int, Dictionary<int, MasterSkillBoostType.SkillBoostType>> _skillBoostDic =
                        new Dictionary<int, Dictionary<int, MasterSkillBoostType.SkillBoostType>>();
                /// <summary>
                /// Exposes the live dictionary itself, so callers see the entries Init adds.
                /// </summary>
                public Dictionary<int, Dictionary<int, MasterSkillBoostType.SkillBoostType>> skillBoostDic { get { return _skillBoostDic; } }

                /// <summary>
                /// ノート座標 X軸.
                /// </summary>
                private float[] NUM_POSITION_X = { -350, -175, 0, 175, 350 };

                /// <summary>
                /// 初期化開始.
                /// </summary>
                public void StartInit()
                {
                        // Goes through the virtual SetTk2DCollection, so a derived class can
                        // override which collection is used.
                        SetTk2DCollection();
                }

                /// <summary>
                /// 初期化.
                /// </summary>
                public void Init()
                {
                        // Used only at the end, for GetCircleType when the note type is changed.
                        WorkLiveData.LiveData live_data = SingletonMonoBehaviour<LiveController>.instance.liveData;
                        TempData.LiveTempData live_temp_data = SingletonMonoBehaviour<TempData>.instance.liveTemp;
                        // i is the unit slot and index is the lane: card data is read with i,
                        // while the button is stored and positioned with index.
                        for (int i = 0; i < 5; i++)
                        {
                                // キャラクターボタン作成
                                int index = LiveDefine.NUM_CHARACTER_POSITION[i];
                                // Each pass instantiates a new prefab copy; nothing here reuses
                                // earlier buttons.
                                GameObject obj_character_button = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(NOTELINE_PREFAB_NAME)) as GameObject;
                                _characterButtons[index] = obj_character_button.GetComponent<CharacterButton>();
                                // Parenting to the note line makes the localPosition set below
                                // relative to it.
                                GameObjectUtility.SetTransformParent(_characterButtons[index].gameObject, this.transform);

                                // X座標 設定.
                                Vector3 position = _characterButtons[index].transform.localPosition;
                                // Only x is replaced, from the lane table: lane 0 gives -350 and
                                // lane 4 gives 350, 175 units apart. y and z keep the prefab's
                                // values.
                                position.x = NUM_POSITION_X[ index ];
                                _characterButtons[index].transform.localPosition = position;

                                // ボタンにカード情報をセット
                                int cardId = live_temp_data.GetPlayUnitCardID(i);
                                // A card id of 0 marks an empty slot. That lane still gets a
                                // button, bound to WorkCardData.dummyCardData.
                                if (cardId == 0)
                                {
                                        // The lane index is passed to SetButton as the first
                                        // argument.
                                        _characterButtons[index].SetButton(index, WorkCardData.dummyCardData);
                                }
                                else
                                {
                                        // Card data comes from the slot index i, matching the id
                                        // read just above.
                                        _characterButtons[index].SetButton(index, live_temp_data._unitCardData[i]);
                                }
                                
                                // スキルリストに追加.
                                if(_characterButtons[index].cardData != null && _characterButtons[index].cardData.liveSkillData != null)
                                {
                                        // Entries are sorted by trigger type first, then by skill
                                        // type.
                                        WorkCardData.LiveSkillData live_skill_data = _characterButtons[index].cardData.liveSkillData;

                                        // Starts true, so every trigger type except
                                        // MemberAttribute (including CenterMemberAttribute and
                                        // unlisted ones) passes unchecked.
                                        bool addCheck = true;
                                        switch( live_skill_data.GetSkillTriggerType() )
                                        {
                                        // Center-member triggers are not checked here.
                                        case (int)GameDefine.eSkillTriggerType.CenterMemberAttribute:
                                                break;
                                        case (int)GameDefine.eSkillTriggerType.MemberAttribute:
                                                // In multi_party mode the member-attribute check is
                                                // skipped and the skill is accepted.
                                                if (live_temp_data._playMode == TempData.LiveTempData.eLivePlayMode.multi_party)
                                                {
                                                        break;                                                        
                                                }
                                                // The trigger value is compared as an attribute id.
                                                int skillAttribute = (int)live_skill_data.GetSkillTriggerValue();
                                                // Every non-null unit card must have that attribute;
                                                // empty slots are ignored. Example: skill attribute
                                                // 1 with cards 1, 1, null, 2 fails at the fourth
                                                // slot.
                                                for (int j = 0; j < live_temp_data._unitCardData.Length; j++)
                                                {
                                                        if (live_temp_data._unitCardData[j] == null)
                                                        {
                                                                continue;
                                                        }
                                                        if (skillAttribute != (int)live_temp_data._unitCardData[j].GetAttribute())
                                                        {
                                                                addCheck = false;
                                                                // One mismatch is enough, so the scan stops.
                                                                break;
                                                        }
                                                }

                                                // 助っ人と一致で適用
                                                if (live_temp_data._selectSupporterInfo.cardData != null && (int)live_temp_data._selectSupporterInfo.cardData.GetAttribute() != 0 && skillAttribute != (int)live_temp_data._selectSupporterInfo.cardData.GetAttribute())
                                                {
                                                        // The supporter is checked only when it has card
                                                        // data with a nonzero attribute; a mismatch rejects
                                                        // the skill even if every unit card matched.
                                                        addCheck = false;
                                                }
                                                break;
                                        }
                                        if (!addCheck)
                                        {
                                                // Skips only registration: the button is still
                                                // placed and bound.
                                                continue;
                                        }

                                        // Each accepted button goes into exactly one collection,
                                        // chosen by skill type.
                                        switch (live_skill_data.GetSkillType())
                                        {
                                        case GameDefine.eSkillType.Miming:                                        
                                                if (!_mimingSkillList.Contains( _characterButtons[index] ))
                                                {
                                                        _mimingSkillList.Add( _characterButtons[index] );
                                                }
                                                break;

                                        case GameDefine.eSkillType.Life_Guard:
                                                if (!_lifeGuardSkillList.Contains( _characterButtons[index] ))
                                                {
                                                        _lifeGuardSkillList.Add( _characterButtons[index] );
                                                }
                                                break;

                                        case GameDefine.eSkillType.Skill_Boost:                                        
                                                // Guarded by the dictionary key instead of the list,
                                                // so the list and dictionary are added to together.
                                                if (!_skillBoostDic.ContainsKey( index ))
                                                {
                                                        _skilBoostSkillList.Add( _characterButtons[index] );
                                                        // The inner dictionary starts empty and is filled in
                                                        // the loop below.
                                                        _skillBoostDic.Add(index, new Dictionary<int,MasterSkillBoostType.SkillBoostType>());
                                                }
                                                break;

                                        default:
                                                if (!_skillList.Contains( _characterButtons[index] ))
                                                {
                                                        _skillList.Add( _characterButtons[index] );
                                                }
                                                break;
                                        }


                                }
                        }

                        // Looks up the master data that backs the skill-boost rows below.
                        MasterDataManager master_data_manager = SingletonMonoBehaviour<MasterDataManager>.instance;

                        // スキルブーストの対象スキルを登録
                        foreach (KeyValuePair<int, Dictionary<int, MasterSkillBoostType.SkillBoostType>> skillBoostTypeValue in _skillBoostDic)
                        {
                                // The key is a lane index and indexes _characterButtons directly.
                                int skillBoostListKey = skillBoostTypeValue.Key;
                                // The booster's skill value is truncated to int and, together with
                                // each target's skill type, selects the master row.
                                int skillValue = (int)_characterButtons[skillBoostListKey].cardData.liveSkillData.value;

                                // Visits all five buttons and reads buttonId without a null check,
                                // so every lane must have been filled by the loop above.
                                for (int buttonList = 0; buttonList < _characterButtons.Length; buttonList++)
                                {
                                        int buttonId = _characterButtons[buttonList].buttonId;
                                        // Skips the booster itself by comparing buttonId with its
                                        // lane key.
                                        if (buttonId == skillBoostListKey)
                                        {
                                                continue;
                                        }

                                        // Buttons without skill data can't be boosted.
                                        if (_characterButtons[buttonList].cardData == null || _characterButtons[buttonList].cardData.liveSkillData == null)
                                        {
                                                continue;
                                        }
                                        int targetType = (int)_characterButtons[buttonList].cardData.liveSkillData.GetSkillType();
                                        switch ((GameDefine.eSkillType)targetType)
                                        {
                                        // Miming and Skill_Boost targets get no entry.
                                        case GameDefine.eSkillType.Miming:      // 擬態
                                        case GameDefine.eSkillType.Skill_Boost: // スキルブースト
                                                // スキルブーストが増加しないスキル
                                                break;

                                        default:
                                                // A null result means the master data has no boost
                                                // for this value and type pair, and nothing is
                                                // stored.
                                                MasterSkillBoostType.SkillBoostType masterSkillBoostTypeValue = master_data_manager.masterSkillBoostType.GetWithSkillValueAndTargetType(skillValue, (byte)targetType);
                                                if (masterSkillBoostTypeValue != null)
                                                {
                                                        // Only inner dictionaries change here, so
                                                        // enumerating the outer dictionary stays valid.
                                                        skillBoostTypeValue.Value.Add(buttonId, masterSkillBoostTypeValue);
                                                }
                                                break;
                                        }
                                }
                        }

                        // {0} is the circle type and {1:D2} pads to two digits: with 1 and 2 this
                        // gives "note_line_1_02", or "note_line_1_02_small" when the small option
                        // is on.
                        string circleFilename = "note_line_{0}_{1:D2}";
                        if(SingletonMonoBehaviour<LocalData>.instance.option.isSmallNoteLine)
                        {
                                circleFilename = "note_line_{0}_{1:D2}_small";
                        }
                        // Priority: a changed note type uses the live data's circle type, then 2D
                        // mode uses circle 5, otherwise circle 1, always with variant 02.
                        if (LiveUtils.IsNoteTypeChange() == true)
                        {
                                // A name-only SetSprite keeps the collection chosen in
                                // SetTk2DCollection, so StartInit must run first for the name to
                                // resolve there.
                                _noteLine.SetSprite(string.Format(circleFilename, live_data.GetCircleType(), 2));
                        }
                        else if (SingletonMonoBehaviour<TempData>.instance.liveTemp.Is2DMode() == true)
                        {
                                _noteLine.SetSprite(string.Format(circleFilename, 5, 2));
                        }
                        else
                        {
                                _noteLine.SetSprite(string.Format(circleFilename, 1, 2));
                        }
                }

                /// <summary>
                /// テクスチャセット.
                /// </summary>
                protected virtual void SetTk2DCollection()
                {
                        // A note type of 0 selects liveUICollection; any other value selects
                        // liveNoteCollection.
                        int liveNoteType = SingletonMonoBehaviour<LiveController>.instance.liveNoteType;

                        string circleFilename = "note_line_{0}_{1:D2}";
                        if(SingletonMonoBehaviour<LocalData>.instance.option.isSmallNoteLine)
                        {
                                circleFilename = "note_line_{0}_{1:D2}_small";
                        }
                        // 2D mode takes precedence over the note type. Every branch sets the same
                        // circle 1 variant 02 name, differing only in collection.
                        if (SingletonMonoBehaviour<TempData>.instance.liveTemp.Is2DMode() == true)
                        {
                                _noteLine.SetSprite(SingletonMonoBehaviour<LiveController>.instance.liveUIAddCollection, string.Format(circleFilename, 1, 2));
                        }
                        else if (liveNoteType == 0)
                        {
                                _noteLine.SetSprite(SingletonMonoBehaviour<LiveController>.instance.liveUICollection, string.Format(circleFilename, 1, 2));
                        }
                        else
                        {
                                _noteLine.SetSprite(SingletonMonoBehaviour<LiveController>.instance.liveNoteCollection, string.Format(circleFilename, 1, 2));
                        }
                }

                /// <summary>
                /// ノート終了vox判定、タッチ判定.
                /// </summary>
                public void SetPastMusicTime(float musicTime)
                {
                        // Loops over lanes; the null check lets this run before Init has created
                        // the buttons.
                        for (int i = 0; i < 5; i++)
                        {
                                if (_characterButtons[ i ] != null)
                                {
                                        _characterButtons[ i ].SetPastMusicTime(musicTime);
                                }
                        }
                }

                /// <summary>
                /// Removes the touch events of every button created so far.
                /// </summary>
                public void EndLive()
                {
                        for (int i = 0; i < 5; i++)
                        {
                                if (_characterButtons[i] != null)
                                {
                                        _characterButtons[i].RemoveTouchEvent();
                                }
                        }
                }

                /// <summary>
                /// スライド押し判定.
                /// </summary>
                public void CheckTouchSlide(MusicScoreKey musicStartKey, MusicScoreKey musicJudgeKey)
                {
                        // _finishPos is 1-based, so 1 maps to lane 0; there is no null or range
                        // check. A negative finger id means no finger holds the start note.
                        int fingerId = _characterButtons[musicStartKey._finishPos - 1].GetFingerIdOnSlideTouch(musicStartKey._id);

                        if (fingerId >= 0)
                        {
                                // The judge key's lane is checked only with the finger found on
                                // the start key's lane.
                                _characterButtons[musicJudgeKey._finishPos - 1].CheckOnSlideTouch(fingerId);
                        }
                }

                /// <summary>
                /// スライドエフェクト用押し判定.
                /// </summary>
                public void CheckSlideTouchEffect(Note.eGradeLevel level, MusicScoreKey musicKey)
                {
                        // Same 1-based to 0-based lane conversion as CheckTouchSlide.
                        _characterButtons[musicKey._finishPos - 1].CheckSlideTouchEffect(level);
                }

                /// <summary>
                /// Sends the finger id and flag to every created button.
                /// </summary>
                public void SetNotePushFingerId(int fingerId, bool enable)
                {
                        for (int i = 0; i < 5; i++)
                        {
                                if (_characterButtons[ i ] != null)
                                {
                                        _characterButtons[ i ].SetSlideTouchFingerId(fingerId, enable);
                                }
                        }
                }

                /// <summary>
                /// Forwards pause to each created button.
                /// </summary>
                public void PauseCheck()
                {
                        for (int i = 0; i < 5; i++)
                        {
                                if (_characterButtons[ i ] != null)
                                {
                                        _characterButtons[ i ].PauseCheck();
                                }
                        }
                }

                /// <summary>
                /// Forwards resume to each created button, mirroring PauseCheck.
                /// </summary>
                public void ResumeCheck()
                {
                        for (int i = 0; i < 5; i++)
                        {
                                if (_characterButtons[ i ] != null)
                                {
                                        _characterButtons[ i ].ResumeCheck();
                                }
                        }
                }

        }
}

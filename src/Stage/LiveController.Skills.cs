/*
 * Runs the skill side of a live each frame and answers the scoring code's questions about active
 * skills. Update_CheckSkill works only while the song plays, unpaused, in one of the listed play
 * modes. It rebuilds the active-skill lists, then seeds running score, combo and life maxima from
 * skills that were already active. Next it polls the mirror, boost, life-guard and normal skill
 * lists, so a board is redrawn only for the strongest effect in each category, and it starts one
 * cut-in for the lowest-position character. The multiplier, grade, easy-combo and heal queries
 * read the same _skillAppearList, and each applies the boost of the highest-valued boost button,
 * so they reflect whatever Update_CheckSkill last built.
 */
namespace Stage
{
	using System.Collections.Generic;
	using Cute;
	using UnityEngine;

	/// <summary>
	/// ライブコントローラー
	/// </summary>
	public partial class LiveController : SingletonMonoBehaviour<LiveController>
	{
		//=========================================================================
		// スキルボタンのスキルを確認する
		//=========================================================================
		private void Update_CheckSkill()
		{
			// Set to true once the chart time passes skillTimeLimit. The same flag goes to every
			// Update_Skill call below, so all skill lists use one value per frame.
			bool bCompensation = false;

			// 再生していないなら描画しない
			AudioManager am = SingletonMonoBehaviour<AudioManager>.instance;
			// While the song is stopped or paused, no skill is polled and no board or cut-in is
			// shown.
			if (am.IsPlayingSong() == false || am.IsPauseSong() != false)
			{
				return;
			}


			// In any play mode not listed below, the method returns before MakeSkillUseList, so
			// _skillAppearList keeps the contents from the last frame that ran.
			var liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			//対応した遊び方出ないとスキルは動かない
			if (!(
				(liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.normal)
				|| (liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.multi_party)
				|| (liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
				|| (liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.medley)
				|| (liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tour)
				)
			)
			{
				return;
			}

			// 一定時間を過ぎると使えない歌やスキルが存在するとき、スキルの使用を制限する
			if (this.GetCurrentMusicScoreTime() > this._musicScore.skillTimeLimit)
			{
				bCompensation = true;
			}

			// Must run before GetMaxSkillBoostButtonId and the seeding loop, because both read the
			// lists it rebuilds from each button's IsSkillAppear state.
			MakeSkillUseList();

			// 評価＋スコアにかかる設定
			//スコア加算と応援パネルの回復が共通で発動したときのチェック用
			int tmpcharacterIndex_score = -1;
			// Holds the lowest character position index among skills that appeared this frame,
			// with -1 meaning none. Every AppearSkill call threads it through, and the end of the
			// method uses it to pick the cut-in.
			int seceneOrderScore = 0;
			// tempScore_score, tempScore_combo and tempScore_life are running maxima of boosted
			// power per category. They start at -1, so any non-negative power beats them.
			// seceneOrderScore and seceneOrderCombo record the order value of the skill type
			// holding each maximum, for tie-breaking.
			int tempScore_score = -1;
			int seceneOrderCombo = 0;

			int tempScore_combo = -1;
			int tempScore_life = -1;
			// Computed once per frame. A boost triggered later in this method is not seen by the
			// normal skills triggered in the same frame. When this is -1, no boost applies.
			// Otherwise it is the outer key of skillBoostDic, and the inner key is the affected
			// button's id.
			int skillBoostButtonId = this.GetMaxSkillBoostButtonId();

			//スキル量保持リスト更新
			for (int i = 0; i < this._skillAppearList.Count; ++i)
			{
				// This loop only seeds the maxima from skills that were already active before this
				// frame's triggers, and it shows no board. A newly triggered weaker skill then
				// cannot replace the board of a stronger one that is still running.
				var checkCharacterButton = this._skillAppearList[i];
				// Uses the same type grouping as the normal-skill switch below. Types that fall to
				// default add nothing to any maximum.
				switch (checkCharacterButton.useSkillData.GetSkillType())
				{
					case GameDefine.eSkillType.Perfect_Score:
					case GameDefine.eSkillType.Great_Score:
					case GameDefine.eSkillType.Nice_Score:
					case GameDefine.eSkillType.Sacrifice:
					case GameDefine.eSkillType.Perfect_Ellegant:
						{
							// Raw power from the skill data. When a boost button exists, the
							// result of GetSkillBoostValue for this button's boost entry replaces
							// it. For example, 18 with no boost stays 18.
							int skillPower = (int)checkCharacterButton.useSkillData.value;
							if (skillBoostButtonId >= 0)
							{
								MasterSkillBoostType.SkillBoostType value = 
									_noteLine.skillBoostDic[skillBoostButtonId][checkCharacterButton.buttonId];
								skillPower = LiveUtils.GetSkillBoostValue(
									skillPower, 
									checkCharacterButton.useSkillData.GetSkillType(), 
									value);
							}

							// The comparison is strict, so on equal power the skill listed first
							// keeps its order value.
							if (tempScore_score < skillPower)
							{
								int type = (int)checkCharacterButton.useSkillData.GetSkillType();
								seceneOrderScore = LiveUtils.GetSkillScoreOrder((GameDefine.eSkillType)(byte)type);
								tempScore_score = skillPower;
							}
						}
						break;
					case GameDefine.eSkillType.Combo_Score:
						{
							int skillPower = (int)checkCharacterButton.useSkillData.value;
							if (skillBoostButtonId >= 0)
							{
								MasterSkillBoostType.SkillBoostType value = 
									_noteLine.skillBoostDic[skillBoostButtonId][checkCharacterButton.buttonId];
								skillPower = LiveUtils.GetSkillBoostValue(
									skillPower,
									checkCharacterButton.useSkillData.GetSkillType(),
									value);
							}

							if (tempScore_combo < skillPower)
							{
								int type = (int)checkCharacterButton.useSkillData.GetSkillType();
								seceneOrderCombo = LiveUtils.GetSkillComboOrder((GameDefine.eSkillType)(byte)type);
								tempScore_combo = skillPower;
							}
						}
						break;
					case GameDefine.eSkillType.Deep_Cute:
					case GameDefine.eSkillType.Deep_Cool:
					case GameDefine.eSkillType.Deep_Passion:
						{
							// Deep types carry two powers, value for score and value2 for combo,
							// and each competes in its own category. The secondary value is
							// boosted with the extra false argument, as are the other value2
							// powers.
							int skillScorePower = (int)checkCharacterButton.useSkillData.value;
							int skillComboPower = (int)checkCharacterButton.useSkillData.value2;
							if (skillBoostButtonId >= 0)
							{
								MasterSkillBoostType.SkillBoostType value = 
									_noteLine.skillBoostDic[skillBoostButtonId][checkCharacterButton.buttonId];
								skillScorePower = LiveUtils.GetSkillBoostValue(
									skillScorePower,
									checkCharacterButton.useSkillData.GetSkillType(),
									value);
								skillComboPower = LiveUtils.GetSkillBoostValue(
									skillComboPower,
									checkCharacterButton.useSkillData.GetSkillType(),
									value,
									false);
							}

							//スコア加算
							if (tempScore_score < skillScorePower)
							{
								int type = (int)checkCharacterButton.useSkillData.GetSkillType();
								seceneOrderScore = LiveUtils.GetSkillScoreOrder((GameDefine.eSkillType)(byte)type);
								tempScore_score = skillScorePower;
							}

							//コンボ加算
							if (tempScore_combo < skillComboPower)
							{
								int type = (int)checkCharacterButton.useSkillData.GetSkillType();
								seceneOrderCombo = LiveUtils.GetSkillComboOrder((GameDefine.eSkillType)(byte)type);
								tempScore_combo = skillComboPower;
							}
						}
						break;
					case GameDefine.eSkillType.All_Round:
						{
							//個々のボーナス値
							int skillComboPower = (int)checkCharacterButton.useSkillData.value;
							int skillLifePower = (int)checkCharacterButton.useSkillData.value2;
							if (skillBoostButtonId >= 0)
							{
								MasterSkillBoostType.SkillBoostType value = 
									_noteLine.skillBoostDic[skillBoostButtonId][checkCharacterButton.buttonId];
								skillComboPower = LiveUtils.GetSkillBoostValue(
									skillComboPower,
									checkCharacterButton.useSkillData.GetSkillType(),
									value);
								skillLifePower = LiveUtils.GetSkillBoostValue(
									skillLifePower,
									checkCharacterButton.useSkillData.GetSkillType(),
									value,
									false);
							}

							//コンボ加算
							if (tempScore_combo < skillComboPower)
							{
								int type = (int)checkCharacterButton.useSkillData.GetSkillType();
								seceneOrderCombo = LiveUtils.GetSkillComboOrder((GameDefine.eSkillType)(byte)type);
								tempScore_combo = skillComboPower;
							}

							//HP加算
							if (tempScore_life < skillLifePower)
							{
								tempScore_life = skillLifePower;
							}
						}
						break;
					case GameDefine.eSkillType.Life_Recovery:
					case GameDefine.eSkillType.Perfect_Heal:
					case GameDefine.eSkillType.Great_Heal:
					case GameDefine.eSkillType.Nice_Heal:
						{
							// Heal types compete only for the life maximum. The life category
							// keeps no order value, so ties there are not broken by type.
							int skillPower = (int)checkCharacterButton.useSkillData.value;
							if (skillBoostButtonId >= 0)
							{
								MasterSkillBoostType.SkillBoostType value = 
									_noteLine.skillBoostDic[skillBoostButtonId][checkCharacterButton.buttonId];
								skillPower = LiveUtils.GetSkillBoostValue(
									skillPower,
									checkCharacterButton.useSkillData.GetSkillType(),
									value);
							}

							if (tempScore_life < skillPower)
							{
								tempScore_life = skillPower;
							}
						}
						break;
					default:
						{
						}
						break;
				}
			}

			//ミラースキル
			{
				// A mirror skill whose button id is missing from NUM_CHARACTER_POSITION gets
				// IndexOf -1 and is skipped. When one triggers, only AppearSkill runs, and the
				// maxima stay unchanged.
				for (int k = 0; k < this._noteLine.mimingSkillList.Count; k++)
				{
					var check = this._noteLine.mimingSkillList[k];

					// This position index is used both to pick _characterParams and as the cut-in
					// priority, where lower wins.
					int buttonPosKey = System.Array.IndexOf(LiveDefine.NUM_CHARACTER_POSITION, check.buttonId);

					if (buttonPosKey >= 0)
					{
						if (check.Update_Skill(_characterParams[buttonPosKey], bCompensation))
						{
							tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, buttonPosKey, check);
						}
					}
				}
			}

			// スキルブースト
			{
				// A triggered boost is added to _skillBoostAppearList right away, so the queries
				// later in the frame see it. The skillBoostButtonId already used by this method
				// does not change.
				for (int k = 0; k < this._noteLine.skilBoostSkillList.Count; k++)
				{
					var check = this._noteLine.skilBoostSkillList[k];
					int buttonPosKey = System.Array.IndexOf(LiveDefine.NUM_CHARACTER_POSITION, check.buttonId);

					if (buttonPosKey >= 0)
					{
						if (check.Update_Skill(_characterParams[buttonPosKey], bCompensation))
						{
							// MakeSkillUseList may already have added this button if its skill was
							// already active, and the Contains check keeps the list free of
							// duplicates.
							if (this._skillBoostAppearList.Contains(check) == false)
								this._skillBoostAppearList.Add(check);
							// AppearSkillBoard has no case for the boost type, so the board for a
							// boost comes from UpdateSkillBoard_Static. AppearSkill only handles
							// cut-in priority here.
							this.UpdateSkillBoard_Static(check);
							tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, buttonPosKey, check);
							// _lastSkillData follows loop order, so a trigger in a later list
							// overwrites one from an earlier list.
							this._lastSkillData = check.cardData.liveSkillData;
						}
					}
				}
			}

			// 生命付与の抽出
			foreach (var checkCharacterButton in this._noteLine.lifeGuardSkillList)
			{
				// Life-guard skills take no part in the maxima. A trigger only competes for the
				// cut-in and records _lastSkillData, which the normal-skill loop below does not do
				// for Life_Guard.
				int posIndex = System.Array.IndexOf(LiveDefine.NUM_CHARACTER_POSITION, checkCharacterButton.buttonId);
				if (posIndex >= 0)
				{
					if (checkCharacterButton.Update_Skill(this._characterParams[posIndex], bCompensation))
					{
						tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton);
						this._lastSkillData = checkCharacterButton.cardData.liveSkillData;
					}
				}
			}

			// 通常スキル
			for (int i = 0; i < this._noteLine.skillList.Count; ++i)
			{
				// Normal skills run the full category logic, compared against maxima that already
				// include skills active before this frame.
				var checkCharacterButton = this._noteLine.skillList[i];

				// キャラクターを持っていない場合チェックしない
				int posIndex = System.Array.IndexOf(LiveDefine.NUM_CHARACTER_POSITION, checkCharacterButton.buttonId);

				if (posIndex >= 0)
				{
					// Update_Skill is given the character parameters at the skill's position index.
					if (checkCharacterButton.Update_Skill(this._characterParams[posIndex], bCompensation))
					{
						//無敵は値がないのでスキップ
						if (checkCharacterButton.cardData.liveSkillData.GetSkillType() != GameDefine.eSkillType.Life_Guard)
						{
							this._lastSkillData = checkCharacterButton.cardData.liveSkillData;
						}
						// In each category, higher boosted power replaces the maximum and redraws
						// the board, and equal power is settled by order value or board
						// visibility. Lower power redraws only when that board is hidden, so an
						// empty board still gets filled. AppearSkill runs in every branch, so the
						// button still counts for cut-in priority and the active list even when
						// the board is left alone.
						switch (checkCharacterButton.useSkillData.GetSkillType())
						{
							case GameDefine.eSkillType.Perfect_Score:
							case GameDefine.eSkillType.Great_Score:
							case GameDefine.eSkillType.Nice_Score:
							case GameDefine.eSkillType.Sacrifice:
							case GameDefine.eSkillType.Perfect_Ellegant:
								{
									int skillPower = (int)checkCharacterButton.useSkillData.value;
									int type = (int)checkCharacterButton.useSkillData.GetSkillType();
									// Order value for the score category. In the tie branches, a
									// larger value replaces the current holder.
									int sceneNum = LiveUtils.GetSkillScoreOrder((GameDefine.eSkillType)(byte)type);

									// スキルブーストの加算
									if (skillBoostButtonId >= 0)
									{
										MasterSkillBoostType.SkillBoostType value = 
											_noteLine.skillBoostDic[skillBoostButtonId][checkCharacterButton.buttonId];
										skillPower = LiveUtils.GetSkillBoostValue(
											skillPower, 
											checkCharacterButton.useSkillData.GetSkillType(), 
											value);
									}

									//より高いスキルという判定方法でやるので今のゲージ値以上なら取る
									//パーフェクトから順に本当に高い値だけを取るようにする
									//スコア加算
									if (tempScore_score < skillPower)
									{
										//前のスキルと値が違っていたらスキルを置き換える
										seceneOrderScore = sceneNum;
										tempScore_score = skillPower;
										tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton);
									}
									else if (tempScore_score == skillPower)
									{
										// On equal power, Perfect_Ellegant and Sacrifice take the
										// board only if their order value is higher than the
										// holder's. Other score types redraw only when the board
										// is hidden. For example, with two Perfect_Score skills at
										// 17, the second finds the board visible and leaves it
										// unchanged.
										switch (checkCharacterButton.useSkillData.GetSkillType())
										{
											case GameDefine.eSkillType.Perfect_Ellegant:
												if (seceneOrderScore >= sceneNum)
												{
													tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton, false);
												}
												else
												{
													seceneOrderScore = sceneNum;
													tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton);
												}
												break;
											case GameDefine.eSkillType.Sacrifice:
												if (seceneOrderScore >= sceneNum)
												{
													tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton, false);
												}
												else
												{
													seceneOrderScore = sceneNum;
													tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton);
												}
												break;
											default:
												// activeSelf serves as the test for whether
												// something is already shown on the score board.
												if (this._skillBoard_Score.gameObject.activeSelf)
												{
													tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton, false);
												}
												else
												{
													seceneOrderScore = sceneNum;
													tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton);
												}
												break;
										}
									}
									else if (this._skillBoard_Score.gameObject.activeSelf)
									{
										//同種のスキルでスコアがより小さいスキルはボードに表示しない
										tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton, false);
									}
									else
									{
										// Reached when the power is lower but the score board is
										// hidden. The weaker skill is shown rather than leaving
										// the board empty. The order value is updated, but
										// tempScore_score keeps the larger power.
										seceneOrderScore = sceneNum;
										tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton);
									}
								}
								break;
							case GameDefine.eSkillType.Combo_Score:
								{
									int skillPower = (int)checkCharacterButton.useSkillData.value;
									int type = (int)checkCharacterButton.useSkillData.GetSkillType();
									// Order value for the combo category, compared in the tie
									// branch just like the score order.
									int sceneNum = LiveUtils.GetSkillComboOrder((GameDefine.eSkillType)(byte)type);

									// スキルブーストの加算
									if (skillBoostButtonId >= 0)
									{
										MasterSkillBoostType.SkillBoostType value = 
											_noteLine.skillBoostDic[skillBoostButtonId][checkCharacterButton.buttonId];
										skillPower = LiveUtils.GetSkillBoostValue(
											skillPower,
											checkCharacterButton.useSkillData.GetSkillType(),
											value);
									}

									//コンボ加算
									if (tempScore_combo < skillPower)
									{
										//前のスキルと値が違っていたらスキルを置き換える
										seceneOrderCombo = sceneNum;
										tempScore_combo = skillPower;
										tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton);
									}
									else if (tempScore_combo == skillPower)
									{
										// On equal combo power, the board changes only when the
										// new type's order is strictly greater.
										if (seceneOrderCombo >= sceneNum)
										{
											tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton, false);
										}
										else
										{
											seceneOrderCombo = sceneNum;
											tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton);
										}
									}
									else if (this._skillBoard_Combo.gameObject.activeSelf)
									{
										tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton, false);
									}
									else
									{
										seceneOrderCombo = sceneNum;
										tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton);
									}
								}
								break;
							case GameDefine.eSkillType.Deep_Cute:
							case GameDefine.eSkillType.Deep_Cool:
							case GameDefine.eSkillType.Deep_Passion:
								{
									//個々のボーナス値
									int skillScorePower = (int)checkCharacterButton.useSkillData.value;
									int skillComboPower = (int)checkCharacterButton.useSkillData.value2;

									// スキルブーストの加算
									if (skillBoostButtonId >= 0)
									{
										MasterSkillBoostType.SkillBoostType value = 
											_noteLine.skillBoostDic[skillBoostButtonId][checkCharacterButton.buttonId];
										skillScorePower = LiveUtils.GetSkillBoostValue(
											skillScorePower, 
											checkCharacterButton.useSkillData.GetSkillType(), 
											value);
										skillComboPower = LiveUtils.GetSkillBoostValue(
											skillComboPower,
											checkCharacterButton.useSkillData.GetSkillType(),
											value,
											false);
									}

									// Both halves of a Deep skill use the same type. The score
									// half reads the score order and the combo half reads the
									// combo order.
									int type = (int)checkCharacterButton.useSkillData.GetSkillType();
									int sceneNumScore = LiveUtils.GetSkillScoreOrder((GameDefine.eSkillType)(byte)type);
									//スコア加算
									if (tempScore_score < skillScorePower)
									{
										//前のスキルと値が違っていたらスキルを置き換える
										seceneOrderScore = sceneNumScore;
										tempScore_score = skillScorePower;
										// With isFirstSkillAppear set to true, AppearSkillBoard
										// sends Deep types to the score board. The combo-half
										// calls below leave it false, which sends them to the
										// combo board.
										tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton, isAppearSkillBoard: true, isFirstSkillAppear: true);
									}
									else if (tempScore_score == skillScorePower &&
											seceneOrderScore < sceneNumScore)
									{
										// スコア加成はかぶらないため、演出用に同じ数値がない場合は被せてよい
										seceneOrderScore = sceneNumScore;
										tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton, isAppearSkillBoard: true, isFirstSkillAppear: true);
									}
									else if (this._skillBoard_Score.gameObject.activeSelf)
									{
										//同種のスキルでスコアがより小さいスキルはボードに表示しない
										tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton, isAppearSkillBoard: false, isFirstSkillAppear: true);
									}
									else
									{
										seceneOrderScore = sceneNumScore;
										tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton, isAppearSkillBoard: true, isFirstSkillAppear: true);
									}

									// スコア加算の子グループであるコンボ加算のサイン
									int sceneNumCombo = LiveUtils.GetSkillComboOrder((GameDefine.eSkillType)(byte)type);
									//コンボ加算
									if (tempScore_combo < skillComboPower)
									{
										//前のスキルと値が違っていたらスキルを置き換える
										seceneOrderCombo = sceneNumCombo;
										tempScore_combo = skillComboPower;
										// The default arguments draw the board with
										// isFirstSkillAppear set to false, so this Deep skill's
										// icon goes on the combo board.
										tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton);
									}
									else if (tempScore_combo == skillComboPower &&
											seceneOrderCombo < sceneNumCombo)
									{
										seceneOrderCombo = sceneNumCombo;
										tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton);
									}
									else if (this._skillBoard_Combo.gameObject.activeSelf)
									{
										tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton, false);
									}
									else
									{
										seceneOrderCombo = sceneNumCombo;
										tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton);
									}
								}
								break;
							case GameDefine.eSkillType.All_Round:
								{
									//個々のボーナス値
									int skillComboPower = (int)checkCharacterButton.useSkillData.value;
									int skillLifePower = (int)checkCharacterButton.useSkillData.value2;

									// スキルブーストの加算
									if (skillBoostButtonId >= 0)
									{
										MasterSkillBoostType.SkillBoostType value = 
											_noteLine.skillBoostDic[skillBoostButtonId][checkCharacterButton.buttonId];
										skillComboPower = LiveUtils.GetSkillBoostValue(
											skillComboPower, 
											checkCharacterButton.useSkillData.GetSkillType(), 
											value);
										skillLifePower = LiveUtils.GetSkillBoostValue(
											skillLifePower, 
											checkCharacterButton.useSkillData.GetSkillType(), 
											value, 
											false);
									}

									//コンボ加算
									if (tempScore_combo < skillComboPower)
									{
										//前のスキルと値が違っていたらスキルを置き換える
										tempScore_combo = skillComboPower;
										// The arguments (true, true) draw the combo board. The
										// life half below passes false as the second argument,
										// which targets the life board, but only while hp is above
										// zero.
										tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton, true, true);
									}
									else if (this._skillBoard_Combo.gameObject.activeSelf)
									{
										tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton, false, true);
									}
									else
									{
										tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton, true, true);
									}

									//HP加算
									if (tempScore_life < skillLifePower)
									{
										//前のスキルと値が違っていたらスキルを置き換える
										tempScore_life = skillLifePower;
										// The life half competes against heal skills for the same
										// tempScore_life maximum.
										tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton, true, false);
									}
									else if (this._skillBoard_Life.gameObject.activeSelf)
									{
										tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton, false, false);
									}
									else
									{
										tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton, true, false);
									}
								}
								break;
							case GameDefine.eSkillType.Life_Recovery:
							case GameDefine.eSkillType.Perfect_Heal:
							case GameDefine.eSkillType.Great_Heal:
							case GameDefine.eSkillType.Nice_Heal:
								{
									//個々のボーナス値
									int skillLifePower = (int)checkCharacterButton.useSkillData.value;

									// スキルブーストの加算
									if (skillBoostButtonId >= 0)
									{
										MasterSkillBoostType.SkillBoostType value = 
											_noteLine.skillBoostDic[skillBoostButtonId][checkCharacterButton.buttonId];
										skillLifePower = LiveUtils.GetSkillBoostValue(
											skillLifePower, 
											checkCharacterButton.useSkillData.GetSkillType(), 
											value);
									}

									//HP加算
									if (tempScore_life < skillLifePower)
									{
										//前のスキルと値が違っていたらスキルを置き換える
										tempScore_life = skillLifePower;
										tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton, true);
									}
									else if (this._skillBoard_Life.gameObject.activeSelf &&
											tempScore_life != skillLifePower)
									{
										tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton, false);
									}
									else
									{
										tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton, true);
									}
								}
								break;
							default:
								{
									// Types with no running maximum always go through AppearSkill
									// with the board on. AppearSkillBoard draws only for types it
									// has a case for, such as Life_Guard.
									tmpcharacterIndex_score = this.AppearSkill(tmpcharacterIndex_score, posIndex, checkCharacterButton);
								}
								break;
						}

						// Runs for every triggered normal skill. The called method applies HP
						// damage only for the Sacrifice type.
						this.Skill_Sacrifice_Appear(checkCharacterButton);
					}
				}
			}

			// One cut-in per frame goes to the lowest position among all triggers. For example,
			// with triggers at positions 3 and 1, position 1 wins.
			if (tmpcharacterIndex_score >= 0)
			{
				// Converts the position index back to a button id, and characterButtons is indexed
				// by that id.
				int num = LiveDefine.NUM_CHARACTER_POSITION[tmpcharacterIndex_score];
				CharacterButton characterButton =
					this._noteLine.characterButtons[num];
				this._cutin.Appear(characterButton, characterButton.cardData);
			}
		}

		/// <summary>
		/// 一番前に出すキャラボタンを計算する
		/// </summary>
		/// <param name="cutinCharaId"></param>
		/// <param name="charaIndex"></param>
		/// <param name="button"></param>
		int AppearSkill(int cutinCharaId, int charaIndex, CharacterButton button, bool isAppearSkillBoard = true, bool isFirstSkillAppear = false)
		{
			// Keeps the smaller position index, with -1 meaning none yet. For example, current 2
			// with charaIndex 0 gives 0, and charaIndex 4 leaves 2.
			if (cutinCharaId == -1 || charaIndex < cutinCharaId)
			{
				cutinCharaId = charaIndex;
			}

			// スキルボードの表示判定　リボンがココで演出を上書きしない様に変更
			if (isAppearSkillBoard)
			{
				// Drawing the board is separate from the list and cut-in bookkeeping, so callers
				// can register a skill without redrawing its board.
				this.AppearSkillBoard(button, isFirstSkillAppear);
			}

			// Boost-type buttons are never added to _skillAppearList, so the multiplier, grade and
			// heal queries do not iterate them. They live only in _skillBoostAppearList.
			if (button.useSkillData.GetSkillType() != (GameDefine.eSkillType)LiveController.NUM_RIBONMESH_COUNT)
			{
				// Deep and All_Round skills call AppearSkill twice per trigger, and the Contains
				// check keeps a single entry.
				if (this._skillAppearList.Contains(button) == false)
					this._skillAppearList.Add(button);
			}

			return cutinCharaId;
		}

		//=========================================================================
		/// <summary>
		/// 無敵時間を更新する
		/// </summary>
		void Update_Invincible()
		{
			// 再生していないなら描画しない
			AudioManager am = SingletonMonoBehaviour<AudioManager>.instance;
			if ((am.IsPlayingSong() == false) || (am.IsPauseSong() != false))
			{
				return;
			}

			// The countdown runs only while isInvincible is true. It also stops while the song is
			// paused, because of the early return above.
			if (!this.isInvincible)
			{
				return;
			}

			// Decreases by the frame's real delta time.
			this._invincibleTime = this._invincibleTime - Time.deltaTime;

			if (this._invincibleTime < 0f)
			{
				// For example, 0.5 seconds left and a 0.6-second frame gives -0.1, which is then
				// set to -1 and the HP gauge returns to normal mode.
				this._invincibleTime = -1;
				this._hpGauge.NormalMode();
			}
		}

		//=========================================================================
		/// <summary>
		/// スロットリールの描画を更新する
		/// </summary>
		void Update_Display()
		{
			// 再生していないなら描画しない
			AudioManager am = SingletonMonoBehaviour<AudioManager>.instance;
			if ((am.IsPlayingSong() == false) || (am.IsPauseSong() != false))
			{
				return;
			}

			//スロットリール
			this._comboDisplay.UpdateAnime();
			this._scoreGauge.UpdateAnime();
		}

		/// <summary>
		/// 発動可能スキルの使用可否を整理
		/// </summary>
		void MakeSkillUseList()
		{
			// Both lists are rebuilt from scratch every frame. AppearSkill and the boost loop in
			// Update_CheckSkill add to them afterwards, and ClearSkillBoostButton removes boost
			// entries.
			this._skillAppearList.Clear();
			this._skillBoostAppearList.Clear();

			// Reads a fixed five character buttons, indices 0 to 4, and sorts each active skill
			// into the boost list or the normal list by its type.
			for (int i = 0; i < 5; i++)
			{
				var check = this._noteLine.characterButtons[i];
				if (check.IsSkillAppear())
				{
					if (check.useSkillData.GetSkillType() == (GameDefine.eSkillType)NUM_RIBONMESH_COUNT)
					{
						this._skillBoostAppearList.Add(check);
					}
					else
					{
						this._skillAppearList.Add(check);
					}
				}
			}
		}

		/// <summary>
		/// スキルブーストで最大のバフがあるボタンを返す
		/// キャラボタンが渡された場合、そのボタン以外の最大ボタンＩＤを返す
		/// </summary>
		/// <returns></returns>
		public int GetMaxSkillBoostButtonId(CharacterButton button = null)
		{
			// Stays -1 when no boost button qualifies, which callers treat as "no boost".
			int maxButtonId = -1;
			int maxSkillPower = -1;
			for (int i = 0; i < this._skillBoostAppearList.Count; i++)
			{
				var check = this._skillBoostAppearList[i];
				// When a button is passed in, it is excluded. For example, with boosts at 20 and
				// 30, passing the 30 button returns the id of the 20 button.
				if (button != null && button == check)
				{
					continue;
				}
				// The comparison is strict, so the first button in the list wins on equal values.
				if (maxSkillPower < (int)check.useSkillData.value)
				{
					maxSkillPower = (int)check.useSkillData.value;
					maxButtonId = check.buttonId;
				}
			}
			return maxButtonId;
		}

		/// <summary>
		/// スキルブーストのボタンを発動中リストから除去する
		/// </summary>
		public void ClearSkillBoostButton(CharacterButton button)
		{
			// Only boost-type buttons are removed, and any other button is ignored.
			if (button.useSkillData.GetSkillType() != (GameDefine.eSkillType)NUM_RIBONMESH_COUNT)
			{
				return;
			}
			if (this._skillBoostAppearList.Contains(button))
			{
				this._skillBoostAppearList.Remove(button);
			}
		}

		/// <summary>
		/// スキルによるスコア倍率を返す
		/// </summary>
		/// <param name="level"></param>
		/// <returns></returns>
		private float Skill_GetScoreTimes(Note.eGradeLevel level)
		{
			// Returns the single largest multiplier among the eligible skills, not their product.
			// The result never drops below 1.
			int num = this._skillAppearList.Count;
			int skillBoostButtonId = this.GetMaxSkillBoostButtonId();

			//得点倍率
			float sp = 1;
			for (int i = 0; i < num; ++i)
			{
				var characterButton = this._skillAppearList[i];

				// Types with no case below keep None as their requirement and reach the check that
				// follows.
				int requireGrade = (int)Note.eGradeLevel.None;
				int type = (int)characterButton.useSkillData.GetSkillType();
				switch ((GameDefine.eSkillType)type)
				{
					case GameDefine.eSkillType.Perfect_Score:

					// テンション加成として
					case GameDefine.eSkillType.Sacrifice:
					case GameDefine.eSkillType.Perfect_Ellegant:

					// 効果上昇の加成
					case GameDefine.eSkillType.Deep_Cute:
					case GameDefine.eSkillType.Deep_Cool:
					case GameDefine.eSkillType.Deep_Passion:
						requireGrade = (int)Note.eGradeLevel.Perfect;
						break;
					case GameDefine.eSkillType.Great_Score:
						requireGrade = (int)Note.eGradeLevel.Great;
						break;
					case GameDefine.eSkillType.Nice_Score:
						requireGrade = (int)Note.eGradeLevel.Nice;
						break;
				}

				// 種別が存在しなかった
				// グレードが発動条件を満たしていなかった
				if ((requireGrade < 0) || ((int)level < requireGrade))
				{
					continue;
				}

				// スキルブーストの加算
				int addValue = (int)characterButton.useSkillData.value;
				if (skillBoostButtonId >= 0)
				{
					MasterSkillBoostType.SkillBoostType value = 
						_noteLine.skillBoostDic[skillBoostButtonId][characterButton.buttonId];
					addValue = LiveUtils.GetSkillBoostValue(
						addValue, 
						(GameDefine.eSkillType)type, 
						value
					);
				}

				// Skill values are percentages. 120 gives 1.2, while 90 gives 0.9, which does not
				// beat the starting 1, so it has no effect.
				float c = addValue * 0.01f;
				if (c > sp)
				{
					sp = c;
				}
			}
			return sp;
		}

		/// <summary>
		/// スキルによるコンボ数倍率を返す
		/// </summary>
		/// <returns></returns>
		private float Skill_GetComboTimes()
		{
			int num = this._skillAppearList.Count;
			int skillBoostButtonId = this.GetMaxSkillBoostButtonId();

			//得点倍率
			float bouns = 1;
			// Below a combo of 2, no combo skill applies and the result is 1.
			if (this._combo >= 2)
			{
				// Starts at 100, which means 1.0, so only bonuses above 100 change the result. For
				// example, Combo_Score at 114 and a Deep combo value of 110 give 1.14.
				float tmpbouns = 100;
				for (int i = 0; i < num; ++i)
				{
					var characterButton = this._skillAppearList[i];
					int type = (int)characterButton.useSkillData.GetSkillType();
					switch ((GameDefine.eSkillType)type)
					{
						case GameDefine.eSkillType.All_Round:
						case GameDefine.eSkillType.Combo_Score:
							{
								// スキルブーストの加算
								int addValue = (int)characterButton.useSkillData.value;
								if (skillBoostButtonId >= 0)
								{
									MasterSkillBoostType.SkillBoostType value = 
										_noteLine.skillBoostDic[skillBoostButtonId][characterButton.buttonId];
									addValue = LiveUtils.GetSkillBoostValue(
										addValue, 
										(GameDefine.eSkillType)type, 
										value
									);
								}

								if (tmpbouns < addValue)
								{
									tmpbouns = addValue;
								}
							}
							break;
						case GameDefine.eSkillType.Deep_Cute:
						case GameDefine.eSkillType.Deep_Cool:
						case GameDefine.eSkillType.Deep_Passion:
							{
								// スキルブーストの加算
								int addValue = (int)characterButton.useSkillData.value2;
								if (skillBoostButtonId >= 0)
								{
									MasterSkillBoostType.SkillBoostType value = 
										_noteLine.skillBoostDic[skillBoostButtonId][characterButton.buttonId];
									addValue = LiveUtils.GetSkillBoostValue(
										addValue, 
										(GameDefine.eSkillType)type, 
										value,
										false
									);
								}

								if (tmpbouns < addValue)
								{
									tmpbouns = addValue;
								}
							}
							break;
					}
				}
				bouns = tmpbouns * 0.01f;
			}
			return bouns;
		}

		/// <summary>
		/// グレードスキルでグレードが変わるかどうかを返す
		/// </summary>
		/// <param name="level"></param>
		/// <returns></returns>
		private bool Skill_GetGradeToPerfect(Note.eGradeLevel level, ref int iconId)
		{
			// Convenience overload that discards the border level.
			Note.eGradeLevel borderLevel = Note.eGradeLevel.Perfect;
			return this.Skill_GetGradeToPerfect(level, ref iconId, out borderLevel);
		}

		/// <summary>
		/// グレードスキルでグレードが変わるかどうかを返す
		/// </summary>
		/// <param name="level"></param>
		/// <returns></returns>
		private bool Skill_GetGradeToPerfect(Note.eGradeLevel level, ref int iconId, out Note.eGradeLevel borderLevel)
		{
			// Each grade skill lowers the border, and the lowest border wins. For example,
			// Perfect_Score gives Great, and Great_Score active at the same time lowers it to
			// Nice.
			int append_num = this._skillAppearList.Count;
			int getIconId = iconId;

			borderLevel = Note.eGradeLevel.Perfect;
			CharacterButton borderButton = null;
			for (int i = 0; i < append_num; ++i)
			{
				var characterButton = this._skillAppearList[i];

				switch (characterButton.useSkillData.GetSkillType())
				{
					case GameDefine.eSkillType.Perfect_Score:
						if ((int)borderLevel > (int)Note.eGradeLevel.Great)
						{
							borderLevel = Note.eGradeLevel.Great;
							borderButton = characterButton;
							// The icon of whichever skill set the current border is remembered for
							// the caller.
							getIconId = (int)characterButton.useSkillData.GetIconId();
						}
						break;
					case GameDefine.eSkillType.Great_Score:
						if ((int)borderLevel > (int)Note.eGradeLevel.Nice)
						{
							borderLevel = Note.eGradeLevel.Nice;
							borderButton = characterButton;
							getIconId = (int)characterButton.useSkillData.GetIconId();
						}
						break;
					case GameDefine.eSkillType.Nice_Score:
						if ((int)borderLevel > (int)Note.eGradeLevel.Bad)
						{
							borderLevel = Note.eGradeLevel.Bad;
							borderButton = characterButton;
							getIconId = (int)characterButton.useSkillData.GetIconId();
						}
						break;
					case GameDefine.eSkillType.Perfect_Ellegant:
						if ((int)borderLevel > (int)Note.eGradeLevel.Miss)
						{
							borderLevel = Note.eGradeLevel.Miss;
							borderButton = characterButton;
							getIconId = (int)characterButton.useSkillData.GetIconId();
						}
						break;

					default:
						break;
				}
			}
			// スキルブーストの加算
			if (borderButton != null)
			{
				int skillBoostButtonId = this.GetMaxSkillBoostButtonId();
				if (skillBoostButtonId >= 0)
				{
					MasterSkillBoostType.SkillBoostType value = 
						_noteLine.skillBoostDic[skillBoostButtonId][borderButton.buttonId];
					// The border grade is passed as an int through GetSkillBoostValue, so a boost
					// can move it.
					borderLevel = (Note.eGradeLevel)LiveUtils.GetSkillBoostValue(
						(int)borderLevel, 
						borderButton.useSkillData.GetSkillType(),
						value
					);
				}
			}

			// A note is upgraded when its grade is at or above the border and is not already
			// Perfect. For example, with Nice_Score the border is Bad, so Great upgrades and Miss
			// does not.
			if (((int)borderLevel <= (int)level) && (level != Note.eGradeLevel.Perfect))
			{
				// iconId is written only when the result is true. Otherwise the caller's value
				// stays unchanged.
				iconId = getIconId;
				return true;
			}

			return false;
		}
		/// <summary>
		/// イージーコンボスキルでグレードが変わるかどうかを返す
		/// </summary>
		/// <param name="level"></param>
		/// <returns></returns>
		private bool  Skill_GetEasyCombo(Note.eGradeLevel level, ref Note.eGradeLevel borderLevel, ref int iconId)
		{
			// borderLevel starts from the caller's value, and skills can only lower it further.
			int append_num = this._skillAppearList.Count;
			int getIconId = iconId;
			
			CharacterButton borderButton = null;
			for (int i = 0; i < append_num; ++i)
			{
				var characterButton = this._skillAppearList[i];

				switch (characterButton.useSkillData.GetSkillType())
				{
				case GameDefine.eSkillType.Easy_Combo_Nice:
					if ((int)borderLevel > (int)Note.eGradeLevel.Nice)
					{
						borderLevel = Note.eGradeLevel.Nice;
						borderButton = characterButton;
						getIconId = (int)characterButton.useSkillData.GetIconId();
					}
					break;
				case GameDefine.eSkillType.Easy_Combo_Bad:
				// Combo_Heal uses the same Bad threshold as Easy_Combo_Bad.
				case GameDefine.eSkillType.Combo_Heal:
					if ((int)borderLevel > (int)Note.eGradeLevel.Bad)
					{
						borderLevel = Note.eGradeLevel.Bad;
						borderButton = characterButton;
						getIconId = (int)characterButton.useSkillData.GetIconId();
					}
					break;
				case GameDefine.eSkillType.Easy_Combo_Miss:
					if ((int)borderLevel > (int)Note.eGradeLevel.Miss)
					{
						borderLevel = Note.eGradeLevel.Miss;
						borderButton = characterButton;
						getIconId = (int)characterButton.useSkillData.GetIconId();
					}
					break;
					default:
					break;
				}
			}
			// スキルブーストの加算
			if (borderButton != null)
			{
				int skillBoostButtonId = this.GetMaxSkillBoostButtonId();
				if (skillBoostButtonId >= 0)
				{
					MasterSkillBoostType.SkillBoostType value = 
						_noteLine.skillBoostDic[skillBoostButtonId][borderButton.buttonId];
					borderLevel = (Note.eGradeLevel)LiveUtils.GetSkillBoostValue(
						(int)borderLevel, 
						borderButton.useSkillData.GetSkillType(),
						value
					);
				}
			}
			
			// Applies only to grades below Great. For example, with Easy_Combo_Bad a Bad note
			// returns true and a Miss note returns false.
			if (((int)borderLevel <= (int)level) && (level < Note.eGradeLevel.Great))
			{
				iconId = getIconId;
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Returns true if any active skill has the Perfect_Ellegant type.
		/// </summary>
		private bool Skill_IsPerfectElegant()
		{
			int append_num = this._skillAppearList.Count;
			for (int i = 0; i < append_num; ++i)
			{
				var characterButton = this._skillAppearList[i];

				if (characterButton.useSkillData.GetSkillType() == GameDefine.eSkillType.Perfect_Ellegant)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Returns true if any active skill has the Life_Guard type.
		/// </summary>
		private bool Skill_GetLifeGuard()
		{
			int append_num = this._skillAppearList.Count;
			for (int i = 0; i < append_num; ++i)
			{
				var characterButton = this._skillAppearList[i];

				if (characterButton.useSkillData.GetSkillType() == GameDefine.eSkillType.Life_Guard)
				{
					return true;
				}
			}
			return false;
		}
		//=========================================================================
		/// <summary>
		/// 犠牲スキルスキルで最大値を超えてダメージ
		/// </summary>
		/// <param name="button"></param>
		private void Skill_Sacrifice_Appear(CharacterButton button)
		{

			// No sacrifice damage is taken while a life guard is active or the player is
			// invincible.
			if ((!Skill_GetLifeGuard()) && (!this.isInvincible))
			{
				if (button.useSkillData.GetSkillType() == GameDefine.eSkillType.Sacrifice)
				{
					TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
					// In multi_party play, damage applies only when the sacrifice button sits at
					// the local viewer's own party position. A sacrifice skill at another position
					// returns without damage.
					if (liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.multi_party &&
						liveTemp._partyUserList.ContainsKey(Certification.ViewerId))
					{
						TempData.LiveTempData.PartyUserInfo _PartyUserInfo = liveTemp._partyUserList[Certification.ViewerId];
						if (LiveDefine.NUM_CHARACTER_POSITION[(int)_PartyUserInfo.position] != button.buttonId)
						{
							return;
						}
					}

					// The damage amount is the skill's trigger value.
					this._hpGauge.SkillDamage((int)button.useSkillData.GetSkillTriggerValue());
				}
			}
		}
		//=========================================================================
		/// <summary>
		/// グレードによる回復番号の回復量を返す
		/// </summary>
		/// <param name="level"></param>
		/// <returns></returns>
		private int Skill_HealFromGrade(Note.eGradeLevel level)
		{
			int tempCureValue = 0;
			// Once HP is zero or below, no skill heals.
			if (this._hpGauge.param <= 0)
			{
				return 0;
			}
			int num = this._skillAppearList.Count;
			int skillBoostButtonId = this.GetMaxSkillBoostButtonId();
			// Returns the largest single heal among the active skills whose grade requirement the
			// note meets, not a sum.
			for (int i = 0; i < num; ++i)
			{
				var characterButton = this._skillAppearList[i];
				int cureValue = 0;

				int type = (int)characterButton.useSkillData.GetSkillType();
				switch ((GameDefine.eSkillType)type)
				{
					case GameDefine.eSkillType.All_Round:
						if ((int)level >= (int)Note.eGradeLevel.Perfect)
						{
							// All_Round heals by its life half, value2, boosted with the extra
							// false argument, the same as in Update_CheckSkill.
							cureValue = (int)characterButton.useSkillData.value2;

							// スキルブーストの加算
							if (skillBoostButtonId >= 0)
							{
								MasterSkillBoostType.SkillBoostType value = 
									_noteLine.skillBoostDic[skillBoostButtonId][characterButton.buttonId];
								cureValue = LiveUtils.GetSkillBoostValue(
									cureValue, 
									(GameDefine.eSkillType)type, 
									value,
									false
								);
							}
						}
						break;
					case GameDefine.eSkillType.Perfect_Heal:
						if ((int)level >= (int)Note.eGradeLevel.Perfect)
						{
							cureValue = (int)characterButton.useSkillData.value;

							// スキルブーストの加算
							if (skillBoostButtonId >= 0)
							{
								MasterSkillBoostType.SkillBoostType value = 
									_noteLine.skillBoostDic[skillBoostButtonId][characterButton.buttonId];
								cureValue = LiveUtils.GetSkillBoostValue(
									cureValue, 
									(GameDefine.eSkillType)type, 
									value
								);
							}
						}
						break;
					case GameDefine.eSkillType.Great_Heal:
						if ((int)level >= (int)Note.eGradeLevel.Great)
						{
							cureValue = (int)characterButton.useSkillData.value;

							// スキルブーストの加算
							if (skillBoostButtonId >= 0)
							{
								MasterSkillBoostType.SkillBoostType value = 
									_noteLine.skillBoostDic[skillBoostButtonId][characterButton.buttonId];
								cureValue = LiveUtils.GetSkillBoostValue(
									cureValue, 
									(GameDefine.eSkillType)type, 
									value
								);
							}
						}
						break;
					case GameDefine.eSkillType.Nice_Heal:
						if ((int)level >= (int)Note.eGradeLevel.Nice)
						{
							cureValue = (int)characterButton.useSkillData.value;

							// スキルブーストの加算
							if (skillBoostButtonId >= 0)
							{
								MasterSkillBoostType.SkillBoostType value = 
									_noteLine.skillBoostDic[skillBoostButtonId][characterButton.buttonId];
								cureValue = LiveUtils.GetSkillBoostValue(
									cureValue, 
									(GameDefine.eSkillType)type, 
									value
								);
							}
						}
						break;
					case GameDefine.eSkillType.Life_Guard:
						// Life_Guard starts from a base of 0. It contributes only what
						// GetSkillBoostValue returns for that base, and nothing at all without a
						// boost button.
						if (((int)level >= (int)Note.eGradeLevel.Perfect))
						{
							// スキルブーストの加算
							if (skillBoostButtonId >= 0)
							{
								MasterSkillBoostType.SkillBoostType value = 
									_noteLine.skillBoostDic[skillBoostButtonId][characterButton.buttonId];
								cureValue = LiveUtils.GetSkillBoostValue(
									cureValue, 
									(GameDefine.eSkillType)type, 
									value
								);
							}
						}
						break;
					default:
						{
						}
						break;
				}

				if (cureValue > tempCureValue)
				{
					tempCureValue = cureValue;
				}
			}
			return tempCureValue;
		}


		//=========================================================================
		/// <summary>
		/// スキルボードを表示する
		/// </summary>
		/// <param name="button"></param>
		private void AppearSkillBoard(CharacterButton button, bool isFirstSkillAppear = false)
		{
			GameDefine.eSkillType eType = button.useSkillData.GetSkillType();

			// ブーストスキルによるアイコンの分岐
			string skillNumString = "skill_{0:D2}_2";
			int boostButtonId = this.GetMaxSkillBoostButtonId();
			if (boostButtonId >= 0)
			{
				skillNumString = "skill_{0:D2}_3";
			}

			switch (eType)
			{
				// Every heal type and Life_Guard share the life board.
				case GameDefine.eSkillType.Life_Guard:
				case GameDefine.eSkillType.Life_Recovery:
				case GameDefine.eSkillType.Perfect_Heal:
				case GameDefine.eSkillType.Great_Heal:
				case GameDefine.eSkillType.Nice_Heal:
					this._skillBoard_Life.SetSprite(
						SingletonMonoBehaviour<LiveController>.instance.liveUICollection, 
						string.Format(skillNumString, button.useSkillData.GetIconId())
					);
					this._skillBoard_Life.gameObject.SetActive(true);
					break;
				case GameDefine.eSkillType.Combo_Score:
					this._skillBoard_Combo.SetSprite(
						SingletonMonoBehaviour<LiveController>.instance.liveUICollection, 
						string.Format(skillNumString, button.useSkillData.GetIconId())
					);
					this._skillBoard_Combo.gameObject.SetActive(true);
					break;
				case GameDefine.eSkillType.All_Round:
					// All_Round puts its combo half on the combo board and its life half on the
					// life board. The life board is drawn only while hp is above zero.
					if (isFirstSkillAppear)
					{
						this._skillBoard_Combo.SetSprite(
							SingletonMonoBehaviour<LiveController>.instance.liveUICollection, 
							string.Format(skillNumString, button.useSkillData.GetIconId())
						);
						this._skillBoard_Combo.gameObject.SetActive(true);
					}
					else if (this.hp > 0)
					{
						this._skillBoard_Life.SetSprite(
							SingletonMonoBehaviour<LiveController>.instance.liveUICollection, 
							string.Format(skillNumString, button.useSkillData.GetIconId())
						);
						this._skillBoard_Life.gameObject.SetActive(true);
					}
					break;
				case GameDefine.eSkillType.Perfect_Score:
				case GameDefine.eSkillType.Great_Score:
				case GameDefine.eSkillType.Nice_Score:
				case GameDefine.eSkillType.Perfect_Ellegant:
					this._skillBoard_Score.SetSprite(
						SingletonMonoBehaviour<LiveController>.instance.liveUICollection, 
						string.Format(skillNumString, button.useSkillData.GetIconId())
					);
					this._skillBoard_Score.gameObject.SetActive(true);
					break;
				case GameDefine.eSkillType.Deep_Cute:
				case GameDefine.eSkillType.Deep_Cool:
				case GameDefine.eSkillType.Deep_Passion:
					// Deep types put their score half on the score board and their combo half on
					// the combo board, as chosen by the caller's isFirstSkillAppear.
					if (isFirstSkillAppear)
					{
						this._skillBoard_Score.SetSprite(
							SingletonMonoBehaviour<LiveController>.instance.liveUICollection, 
							string.Format(skillNumString, button.useSkillData.GetIconId())
						);
						this._skillBoard_Score.gameObject.SetActive(true);
					}
					else
					{
						this._skillBoard_Combo.SetSprite(
							SingletonMonoBehaviour<LiveController>.instance.liveUICollection, 
							string.Format(skillNumString, button.useSkillData.GetIconId())
						);
						this._skillBoard_Combo.gameObject.SetActive(true);
					}
					break;
				// Sacrifice shares the score board, and a type with no case here draws nothing.
				case GameDefine.eSkillType.Sacrifice:
					this._skillBoard_Score.SetSprite(
						SingletonMonoBehaviour<LiveController>.instance.liveUICollection,
						string.Format(skillNumString, button.useSkillData.GetIconId())
					);
					this._skillBoard_Score.gameObject.SetActive(true);
					break;
			}
		}

		//=========================================================================
	}
}

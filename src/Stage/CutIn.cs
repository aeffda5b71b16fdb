/*
 * Shows a skill cut-in during a live by laying out sprites and an optional 2D character animation,
 * then sliding and fading them over about two seconds. StartInit has to run before Appear: it
 * reads the quality setting, assigns default sprites and, in 2D quality outside commu mode,
 * creates the animation. CreateSkillTexture packs every skill name into one texture, with one
 * sprite per entry labelled by its index; SetSkill later finds that sprite through the button id.
 * Appear resets the shared timer, target position and colours, and Update advances them each frame
 * until Enable(false) moves everything off screen.
 */
using UnityEngine;

namespace Stage
{
		public class CutIn : MonoBehaviour
		{
				// 演奏開始エリアのXの原点
				const float NumCenterX = 0.0f;
				// カーテン中心点からのしっくり来る移動値
				const float NumAnimeMoveLength = 80.0f;

				/// <summary>
				/// Sorting orders for the layers, where a higher value draws in front: the black
				/// backdrop at 400 sits behind the skill name, character icon and skill icon.
				/// </summary>
				private const int NUM_BLACK_SORTING_ORDER = 400;
				private const int NUM_CHARACTER_SORTING_ORDER = 410;
				private const int NUM_SKILLNAME_SORTING_ORDER = 425;
				private const int NUM_CHARAICON_SORTING_ORDER = 430;
				private const int NUM_SKILLICON_SORTING_ORDER = 435;

				// 背景
				private const string STR_BLACKIMAGE_IMAGENAME = "gauge_hp_01";
				//  背景
				private const string STR_SKILLBASEALL_IMAGENAME = "skill_base_{0:D2}";
				// 演出エフェクト
				private const string STR_SKILLEFFECT_IMAGENAME = "skill_effect_{0:D2}";

				private const string STR_CHARACTERCOLLECTION_NAME = "character";
				private const string STR_CHARACTERICONFRAME_NAME = "skill_idol_frame_01";
				/// <summary>
				/// The {0:D2} format pads to two digits, so cut-in type 1 gives "in_start_01". Only
				/// types 1 and 2 get an end callback in SetTk2DCollection.
				/// </summary>
				private const string STR_CUTIN_ANIME = "in_start_{0:D2}";

				private const string STR_PLANE_NAME = "PLN_dam_chara_00";			// プレーンのオブジェクト名
				private const string STR_CUTIN_ANIME_NAME = "Anime/Live/2D/pf_fl_liv_cutin_00";			// カットインのアニメーション

				// モーション取得用定数
				private const string STR_MOTION_ALL = "MOT_all";	// モーション名

				/// <summary>
				/// Values are compared with GetCutinType(). Only FromRight is tested, and any other
				/// value takes the left-side path in Appear.
				/// </summary>
				private enum eCutInType
				{
						FromLeft = 1,  // カットインが左側から来る
						FromRight = 2,  // カットインが右側から来る
				}

				// 背景
				[UnityEngine.SerializeField]
				tk2dSprite _blackImage;
				// スキル名演出一式の親
				[UnityEngine.SerializeField]
				GameObject _skillAllParent;
				// カットインの背景
				[UnityEngine.SerializeField]
				tk2dSprite _skillAll;
				// 演出エフェクト、複数あるパターンから選出
				[UnityEngine.SerializeField]
				tk2dSprite _skillEffect;
				// スキル名の名前
				[UnityEngine.SerializeField]
				tk2dSprite _skillName;
				// 演奏者のフレーム
				[UnityEngine.SerializeField]
				tk2dSprite _iconFrame;
				// 演奏者のアイコン
				[UnityEngine.SerializeField]
				tk2dSprite _iconImage;
				// スキルアイコン
				[UnityEngine.SerializeField]
				tk2dSprite _skillIconImage;

				/// <summary>
				/// Set in StartInit. Quality2D decides both whether the animation is built and
				/// whether Appear calls SetCharacter.
				/// </summary>
				LocalData.OptionData.eQualityType _qualityType;

				// カットインアニメ
				GameObject _anime;
				// カットインアニメのモーションコントローラ
				MELVEFEN.Main.FlMotion _motion;
				// プレーンコントローラ
				MELVEFEN.Main.FlPlane _plane;

				// 有効化しているかどうか
				bool _enable = false;
				// カットイン演出の進行度
				float positionAnime = 0f;
				// 移動のターゲットポジション
				float positionAnimeTargetX = 0f;

				// スキル名のレンダーテクスチャ
				UnityEngine.Texture2D _skillNameTexture = null;
				// ゲッター
				string[] _skillNameSprLabel = null;

				// 演奏者アイコンのオフセット
				UnityEngine.Vector3 _offsetPos = new UnityEngine.Vector3(0.0f, 320.0f);

				/// <summary>
				/// Cached in Awake. Enable, Appear and Update use them without null checks, so the
				/// matching serialized fields need to be assigned.
				/// </summary>
				Transform _thisTransform;
				Transform _skillAllParentTransform;
				Transform _skillAllTransform;
				Transform _skillEffectTransform;
				Transform _skillNameTransform;

				/// <summary>
				/// Gets evaluated at elapsed seconds and feeds Lerp's two segments: it holds 0
				/// until 0.2s, reaches 1 at 0.4s (slid to centre), holds until 1.8s, then reaches 2
				/// at 2s (slid out the other side).
				/// </summary>
				AnimationCurve curve2 = new AnimationCurve(new Keyframe(0.2f, 0f), new Keyframe(0.4f, 1f), new Keyframe(1.8f, 1f), new Keyframe(2f, 2f));

				// 透明度
				AnimationCurve alphaCurve2 = new AnimationCurve(new Keyframe(0.2f, 0f), new Keyframe(0.4f, 1f), new Keyframe(1.8f, 1f), new Keyframe(2f, 0f));
				/// <summary>
				/// Starts rising at time 0, so the backdrop begins darkening before the skill
				/// sprites appear and starts clearing at 1.6s.
				/// </summary>
				AnimationCurve alphaCurve3 = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.4f, 1f), new Keyframe(1.6f, 1f), new Keyframe(2f, 0f));

				private void Awake()
				{
						_thisTransform = this.transform;
						_skillAllParentTransform = ((_skillAllParent != null)?(_skillAllParent.transform):(null));
						_skillAllTransform = ((_skillAll != null)?(_skillAll.transform):(null));
						_skillEffectTransform = ((_skillEffect != null)?(_skillEffect.transform):(null));
						_skillNameTransform = ((_skillName != null)?(_skillName.transform):(null));

						// Starts hidden off screen, and with _enable false Update does nothing
						// until Appear.
						Enable(false);
				}

				/// <summary>
				/// 外部から初期化時に呼び出されるメソッド.
				/// </summary>
				public void StartInit()
				{
						// Must be read before SetTk2DCollection, which branches on it.
						_qualityType = SingletonMonoBehaviour<TempData>.instance.liveTemp.playModeQuality;

						SetTk2DCollection();
				}

				protected virtual void SetTk2DCollection()
				{
						_blackImage.SetSprite(SingletonMonoBehaviour<LiveController>.instance.liveUICollection, STR_BLACKIMAGE_IMAGENAME);
						_iconFrame.SetSprite(SingletonMonoBehaviour<LiveController>.instance.liveUICollection, STR_CHARACTERICONFRAME_NAME);
						_skillEffect.SetSprite(SingletonMonoBehaviour<LiveController>.instance.liveUICollection, string.Format(STR_SKILLEFFECT_IMAGENAME, 1));		// 名前と被っていないものを初期値で入れておく

						if (_qualityType == LocalData.OptionData.eQualityType.Quality2D && !SingletonMonoBehaviour<TempData>.instance.liveTemp.isCommu)
						{
								// The prefab goes under this object, hidden, and raised by
								// _offsetPos (320 units up).
								_anime = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(STR_CUTIN_ANIME_NAME));
								GameObjectUtility.SetTransformParent(_anime, this.transform);

								_anime.gameObject.SetActive(false);

								_anime.transform.localPosition = _offsetPos;

								// モーションの取得
								MELVEFEN.Main.FlRoot flRoot = _anime.transform.FindChild(MELVEFEN.Main.FlCommon.RootName).GetComponent<MELVEFEN.Main.FlRoot>();
								_motion = flRoot.FindUI<MELVEFEN.Main.FlMotion>(flRoot.gameObject, STR_MOTION_ALL, false);

								// Both motions hide the animation through EndAnimation when they
								// end, so it does not stay visible after playing once.
								_motion.SetAction(string.Format(STR_CUTIN_ANIME, 1), EndAnimation, MELVEFEN.Main.FlMotionActionTypes.End);
								_motion.SetAction(string.Format(STR_CUTIN_ANIME, 2), EndAnimation, MELVEFEN.Main.FlMotionActionTypes.End);
								_motion.SetSortOffset(1);
								_plane = flRoot.FindUI<MELVEFEN.Main.FlPlane>(flRoot.gameObject, STR_PLANE_NAME, false);
						}
				}

				/// <summary>
				/// 1列に並べたスキル名テクスチャを作成する。
				/// </summary>
				public void CreateSkillTexture(UnityEngine.Texture[] texSkillName)
				{
						// テクスチャの幅、高さを計算する。
						int texturesNum = 0;
						// Every non-null texture is stacked in one column, so the strip is as wide
						// as the widest and as tall as all of them together. Example: 200x40,
						// null, 150x30 gives 200x70.
						float maxWidth = 0.0f;
						float totalHeight = 0.0f;
						for (int i = 0; i < texSkillName.Length; i++)
						{
								if (texSkillName[i] != null)
								{
										texturesNum += 1;
										maxWidth = UnityEngine.Mathf.Max(maxWidth, texSkillName[i].width);
										totalHeight += texSkillName[i].height;
								}
						}

						// スキル名テクスチャが1つもない場合
						if (texturesNum == 0)
						{
								_skillNameTexture = null;
								_skillNameSprLabel = null;
								return;
						}

						UnityEngine.RenderTexture tmpRT = null;
						// If either texture construction throws, no skill name texture exists, and
						// SetSkill then leaves _skillName unchanged.
						try
						{
								// レンダーテクスチャ設定
								tmpRT = new UnityEngine.RenderTexture((int)maxWidth, (int)totalHeight, 0);
								_skillNameTexture = new UnityEngine.Texture2D((int)maxWidth, (int)totalHeight);
						}
						catch (System.Exception)
						{
								_skillNameTexture = null;
								_skillNameSprLabel = null;
								return;
						}

						// ゲッターを作成する。
						_skillNameSprLabel = new string[texSkillName.Length];
						UnityEngine.Rect[] subRect = new UnityEngine.Rect[texSkillName.Length];
						UnityEngine.Vector2[] centerPos = new UnityEngine.Vector2[texSkillName.Length];

						// レンダーテクスチャ設定および、サブ情報作成
						UnityEngine.Graphics.SetRenderTarget(tmpRT);
						UnityEngine.GL.Clear(true, true, UnityEngine.Color.clear);
						UnityEngine.GL.PushMatrix();
						// Bottom is totalHeight and top is 0, so y grows downward from the top and
						// currentHeight serves as each texture's top edge when drawing.
						UnityEngine.GL.LoadPixelMatrix(0, (int)maxWidth, (int)totalHeight, 0);
						int currentHeight = 0;
						for (int i = 0; i < texSkillName.Length; i++)
						{
								UnityEngine.Texture texture = texSkillName[i];
								// Every entry, null ones included, gets its index as label,
								// keeping labels aligned with button ids.
								_skillNameSprLabel[i] = i.ToString();

								if (texture != null)
								{
										// 横幅は左端を合わせるように1列に配置していく。
										UnityEngine.Rect textureRect = new UnityEngine.Rect(0, currentHeight, texture.width, texture.height);
										UnityEngine.Graphics.DrawTexture(textureRect, texture);
										subRect[i] = new UnityEngine.Rect(0, currentHeight, texture.width, texture.height);
										centerPos[i] = new UnityEngine.Vector2(texture.width / 2, texture.height / 2);
										currentHeight += texture.height;
								}
								else
								{
										// A null entry gets a 1x1 placeholder at the current
										// height and advances nothing. In the example, entry 1 is
										// (0,40,1,1) and entry 2 then starts at y 40.
										subRect[i] = new UnityEngine.Rect(0, currentHeight, 1, 1);
										centerPos[i] = new UnityEngine.Vector2(0, 0);
								}
						}

						// レンダーテクスチャをドカーンする。
						_skillNameTexture.ReadPixels(new UnityEngine.Rect(0, 0, maxWidth, totalHeight), 0, 0);
						_skillNameTexture.Apply();

						// UI用tk2dを作成する。
						UnityEngine.GL.PopMatrix();
						UnityEngine.Graphics.SetRenderTarget(null);
						tmpRT.Release();

						// Builds one sprite per label from the packed texture. The scale uses the
						// same TextureScaleRatio as the character icon.
						_skillName.Collection = tk2dSpriteCollectionData.CreateFromTexture(_skillNameTexture, tk2dSpriteCollectionSize.ForTk2dCamera(), _skillNameSprLabel, subRect, centerPos);
						_skillName.Build();
						_skillName.SortingOrder = NUM_SKILLNAME_SORTING_ORDER;
						float ratio = ResourcesManager.TextureScaleRatio;
						_skillName.scale = new Vector3(ratio, ratio, 1.0f);
				}

				private void SetCharacterIcon(CharacterButton button)
				{
						_iconImage.Collection = button.charaCollection;
						// Always shows sprite 0 of the button's own collection.
						_iconImage.SetSprite(0);
						_iconImage.Build();
						_iconImage.SortingOrder = NUM_CHARAICON_SORTING_ORDER;
						UnityEngine.Vector3 scale = UnityEngine.Vector3.zero;
						float ratio = ResourcesManager.TextureScaleRatio;
						scale.Set(ratio, ratio, 1f);
						_iconImage.scale = scale;
				}

				private void SetSkillIcon(CharacterButton button)
				{
						// The sprite name comes from the skill's icon id, for example id 3 gives
						// "skill_03".
						_skillIconImage.SetSprite(SingletonMonoBehaviour<LiveController>.instance.liveUICollection, string.Format("skill_{0:D2}", button.cardData.liveSkillData.GetIconId()));
						_skillIconImage.SortingOrder = NUM_SKILLICON_SORTING_ORDER;
				}

				private void SetCharacter(CharacterButton button, WorkCardData.CardData card)
				{
						int charaId = button.buttonId;

						// Returns without showing anything when no animation was built (non-2D
						// quality or commu mode).
						if (_anime == null || _plane == null)
						{
								return;
						}
						_anime.gameObject.SetActive(true);
						UnityEngine.Texture2D texture = (UnityEngine.Texture2D)SingletonMonoBehaviour<LiveController>.instance.characterTexture[charaId];
						_plane.SetOuterResizeTexture(texture);

						if (_motion != null)
						{
								// アニメーションのモーション種別の取得
								_motion.SetMotionPlay(string.Format(STR_CUTIN_ANIME, card.liveSkillData.GetCutinType()));
						}
				}

				private void EndAnimation()
				{
						_anime.gameObject.SetActive(false);
				}

				private void SetSkill(CharacterButton button, WorkCardData.LiveSkillData skill)
				{
						if (_skillNameSprLabel != null && _skillNameTexture != null)
						{
								// buttonId indexes the array built by CreateSkillTexture, so it
								// has to be below the length of the array passed there.
								string skillLabel = _skillNameSprLabel[button.buttonId];
								if (!string.IsNullOrEmpty(skillLabel))
								{
										_skillName.SetSprite(skillLabel);
								}
						}
						// Uses the collection _skillEffect already holds, set in
						// SetTk2DCollection.
						_skillEffect.SetSprite(string.Format(STR_SKILLEFFECT_IMAGENAME, skill.GetIconId()));
				}

				private void SetBaseImage(CharacterButton button)
				{
						int character_kind = (int)button.cardData.GetRarity();
						// Each attribute owns three consecutive base images. Attribute 2 starts at
						// offset 3.
						int attribute_kind = ((int)button.cardData.GetAttribute() - 1) * 3;

						// Rarities 3–4, 5–6 and 7–8 map to 1, 2 and 3. Rarities 1 and 2 keep their
						// own value, and others stay unchanged. Example: attribute 2, rarity 5
						// gives 3 + 2 = 5, "skill_base_05".
						switch (character_kind)
						{
								case 1:
								case 2:
										// 通常状態
										break;
								case 3:
								case 4:
										character_kind = 1;
										break;
								case 5:
								case 6:
										character_kind = 2;
										break;
								case 7:
								case 8:
										character_kind = 3;
										break;
						}

						attribute_kind += character_kind;

						_skillAll.SetSprite(SingletonMonoBehaviour<LiveController>.instance.liveUICollection, string.Format(STR_SKILLBASEALL_IMAGENAME, attribute_kind));
				}

				/// <summary>
				/// スキルカットインを表示する
				/// </summary>
				public void Appear(CharacterButton button, WorkCardData.CardData card)
				{
						// A call while a cut-in is running is dropped, not queued.
						if (_enable)
						{
								return;
						}

						// スキル演出設定があったらスキル演出を出す.
						if (SingletonMonoBehaviour<LocalData>.instance.option.showCutin)
						{
								SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCard((int)card.GetCardId(), SoundDefine.GetLiveSkillVoice(), false);
								if (_qualityType == LocalData.OptionData.eQualityType.Quality2D)
								{
										SetCharacter(button, card);
										_blackImage.gameObject.SetActive(true);
								}
								else
								{
										_blackImage.gameObject.SetActive(false);
										_skillAllParent.gameObject.SetActive(true);
								}
						}
						else
						{
								_skillAllParent.gameObject.SetActive(false);
								_blackImage.gameObject.SetActive(false);
						}

						// The base image and skill sprites are set even when cut-ins are switched
						// off in the options.
						SetBaseImage(button);
						SetSkill(button, card.liveSkillData);

						// In 2D mode the icon frame is hidden. Otherwise the icons are set and the
						// name and effect are moved to x = 50.
						if (SingletonMonoBehaviour<TempData>.instance.liveTemp.Is2DMode())
						{
								_iconFrame.gameObject.SetActive(false);
						}
						else
						{
								_iconFrame.gameObject.SetActive(true);
								SetCharacterIcon(button);
								SetSkillIcon(button);

								{
										// 表示の都合上座標調整
										UnityEngine.Vector3 pos = _skillNameTransform.localPosition;
										pos.x = 50.0f;
										_skillNameTransform.localPosition = pos;

										pos = _skillEffectTransform.localPosition;
										pos.x = 50.0f;
										_skillEffectTransform.localPosition = pos;
								}
						}

						// カットイン演出開始設定
						Enable(true);

						// カットイン演出の位置について決める
						positionAnimeTargetX = -NumAnimeMoveLength;
						// With the target at -80 (from left), the base starts at -80, slides to 0
						// and leaves at +80. FromRight mirrors this.
						if (card.liveSkillData.GetCutinType() == (int)eCutInType.FromRight)
						{
								positionAnimeTargetX = NumAnimeMoveLength;
						}

						{
								UnityEngine.Vector3 pos = _skillAllTransform.localPosition;
								pos.x = positionAnimeTargetX;
								_skillAllTransform.localPosition = pos;
						}

						{
								// Every sprite starts fully transparent (white for the skill
								// parts, black for the backdrop), so nothing shows until Update
								// fades it in.
								UnityEngine.Color color = _skillAll.color;

								color.r = 1f;
								color.g = 1f;
								color.b = 1f;
								color.a = 0f;

								_skillAll.color = color;
								_skillEffect.color = color;
								_skillName.color = color;
								_iconFrame.color = color;
								_iconImage.color = color;
								_skillIconImage.color = color;

								color.r = 0f;
								color.g = 0f;
								color.b = 0f;
								color.a = 0f;

								_blackImage.color = color;
								_blackImage.SortingOrder = NUM_BLACK_SORTING_ORDER;
						}
						// Resets the timer that Update advances, restarting the curves.
						positionAnime = 0f;
				}

				public void Pause()
				{
						// Only the 2D animation speed changes. Update freezes the slide itself
						// whenever the song is paused.
						if (_motion != null)
						{
								_motion.SetMotionSpeed(0f, true);
						}
				}

				public void Resume()
				{
						if (_motion != null)
						{
								_motion.SetMotionSpeed(1f, true);
						}
				}

				private void Update()
				{
						// The timer does not advance while the song is paused, so the slide and
						// fade hold where they are.
						if (SingletonMonoBehaviour<AudioManager>.instance.IsPauseSong()) return;
						if (!_enable)
						{
								return;
						}

						positionAnime += UnityEngine.Time.deltaTime;

						{
								UnityEngine.Vector3 pos = _skillAllTransform.localPosition;
								// For example, at a curve value of 0.5 moving from the left,
								// Lerp(-80, 0, 80, 0.5) gives -40. At 1 it gives 0.
								pos.x = Lerp(positionAnimeTargetX, 0.0f, -positionAnimeTargetX, curve2.Evaluate(positionAnime));
								_skillAllTransform.localPosition = pos;
						}

						{
								UnityEngine.Color color = _skillAll.color;
								color.a = Lerp(0f, 1f, 0.0f, alphaCurve2.Evaluate(positionAnime));
								_skillAll.color = color;
								_skillEffect.color = color;
								_skillName.color = color;
								_iconFrame.color = color;
								_iconImage.color = color;
								_skillIconImage.color = color;

								if (_blackImage.gameObject.activeSelf)
								{
										color = _blackImage.color;
										// The backdrop reaches at most half alpha.
										color.a = Lerp(0f, 0.5f, 0.0f, alphaCurve3.Evaluate(positionAnime));
										_blackImage.color = color;
								}
						}

						// Past 2s the effect ends. Lerp already returns its last key from a value
						// of 2 onward.
						if (positionAnime > 2f)
						{
								End();
						}
				}

				/// <summary>
				/// Piecewise interpolation: values below 1 run key1 to key2, values from 1 to below
				/// 2 run key2 to key3, and 2 or more returns key3. Example: Lerp(-80, 0, 80, 1.5)
				/// takes start 0 and end 80 with fraction 0.5, giving 40.
				/// </summary>
				private float Lerp(float key1, float key2, float key3, float anime)
				{
						float start = 0f;
						float end = 0f;

						if (anime < 1f)
						{
								start = key1;
								end = key2;
						}
						else if (anime < 2f)
						{
								start = key2;
								end = key3;
						}
						else
						{
								return key3;
						}

						anime = anime % 1.0f;

						return start + (end - start) * anime;
				}

				private void End()
				{
						Enable(false);
				}

				/// <summary>
				/// Shows or hides by moving this object and the skill parent between the origin and
				/// LiveDefine.outOfMonitor instead of deactivating them. Update only animates while
				/// _enable is true.
				/// </summary>
				private void Enable(bool active)
				{
						_enable = active;
						if (_enable)
						{
								_thisTransform.localPosition = LiveDefine.vectorZero;
								_skillAllParentTransform.localPosition = LiveDefine.vectorZero;
						}
						else
						{
								_thisTransform.localPosition = LiveDefine.outOfMonitor;
								_skillAllParentTransform.localPosition = LiveDefine.outOfMonitor;
						}
				}
		}
}

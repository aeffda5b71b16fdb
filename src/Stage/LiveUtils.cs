/*
 * Static helpers for the live stage. They cover note path math (position, scale and distance to
 * the hit line), per-note score calculation, skill boost adjustment, speed setting conversion,
 * button sprite switching and supporter list selection. Most helpers read global state through
 * SingletonMonoBehaviour instances of LocalData (options), TempData.liveTemp (play mode, reload
 * and supporter data), LiveController (grade point, music level) and WorkDataManager, so those
 * singletons must exist when they are called. Note X and Y share one time warp, t/(1+t)*2, so both
 * reach their finish values together at normalized time 1. The supporter helpers fill a list of at
 * most 20 from a shuffled local cache.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Cute;

namespace Stage
{
    /// <summary>
    /// ノートの設定、基本情報の計算などを行う共通スクリプト
    /// </summary>
    public class LiveUtils : MonoBehaviour
    {
        /// <summary>
        /// Pairs a fraction of the note count (_num) with the score multiplier (_scale) that
        /// applies while the combo is still below that many notes. GetScore walks the _comboScale
        /// table of these in order, so the entries must keep rising _num.
        /// </summary>
        private struct ComboScale
        {
            public float _num;
            public float _scale;

            public ComboScale(float num, float scale)
            {
                _num = num;
                _scale = scale;
            }
        }

        //ノートのジャンプの高さの設定
        public const float NUM_NOTE_JUMPHEIGHT = 200.0f;
        //ノートの幅の設定
        public const float NUM_NOTE_WIDTH = 100.0f;

        //タップアニメの時間を本来の長さにするための係数
        public const float NUM_NOTE_ANIME_SPACETIME = 0.165f;

        //ノートの縦移動値
        private const float NUM_NOTE_MOVELENGTH = -390.0f;

        //Y座標（9:16）の場合
        //ノートの縦移動値（スタート位置）
        private const float NUM_NOTE_START_Y = -77.0f + 257.0f;
        //ノートの縦移動値（終了地点）
        private const float NUM_NOTE_FINISH_Y = -210.0f;

        //グレードごとのスコア補正値
        private const float NUM_GRADE_PERFECT_SCALE = 1.0f;
        /// <summary>
        /// In GetScore, Great, Nice and Bad keep 70%, 40% and 10% of the grade point, while Perfect
        /// keeps all of it.
        /// </summary>
        private const float NUM_GRADE_GREAT_SCALE = 0.7f;
        private const float NUM_GRADE_NICE_SCALE = 0.4f;
        private const float NUM_GRADE_BAD_SCALE = 0.1f;

        //Y座標（9:16）の場合
        // ノートの曲線パターン
        private static List<Keyframe> _scaleKeys = new List<Keyframe>
        {
            new Keyframe(0.0f, 0.0f),
            new Keyframe(0.25f, 0.3f),
            new Keyframe(1.0f, 1.0f)
        };

        // ノートの横移動値（スタート位置）
        private static float[] _positionKeysXStart = new float[]
        {
            -259.0f,
            -135.0f,
            0.0f,
            135.0f,
            259.0f
        };

        // ノートの横移動値（終了地点）
        public static float[] _positionKeysXEnd = new float[]
        {
            -350.0f,
            -174.0f,
            0.0f,
            174.0f,
            350.0f
        };

        /// <summary>
        /// Finish X positions for lanes 1 to 5, used instead of _positionKeysXEnd when the small
        /// note line option is on. Outer lanes finish 30 units further out and inner lanes 16 units
        /// further out.
        /// </summary>
        public static float[] _positionKeysSmallXEnd = new float[]
        {
            -380.0f,
            -190.0f,
            0.0f,
            190.0f,
            380.0f
        };

        //コンボスケール
        private static ComboScale[] _comboScale = new ComboScale[]{
            new ComboScale(0.05f, 1.0f),
            new ComboScale(0.1f, 1.1f),
            new ComboScale(0.25f, 1.2f),
            new ComboScale(0.5f, 1.3f),
            new ComboScale(0.7f, 1.4f),
            new ComboScale(0.8f, 1.5f),
            new ComboScale(0.9f, 1.7f),
            new ComboScale(0.95f, 2.0f),
            new ComboScale(1.0f, 2.0f)
        };

        //楽曲の難易度
        private static float[] _musicLevelScale = new float[]{
            10.0f, 10.0f, 10.0f, 10.0f, 10.0f, 10.0f,
            102.5f / 10.0f, 105 / 10.0f, 107.5f / 10.0f, 11.0f, 12.0f,
            122.5f / 10.0f, 125 / 10.0f, 127.5f / 10.0f, 13.0f, 14.0f,
            142.5f / 10.0f, 145 / 10.0f, 147.5f / 10.0f, 15.0f, 16.0f,
            16.5f, 17.0f, 17.5f, 18.0f, 18.5f, 19.0f, 19.5f, 20.0f, 21.0f, 22.0f
        };



        /// <summary>
        /// 現在の時刻からノートのX座標を計算し返す
        /// </summary>
        /// <returns>The note x.</returns>
        /// <param name="startPosId">Start position identifier.</param>
        /// <param name="finishPosId">Finish position identifier.</param>
        /// <param name="time">正規化した時間</param>
        public static float GetNoteX(int startPosId, int finishPosId, float time)
        {
            // Warps normalized time with t/(1+t)*2: 0 stays 0, 1 stays 1 and 0.5 becomes about
            // 0.667, so the note moves fast early and slows toward the hit line. Times above 1
            // keep growing past 1 (2 gives about 1.33), carrying the note beyond its finish X.
            time = (time / (1 + time)) * 2;

            float diff = 0.0f;
            // Lane ids are 1-based (1 to 5) and index the position tables as id-1, so an id
            // outside that range throws. The option only picks which finish table the start lane
            // travels toward.
            if(SingletonMonoBehaviour<LocalData>.instance.option.isSmallNoteLine == true) {
                diff = _positionKeysSmallXEnd[finishPosId-1] - _positionKeysXStart[startPosId-1];
            }
            else {
                diff = _positionKeysXEnd[finishPosId-1] - _positionKeysXStart[startPosId-1];
            }

            // Linear interpolation from the start lane X to the finish lane X by the warped time.
            // For example, lane 1 to lane 5 without the small option gives -259 + 609 × 0.667 ≈
            // 147 at half time.
            return _positionKeysXStart[startPosId-1] + diff * time;
        }

        /// <summary>
        /// 現在の時刻からノートのY座標を計算し返す
        /// </summary>
        /// <returns>The note y.</returns>
        /// <param name="time">正規化した時間</param>
        public static float GetNoteY(float time) {
            // Same time warp as GetNoteX, so X and Y stay in step.
            time = (time / (1 + time)) * 2;

            // A parabola that is 0 at both ends and peaks at NUM_NOTE_JUMPHEIGHT (200) when the
            // warped time is 0.5, giving the note its arc.
            float y = (NUM_NOTE_JUMPHEIGHT * 4 * time * (1.0f - time));
            // Adds a straight descent from NUM_NOTE_START_Y (180) by NUM_NOTE_MOVELENGTH (-390).
            // Warped time 0 gives 180, warped 0.5 gives 200 - 195 + 180 = 185, and warped 1 gives
            // -210, which equals NUM_NOTE_FINISH_Y.
            return y + NUM_NOTE_MOVELENGTH * time + NUM_NOTE_START_Y;
        }

        /// <summary>
        /// 現在の時刻から判定ラインとの差を計算し返す
        /// </summary>
        /// <returns>The note y.</returns>
        /// <param name="time">正規化した時間</param>
        public static float GetNoteFinishPosDiffYByTime(float time) {
            // Composes GetNoteY with GetNoteFinishPosDiffY; at normalized time 1 the note sits on
            // the hit line and the result is 0.
            float y = GetNoteY(time);
            return GetNoteFinishPosDiffY(y);
        }

        /// <summary>
        /// ノートのY座標から判定ラインとの差を取得
        /// </summary>
        /// <returns>The note finish position diff y.</returns>
        /// <param name="posY">Position y.</param>
        public static float GetNoteFinishPosDiffY(float posY) {
            // Absolute distance, so notes above and below the hit line Y of -210 both give a
            // positive value; posY 0 gives 210.
            return Mathf.Abs(NUM_NOTE_FINISH_Y - posY);
        }

        /// <summary>
        /// 曲のタップアニメが終わりきる時間を変えす
        /// </summary>
        /// <returns>The note anime time.</returns>
        /// <param name="noteUseTime">Note use time.</param>
        public static float GetNoteAnimeTime(float noteUseTime) {
            // Stretches the note travel time by 16.5%; a 2.0 second travel gives 2.33 seconds.
            float musicAnimeEndTime = noteUseTime * (1.0f + NUM_NOTE_ANIME_SPACETIME);
            return musicAnimeEndTime;
        }

        /// <summary>
        /// ノートのスケール値を返す
        /// </summary>
        /// <returns>The note scale.</returns>
        /// <param name="time">正規化した時間</param>
        public static float GetNoteScale(float time) {
            // Samples the three scale keys (0,0), (0.25,0.3) and (1,1) through Constants.Linear,
            // passing the shared static list by ref.
            return Constants.Linear(ref _scaleKeys, time);
        }

        /// <summary>
        /// ノートの種類を返す(通常、start,end)
        /// </summary>
        /// <returns><c>true</c>, if note type change was ised, <c>false</c> otherwise.</returns>
        public static bool IsNoteTypeChange()
        {
            // Reads the live note type option as an int and returns true only for Normal,
            // Notype_Start and Notype_End; every other option value gives false.
            int liveNoteType = (int)SingletonMonoBehaviour<LocalData>.instance.option.liveNoteType;
            if( liveNoteType == (int)LocalData.OptionData.eLiveNoteType.Normal
                || liveNoteType == (int)LocalData.OptionData.eLiveNoteType.Notype_Start
                || liveNoteType == (int)LocalData.OptionData.eLiveNoteType.Notype_End )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// コンボ時のスコアを取得します
        /// </summary>
        /// <returns>The score.</returns>
        /// <param name="score">Score.</param>
        /// <param name="level">Level.</param>
        /// <param name="levelTimes">Level times.</param>
        /// <param name="unitAppear">Unit appear.</param>
        /// <param name="difficulty">Difficulty.</param>
        /// <param name="combo">Combo.</param>
        /// <param name="comboTimes">Combo times.</param>
        public static int GetScore(MusicScore score, Note.eGradeLevel level, float levelTimes, int unitAppear, LiveDefine.eLiveDifficulty difficulty, int combo, float comboTimes) {
             
            float real = 0.0f;

            // Defaults to the chart's own note count, which sets the combo thresholds below.
            int notesCount = score.notesCount;

            //メドレー単曲、リハーサル以外はメドレーのノート数基準で計算を行う
            TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            // Medley plays, other than a single-song step or a rehearsal, replace that count with
            // one third of the medley total, truncated. The thresholds then follow the medley as a
            // whole; for example, a 1500-note medley uses 500.
            if( tempData._playMode == TempData.LiveTempData.eLivePlayMode.medley &&
                tempData._medleyStep != TempData.LiveTempData.eLiveMedleyStep.Single &&
                tempData._isRehearsal == false )
            {
                notesCount = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyTotalNotes / 3;
            }


            //ノーツのグレードでスコアの基準を割り出す
            float gradePoint = SingletonMonoBehaviour<LiveController>.instance.gradePoint;
            // Scales the controller's grade point by grade. Yokoyari and any grade not listed
            // return 0 at once, so they add no score whatever the combo.
            switch (level) {
                case Note.eGradeLevel.Perfect:
                    gradePoint *= NUM_GRADE_PERFECT_SCALE;
                    break;
                    
                case Note.eGradeLevel.Great:
                    gradePoint *= NUM_GRADE_GREAT_SCALE;
                    break;

                case Note.eGradeLevel.Nice:
                    gradePoint *= NUM_GRADE_NICE_SCALE;
                    break;

                case Note.eGradeLevel.Bad:
                    gradePoint *= NUM_GRADE_BAD_SCALE;
                    break;

                case Note.eGradeLevel.Yokoyari:
                default:
                    return 0;
            }
            
            // From here real is multiplied by unitAppear × 1e-05 (100000 keeps it, 30000 keeps
            // 30%) and by the _musicLevelScale entry at the music level index. Levels 0 to 5 all
            // give 10, higher levels rise to 22 at index 30, and a level outside 0 to 30 throws.
            real = gradePoint;

            //編成のスコア
            real *= unitAppear * 1e-05f;
            
            //楽曲のレベルでスコアの基準を割り出す
            real *= _musicLevelScale[(int)SingletonMonoBehaviour<LiveController>.instance.liveDetailData.GetMusicLevel()];


            //コンボの達成度によってスコアを更新
            int numScale = _comboScale.Length;
            // Starts from the last table multiplier (2.0), which stays in use when the combo has
            // reached every threshold.
            float scale = _comboScale[numScale - 1]._scale;
            
            // Takes the first entry whose truncated threshold _num × notesCount is still above the
            // combo. With 500 notes the thresholds are 25, 50, 125, 250, 350, 400, 450, 475 and
            // 500, so combo 30 gets 1.1, combo 300 gets 1.4 and combo 500 or more keeps 2.0. With
            // very few notes the low thresholds truncate to 0 and are skipped.
            for (int i = 0; i < numScale; ++i) {
                int num = (int)(_comboScale[i]._num * notesCount);
                
                if (combo < num) {
                    scale = _comboScale[i]._scale;
                    break;
                }
            }
            
            // Worked example: grade point 1000 at Great gives 700, unitAppear 30000 gives 210,
            // level scale 10 gives 2100, and combo multiplier 1.1 with comboTimes and levelTimes
            // both 1 gives 2310.
            real *= scale * comboTimes * levelTimes;

            // Adds 0.5 and truncates, rounding half up for positive results; 2310.4 becomes 2310
            // and 2310.5 becomes 2311.
            return (int)(real + 0.5f);
        }

        /// <summary>
        ///  楽曲のスキル上昇値を加算する
        /// </summary>
        /// <returns>The skill boost value.</returns>
        /// <param name="baseValue">Base value.</param>
        /// <param name="skillType">Skill type.</param>
        /// <param name="skillBoostType">Skill boost type.</param>
        public static int GetSkillBoostValue(int baseValue, GameDefine.eSkillType skillType, MasterSkillBoostType.SkillBoostType skillBoostType, bool isFirstValue = true)
        {
            // Skill types not listed in the switch return baseValue unchanged. boostValue1 and
            // boostValue2 are cast to int and multiplied by 0.001, so they act as per-mille
            // factors (1000 means ×1).
            int boostValue = baseValue;

            switch(skillType)
            {
                case GameDefine.eSkillType.Perfect_Score:
                case GameDefine.eSkillType.Great_Score:
                case GameDefine.eSkillType.Nice_Score:
                case GameDefine.eSkillType.Combo_Score:
                case GameDefine.eSkillType.Sacrifice:
                case GameDefine.eSkillType.Perfect_Ellegant:
                // Score-type skills boost only the part above 100: base 115 with boostValue1 1200
                // gives 100 + 15 × 1.2 = 118 after StageUtil.GetCeilToIntValue.
                boostValue = 100 + StageUtil.GetCeilToIntValue((baseValue - 100) * ((int)skillBoostType.boostValue1*  0.001f));
                break;
                
                case GameDefine.eSkillType.Life_Recovery:
                case GameDefine.eSkillType.Perfect_Heal:
                case GameDefine.eSkillType.Great_Heal:
                case GameDefine.eSkillType.Nice_Heal:
                // Heal-type skills scale the whole base value: base 10 with boostValue1 1500 gives
                // 15.
                boostValue =  StageUtil.GetCeilToIntValue( baseValue * ((int)skillBoostType.boostValue1 * 0.001f) );
                break;
                
                case GameDefine.eSkillType.Great_To_Perfect:
                case GameDefine.eSkillType.Nice_To_Perfect:
                case GameDefine.eSkillType.Bad_To_Perfect:
                case GameDefine.eSkillType.Miss_To_Perfect:
                case GameDefine.eSkillType.Combo_Support_Nice:
                case GameDefine.eSkillType.Combo_Support_Bad:
                case GameDefine.eSkillType.Combo_Support_Miss:
                // Conversion and combo-support skills subtract boostValue1 directly, with -1 as
                // the lowest result; base 3 minus 5 gives -1, not -2.
                boostValue = baseValue - (int)skillBoostType.boostValue1;
                if(boostValue < -1) {
                    boostValue = -1;
                }
                break;
                
                case GameDefine.eSkillType.Life_Guard:
                // Life_Guard adds boostValue1 directly, with no bound.
                boostValue = baseValue + (int)skillBoostType.boostValue1;
                break;
                
                case GameDefine.eSkillType.Deep_Cute:
                case GameDefine.eSkillType.Deep_Cool:
                case GameDefine.eSkillType.Deep_Passion:
                // Deep skills use the score form for both values; isFirstValue chooses boostValue1
                // or boostValue2 as the factor.
                if(isFirstValue) {
                    boostValue = 100 + StageUtil.GetCeilToIntValue((baseValue - 100) * ((int)skillBoostType.boostValue1*  0.001f));
                }
                else {
                    boostValue = 100 + StageUtil.GetCeilToIntValue((baseValue - 100) * ((int)skillBoostType.boostValue2*  0.001f));
                }
                break;
                
                case GameDefine.eSkillType.All_Round:
                // All_Round's first value uses the score form with boostValue1, and its second
                // value the heal form with boostValue2.
                if(isFirstValue) {
                    boostValue = 100 + StageUtil.GetCeilToIntValue((baseValue - 100) * ((int)skillBoostType.boostValue1 *  0.001f));
                }
                else {
                    boostValue = StageUtil.GetCeilToIntValue( baseValue * ((int)skillBoostType.boostValue2 *  0.001f) );
                }
                break;
                
            default:
                break;
            }
            
            return boostValue;
        }

        /// <summary>
        //  画質設定ボタンの表示切替
        /// </summary>
        /// <param name="spriteIcon"></param>
        /// <param name="spriteText"></param>
        /// <param name="quality"></param>
        public static void SetQualityButtonSprite( UISprite spriteIcon, UISprite spriteText, LocalData.OptionData.eQualityType quality )
        {
            // Returns without changing anything when either sprite is missing, so neither is
            // updated alone.
            if( spriteIcon == null )
                return;

            if( spriteText == null )
                return;
        
            // 3D and 3D light share one icon and differ in text; 2D and any other quality share
            // the other icon, each with its own text.
            switch( quality )
            {
                case LocalData.OptionData.eQualityType.Quality3D:
					NGUISurpport.ChangeSprite(spriteIcon,"icon_button_061");
					NGUISurpport.ChangeSprite(spriteText,"text_button_034");
                    break;
                case LocalData.OptionData.eQualityType.Quality3D_Light:
					NGUISurpport.ChangeSprite(spriteIcon,"icon_button_061");
					NGUISurpport.ChangeSprite(spriteText,"text_button_035");
                    break;
                case LocalData.OptionData.eQualityType.Quality2D:
					NGUISurpport.ChangeSprite(spriteIcon,"icon_button_060");
					NGUISurpport.ChangeSprite(spriteText,"text_button_032");
                    break;
                default:
					NGUISurpport.ChangeSprite(spriteIcon,"icon_button_060");
					NGUISurpport.ChangeSprite(spriteText,"text_button_033");
                    break;
            }
        }
        
        /// <summary>
        //  設定ボタンの表示切替
        /// </summary>
        /// <param name="spriteIcon"></param>
        /// <param name="spriteText"></param>
        /// <param name="playMode"></param>
        public static void SetSettingButtonSprite( UISprite spriteIcon, UISprite spriteText, TempData.LiveTempData.eLivePlayMode playMode )
        {
            // Music video modes (musicvideo and commu_musicvideo) get one icon and text pair, and
            // every other mode gets the other. Unlike SetQualityButtonSprite, this method has no
            // null check.
            if( playMode == TempData.LiveTempData.eLivePlayMode.musicvideo ||
               playMode == TempData.LiveTempData.eLivePlayMode.commu_musicvideo ) {
                NGUISurpport.ChangeSprite( spriteIcon, "icon_button_082" );
                NGUISurpport.ChangeSprite( spriteText, "text_button_041" );
            }
            else {
                NGUISurpport.ChangeSprite( spriteIcon, "icon_button_070" );
                NGUISurpport.ChangeSprite( spriteText, "text_button_014" );
            }
        }

        /// <summary>
        ///  楽曲の設定値取得メソッド（スピード設定値）
        /// </summary>
        public static int GetNotesSpeedThousandValue(int settingValue)
        {
            // Values of 1000 or more are already in this form and pass through. Smaller ones go
            // through GetNotesSpeedValue and are multiplied by 100: setting 11 gives 15 × 100 =
            // 1500, and setting 5 gives 5000.
            if( settingValue >= 1000 )
            {
                return settingValue;
            }
            return GetNotesSpeedValue( settingValue ) * 100;
        }

        /// <summary>
        ///  楽曲の設定値取得メソッド（スピード設定値）
        /// </summary>
        public static int GetNotesSpeedValue(int settingValue)
        {
            // Values of 1000 or more are divided by 100 and rounded half up: 1240 gives 12 and
            // 1500 gives 15.
            if( settingValue >= 1000 )
            {
                // 古い設定の場合、以下の桁で四捨五入して返す
                return (int)(((float)settingValue * 0.01f) + 0.5f);
            }
            else if ( settingValue > 10 )
            {
                // 0.5単位の設定値
                float value = settingValue;
                // Settings above 10 step by halves: 11 gives (11 - 9.5) × 10 = 15, and 12 gives
                // 25.
                value -= 9.5f;
                return (int)(value * 10.0f);
            }

            // Zero is treated like setting 1 and gives 10.
            if( settingValue == 0 ) {
                return 10;
            }

            // Settings 1 to 10 are scaled by 10; negative settings are scaled the same way and
            // give negative results.
            return settingValue * 10;
        }
        
        /// <summary>
        /// 属性と配列を整理する
        /// </summary>
        /// <param name="attribute"></param>
        /// <param name="addArray"></param>
        public static void AddArrayByAttribute( GameDefine.eAttributeType attribute, ref int[] addArray )
        {
			// Adds one per attribute in slot 1 (Cute), 2 (Cool) or 3 (Passion). Slot 0 is never
			// touched here, other attributes change nothing, and the array needs at least four
			// elements.
			switch(attribute) {
					case GameDefine.eAttributeType.Cute:
						addArray[1] ++;
						break;
					
					case GameDefine.eAttributeType.Cool:
						addArray[2] ++;
						break;
					
					case GameDefine.eAttributeType.Passion:
						addArray[3] ++;
						break;
			}
        }

        /// <summary>
        /// 片面スコア加算型スキルの毎回の値を優先し、結果ゲージ増加量が高い順
        /// </summary>
        /// <param name="skillType"></param>
        /// <returns></returns>
        public static int GetSkillScoreOrder( GameDefine.eSkillType skillType )
        {
            // Higher numbers rank first: Perfect_Ellegant is 4, Sacrifice is 2, the three Deep
            // types are 1, and every other skill is 0.
            int order = 0;
            switch( skillType )
            {
            case GameDefine.eSkillType.Perfect_Ellegant: //S
                order = 4;
                break;

            case GameDefine.eSkillType.Sacrifice: // B
                order = 2;
                break;

            case GameDefine.eSkillType.Deep_Cute: // D
            case GameDefine.eSkillType.Deep_Cool:
            case GameDefine.eSkillType.Deep_Passion:
                order = 1;
                break;
            }
            return order;
        }

        /// <summary>
        /// コンボ成立によるスコア加算型スキルの毎回の値を優先し、結果ゲージ増加量が高い順
        /// </summary>
        /// <param name="skillType"></param>
        /// <returns></returns>
        public static int GetSkillComboOrder( GameDefine.eSkillType skillType )
        {
            // The three Deep types rank 4 and Combo_Score ranks 2; every other skill gives 0.
            int order = 0;
            switch( skillType )
            {
            case GameDefine.eSkillType.Deep_Cute: // D
            case GameDefine.eSkillType.Deep_Cool:
            case GameDefine.eSkillType.Deep_Passion:
                order = 4;
                break;

            case GameDefine.eSkillType.Combo_Score: // B 
                order = 2;
                break;
            }
            return order;
        }
        
#region ピニャライブランダム選出

        /// <summary>
        /// ピニャのランダム選出が有効かどうかを返します
        /// ・ランダム選出の開始日時を過ぎている時
        /// ・ユーザーのレベルが解放レベル以上の時
        /// </summary>
        public static bool IsPinyaRandomSelectEnabled()
        {
            // All three conditions must hold: a start time above 0 is set, the server-based Japan
            // time has reached it, and the user's level is at least the unlock level. A start time
            // of 0 or below disables random selection.
            TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            // 選出を開始する日時が設定されているか
            if ( liveTempData._pinyaRandomSelectStartTime > 0 )
            {
                // 現在の日時
                System.DateTime currentTime = TimeUtil.GetJapanDateTimeFromServerAccessTime();
                // 選出を開始する日時
                System.DateTime startTime = TimeUtil.ToUserDateTimeJapan( liveTempData._pinyaRandomSelectStartTime );

                // 開始日時になっているか
                if( currentTime >= startTime )
                {
                    // 該当ユーザーの選出条件を満たしているか
                    WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;

                    if( userData.level >= liveTempData._pinyaRandoSelectUnlockPLevel ) 
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// ピニャ関連の liveId か判定する
        /// </summary>
        public static bool IsPinyaRequestLiveId( int liveId )
        {
            // Only live ids 9001 and 9002 count.
            return liveId == 9001 || liveId == 9002;
        }

        /// <summary>
        /// ドロップリストにピニャのレアリティが存在するか
        /// </summary>
        /// <param name="dropList"></param>
        /// <returns></returns>
        public static bool IsExsistPinyaDropReward( List<TempData.LiveResultTempData.DropData> dropList) {
            // Returns on the first drop whose rare type is in the Pinya range; an empty list gives
            // false.
            for (int i = 0; i < dropList.Count; i++) {
                if (IsPinyaDropReward( dropList[i].rareType )) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 指定したレアリティがピニャのレアリティか
        /// </summary>
        /// <param name="rareType"></param>
        /// <returns></returns>
        public static bool IsPinyaDropReward( int rareType )
        {
            // Rare types 6, 7 and 8, inclusive.
            return (rareType >= 6 && rareType <= 8);
        }

        /// <summary>
        /// ピニャリクエスト用フラグ初期化
        /// </summary>
        public static void ResetPinyaRequestStatus()
        {
            // ピニャのランダム選出中の場合のみ
            if ( SingletonMonoBehaviour<TempData>.instance.liveTemp._isPinyaRandomSelect )
            {
                // 足下常設ボタンを有効化
                SingletonMonoBehaviour<SceneManager>.instance.SetFooterAllEnable();

                // フラグリセット
                SingletonMonoBehaviour<TempData>.instance.liveTemp._isPinyaRandomSelect = false;
            }
        }
#endregion

        /// <summary>
        /// ゲストのリロードが可能かどうかを返します
        /// ・リロードの開始日時を過ぎている時
        /// </summary>
        public static bool IsGuestReloadEnabled()
        {
            // Same time check as IsPinyaRandomSelectEnabled but without the level condition; a
            // start time of 0 or below keeps reload off.
            TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            // リロードを開始する日時が設定されているか
            if ( liveTempData.guestReloadStartTime > 0 )
            {
                // 現在の日時
                System.DateTime currentTime = TimeUtil.GetJapanDateTimeFromServerAccessTime();
                // リロードを開始する日時
                System.DateTime startTime = TimeUtil.ToUserDateTimeJapan( liveTempData.guestReloadStartTime );

                // 開始日時になっているか
                if( currentTime >= startTime )
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ゲストのリロードの回数が制限の回数内か
        /// </summary>
        public static bool IsGuestReloadCountInLimitCount( )
        {
            TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            // Strictly less than: with a limit of 3, counts 0 to 2 allow another reload and 3 does
            // not.
            return liveTempData.guestReloadCurrentCount < liveTempData.guestReloadLimitCount;
        }

        /// <summary>
        /// ゲストリロードのクールタイムを経過したか
        /// </summary>
        public static bool IsGuestReloadCoolTimeElapsed( )
        {
            TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            // False until a reload time has been recorded, since 0 means none. After that it is
            // true only once more than guestReloadCoolTime has passed on the client clock; exactly
            // equal is not enough.
            return SingletonMonoBehaviour<TempData>.instance.liveTemp.guestReloadLastTime != 0 && TimeUtil.GetClientTimeStamp() - liveTempData.guestReloadLastTime > liveTempData.guestReloadCoolTime;
        }

        /// <summary>
        /// ローカルキャッシュからサポーター情報を更新
        /// </summary>
        public static void ReloadSupporterFromLocal( )
        {
			TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            // Replaces the live supporter list with a fresh pick from the cache, dropping the
            // previous list.
            liveTempData._supporterList = GetSupportListFromCache();
        }

        /// <summary>
        /// ローカルキャッシュからサポーター情報の抽出処理
        /// </summary>
        public static List<TempData.LiveTempData.SupporterInfo> GetSupportListFromCache()
        {
            // フレンド分を取得
            List<TempData.LiveTempData.SupporterInfo> outList = GetSupportListFromCache( true );
            // 割り当てられた分を追加で取得
            List<TempData.LiveTempData.SupporterInfo> get = GetSupportListFromCache( false, 20 - outList.Count );
            // Friends come first (up to 15), then non-friends fill the rest up to 20; with 12
            // friends found, up to 8 non-friends are requested. Either pass can return fewer when
            // the cache runs short.
            outList.AddRange( get );
            return outList;
        }

        /// <summary>
        /// ローカルキャッシュからサポーター情報の抽出
        /// </summary>
        /// <param name="isFriend">フレンドかどうかを取るのかのフラグ</param>
        /// <param name="assignCount">割り当てられた人数を取得するとき取る数</param>
        /// <returns></returns>
        private static List<TempData.LiveTempData.SupporterInfo> GetSupportListFromCache( bool isFriend, int assignCount = 0 )
        {
            // Each call works on a shuffled order of _surpporterListCache, so the supporters
            // picked vary between calls.
            TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			List<TempData.LiveTempData.SupporterInfo> resultList = new List<TempData.LiveTempData.SupporterInfo>();

            List<TempData.LiveTempData.SupporterInfo> supporterInfoCache = ListUtil.Shuffle( liveTempData._surpporterListCache );
            // The friend pass aims for 15 and the other pass for assignCount. A count of 0 or less
            // ends the loop at once with an empty list.
            int targetCount = isFriend ? 15 : assignCount;
            for (int i = 0; i < supporterInfoCache.Count; i++)
            {
                // Stops once the target is met, so the list never exceeds it.
                if( resultList.Count >= targetCount)
                    break;

                // フレンド指定の場合はフレンドのみの処理
                if( isFriend && supporterInfoCache[i].friendFlag )
                {

                }
                // フレンド指定でない場合はフレンド以外のみの処理
                else if( !isFriend && !supporterInfoCache[i].friendFlag )
                {

                }
                else
                {
                    // スキップ
                    continue;
                }

				// 前回表示されたサポーターを検索
				TempData.LiveTempData.SupporterInfo old = 
				SingletonMonoBehaviour<TempData>.instance.liveTemp._lastDisplaySurpporterList.Find(delegate(TempData.LiveTempData.SupporterInfo info){
					// Looks up the current supporter by supporterId in the previously displayed
					// list; the next check treats a supporterId of 0 as not shown last time.
					return info.supporterId == supporterInfoCache[i].supporterId;
				});

				// 前回表示されていなければそのまま追加
				if(old.supporterId == 0)
				{
					// Supporters not shown last time are always taken.
					resultList.Add(supporterInfoCache[i]);
					continue;
				}

				// Supporters shown last time are taken only when Random.Range(0,100), an int from
				// 0 to 99, is 70 or more. That is a 30% chance; otherwise they are skipped, which
				// makes repeats less likely.
				if(UnityEngine.Random.Range(0,100) >= 70)
					resultList.Add(supporterInfoCache[i]);
            }
            return resultList;
        }
    };
} // Stage

/*
 * Holds per-character data that does not depend on any particular card, keyed by character ID: a
 * fan count and four potential-release levels. AddCharaData and SetCharaPotential fill the
 * dictionary, creating an entry with the minimum fan count of 1 when needed.
 * GetCanReleasePotentialLevel turns the fan count into the highest level whose fan threshold in
 * the master table is met. GetAdditionalPotentialStatus looks up the stat bonus for a potential
 * level and rarity. CreateFanCountString formats a count in groups of ten thousand, using unit
 * texts from the static text master.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	//  カードに依存しないキャラクター毎の情報提供クラス
	public class WorkCharaData
	{
		/// <summary>
		/// Values are stored as ObscuredInt. The fan setter only raises the value, while the four
		/// level setters overwrite it.
		/// </summary>
		public class CharaData
		{
			//  ID
			private ObscuredInt				_id;
			//  ファン数
			private ObscuredInt				_fan;

			//  可能性解放レベル(ボーカル)
			private ObscuredInt				_potentialVocalLevel;
			//  可能性解放レベル(ダンス)
			private ObscuredInt				_potentialDanceLevel;
			//  可能性解放レベル(ビジュアル)
			private ObscuredInt				_potentialVisualLevel;
			//  可能性解放レベル(ライフ)
			private ObscuredInt				_potentialLifeLevel;

			//  マスターキャラ情報
			private MasterCharaData.CharaData _masterChara;
			/// <summary>
			/// Starts every potential level at 0 and takes the fan value as given; the clamp to at
			/// least 1 happens in AddCharaData.
			/// </summary>
			public CharaData( int id, int fan )
			{
				_id							= (ObscuredInt) id;
				_fan						= (ObscuredInt) fan;
				_potentialVocalLevel		= (ObscuredInt) 0;
				_potentialDanceLevel		= (ObscuredInt) 0;
				_potentialVisualLevel		= (ObscuredInt) 0;
				_potentialLifeLevel			= (ObscuredInt) 0;
			}

			/// <summary>
			/// ID
			/// </summary>
			/// <value>The chara identifier.</value>
			public	ObscuredInt				id
			{
				get { return _id; }
				set { _id = value; }
			}

			/// <summary>
			/// ファン数情報
			/// </summary>
			public	ObscuredInt				fan
			{
				get { return _fan; }
				set
				{
					//	今まで以上のファン数じゃないとぱない
					if( value > _fan )
					{
						_fan = value;
					}
				}
			}

			/// <summary>
			/// 潜在能力解放最大レベル(ボーカル)
			/// </summary>
			public	ObscuredInt	potentialVocalLevel
			{
				get { return _potentialVocalLevel; }
				set { _potentialVocalLevel = value; }
			}

			/// <summary>
			/// 潜在能力解放最大レベル(ダンス)
			/// </summary>
			public	ObscuredInt	potentialDanceLevel
			{
				get { return _potentialDanceLevel; }
				set { _potentialDanceLevel = value; }
			}

			/// <summary>
			/// 潜在能力解放最大レベル(ビジュアル)
			/// </summary>
			public	ObscuredInt	potentialVisualLevel
			{
				get { return _potentialVisualLevel; }
				set { _potentialVisualLevel = value; }
			}

			/// <summary>
			/// 潜在能力解放最大レベル(ライフ)
			/// </summary>
			public	ObscuredInt	potentialLifeLevel
			{
				get { return _potentialLifeLevel; }
				set { _potentialLifeLevel = value; }
			}

			/// <summary>
			/// マスターキャラ情報
			/// </summary>
			public	MasterCharaData.CharaData	data { get { return _masterChara; } }
		}

		//  キャラクターのデータ
		private Dictionary< int, CharaData >	_dictionary = new Dictionary< int, CharaData >();
		/// <summary>
		/// Exposes the live dictionary, so callers can add or remove entries without the checks in
		/// AddCharaData.
		/// </summary>
		public	Dictionary< int, CharaData >	dictionary { get { return _dictionary; } }

		/// <summary>
		/// ファン数文字列生成
		/// </summary>
		/// <returns>The fan count string.</returns>
		/// <param name="count">Count.</param>
		/// <param name="isSimple">If set to <c>true</c> is simple.</param>
		public	ObscuredString	CreateFanCountString( int count, bool isSimple = false )
		{
			// Splits count into groups of ten thousand: 123456789 gives 6789 below ten thousand,
			// 2345 in the ten-thousands group and 1 in the hundred-millions group.
			int		destUnderCount = count % 10000;
			int		dest10000LargeCount = ( count / 10000 ) % 10000;
			int		dest100MillionLargeCount = ( count / 100000000 ) % 10000;

			// Following the code's own comments, Story0039 is appended after the hundred-millions
			// group and Story0040 after the ten-thousands group, and groups that are zero are
			// skipped. Example: 100000005 gives the group 1 with its text, no ten-thousands text,
			// then 5.
			string	resultDestString = string.Empty;

			//  数が億以上の時の処理
			if( dest100MillionLargeCount > 0 )
			{
				//  先に億の桁を文字列に含める
				resultDestString = dest100MillionLargeCount.ToString() + SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Story0039 );

				//  万の桁が次にある場合	
				if( dest10000LargeCount > 0 )
				{
					resultDestString = resultDestString + dest10000LargeCount.ToString() + SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Story0040 );

					// isSimple matters only here: when both higher groups are present it drops the
					// part below ten thousand, so 123456789 ends after 2345 and its unit text.
					if( isSimple == false )
					{
						//  万未満の桁も入れて組み立てる
						if( destUnderCount > 0 )
						{
							resultDestString = resultDestString + destUnderCount.ToString();
						}
					}
				}
				else
				{
					//  万未満の桁も入れて組み立てる
					if( destUnderCount > 0 )
					{
						// With no ten-thousands group, the part below ten thousand is kept even
						// when isSimple is true.
						resultDestString = resultDestString + destUnderCount.ToString();
					}
				}
			}
			//  数が億未満の時の処理
			else
			{
				//  万の桁が次にある場合	
				if( dest10000LargeCount > 0 )
				{
					// Below a hundred million, isSimple has no effect.
					resultDestString = resultDestString + dest10000LargeCount.ToString() + SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Story0040 );

					//  万未満の桁も入れて組み立てる
					if( destUnderCount > 0 )
					{
						resultDestString = resultDestString + destUnderCount.ToString();
					}
				}
				else
				{
					//  万未満の桁も入れて組み立てる
					resultDestString = resultDestString + destUnderCount.ToString();
				}
			}

			// Story0041 is always appended last; a count of 0 still yields 0 followed by it,
			// because the final branch appends destUnderCount even when it is zero.
			return resultDestString + SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Story0041 );
		}

		//  ファン数取得(指定したキャラデータが無かったらとりあえず1を返す）
		public	ObscuredInt	GetFanCount( int charaId )
		{
			// A character with no entry reports 1, the same floor that AddCharaData applies, so an
			// unknown ID never yields 0.
			if( _dictionary.ContainsKey( charaId ) )
			{
				return _dictionary[ charaId ].fan;
			}

			return (ObscuredInt)1;
		}

		//  データ追加
		public	int	AddCharaData( int id, int fan, bool isSave = true )
		{
			//  既に存在していたら保存は行わない
			if( _dictionary.ContainsKey( id ) )
			{
				// Returns 0 for an existing ID and keeps that character's stored fan count;
				// otherwise it returns the fan count actually stored.
				return 0;
			}

			//  限界突破でファン数が1以下にはならない
			if( fan < 1 )
			{
				// Clamps 0 and negative values to 1; for example, AddCharaData(7, -5) stores and
				// returns 1.
				fan = 1;
			}

			CharaData	charaData = new CharaData( id, fan );
			_dictionary.Add( id, charaData );

			return fan;
		}

		/// <summary>
		/// 可能性解放最大レベルを設定
		/// </summary>
		/// <param name="id">ID.</param>
		/// <param name="vocalLevel">Vocal level.</param>
		/// <param name="danceLevel">Dance level.</param>
		/// <param name="visualLevel">Visual level.</param>
		/// <param name="lifeLevel">Life level.</param>
		public void	SetCharaPotential( int id, int vocalLevel, int danceLevel, int visualLevel, int lifeLevel )
		{
			if( _dictionary.ContainsKey( id ) == false )
			{
				// Creates a missing character with fan 0, which AddCharaData raises to 1, so the
				// indexer below always finds the key.
				AddCharaData( id, 0 );
			}

			_dictionary[ id ].potentialVocalLevel = vocalLevel;
			_dictionary[ id ].potentialDanceLevel = danceLevel;
			_dictionary[ id ].potentialVisualLevel = visualLevel;
			_dictionary[ id ].potentialLifeLevel = lifeLevel;
		}

		/// <summary>
		/// メンバーに設定可能な可能性レベルを取得する
		/// </summary>
		/// <returns>設定可能な可能性レベル</returns>
		/// <param name="charaId">キャラクターID</param>
		public	ObscuredInt	GetCanReleasePotentialLevel(int charaId)
		{
			int	releaseMax = 1;
			MasterPotentialConditionFan masterPotentialConditionFanData = SingletonMonoBehaviour<MasterDataManager>.instance.masterPotentialConditionFan;
			int	fan = (int)GetFanCount(charaId);
			// Stops at the first level whose fan threshold is not met and returns the level before
			// it. Example: if thresholds for levels 1 to 3 are met but not level 4, releaseMax
			// ends at 4 and 3 is returned; a fan count below the level 1 threshold returns 0. Get
			// is called only with levels 1 to 25.
			while(fan >= masterPotentialConditionFanData.Get( releaseMax ).conditionFan)
			{
				releaseMax++;

				//	レベル最大まで行っても、超えてしまうかもしれないので、Maxまで言ったら抜ける
				if(releaseMax > 25)
				{
					break;
				}
			}

			return (ObscuredInt)(releaseMax - 1);
		}

		/// <summary>
		/// 可能性追加値を取得
		/// ※特技は3つのみ可能性追加値が変動する。
		/// </summary>
		/// <returns>可能性加算値</returns>
		/// <param name="pType">潜在能力タイプ</param>
		/// <param name="pLevel">潜在能力レベル</param>
		/// <param name="reality">カードの現実レア度</param>
		public	ObscuredInt	GetAdditionalPotentialStatus( GameDefine.ePotentialType pType, int pLevel, int reality )
		{
			int result = 0;

			// Level 0 gives no bonus without reading any master table. Negative levels fail the
			// pLevel > 0 checks below and also return 0.
			if( pLevel == 0 )
			{
				return (ObscuredInt)result;
			}

			// Each type reads its own master row for pLevel and picks a column by rarity in pairs:
			// 1-2 uses valueRare1, 3-4 valueRare3, 5-6 valueRare5 and 7-8 valueRare7. Any other
			// reality, or a type not listed here, gives 0.
			switch( pType )
			{
				case GameDefine.ePotentialType.Vocal:
				{
					if( pLevel > 0 )
					{
						MasterPotentialValueVo.PotentialValueVo masterPotentialValueVoData = SingletonMonoBehaviour<MasterDataManager>.instance.masterPotentialValueVo.Get(pLevel);

						if( 1 <= reality && reality <= 2 )
						{
							result = (int)masterPotentialValueVoData.valueRare1;
						}
						else if( 3 <= reality && reality <= 4 )
						{
							result = (int)masterPotentialValueVoData.valueRare3;
						}
						else if( 5 <= reality && reality <= 6 )
						{
							result = (int)masterPotentialValueVoData.valueRare5;
						}
						else if( 7 <= reality && reality <= 8 )
						{
							result = (int)masterPotentialValueVoData.valueRare7;
						}
					}
				}
				break;

				case GameDefine.ePotentialType.Dance:
				{
					if( pLevel > 0 )
					{
						MasterPotentialValueDa.PotentialValueDa masterPotentialValueDaData = SingletonMonoBehaviour<MasterDataManager>.instance.masterPotentialValueDa.Get(pLevel);

						if( 1 <= reality && reality <= 2 )
						{
							result = (int)masterPotentialValueDaData.valueRare1;
						}
						else if( 3 <= reality && reality <= 4 )
						{
							result = (int)masterPotentialValueDaData.valueRare3;
						}
						else if( 5 <= reality && reality <= 6 )
						{
							result = (int)masterPotentialValueDaData.valueRare5;
						}
						else if( 7 <= reality && reality <= 8 )
						{
							result = (int)masterPotentialValueDaData.valueRare7;
						}
					}
				}
				break;

				case GameDefine.ePotentialType.Visual:
				{
					if( pLevel > 0 )
					{
						MasterPotentialValueVi.PotentialValueVi masterPotentialValueViData = SingletonMonoBehaviour<MasterDataManager>.instance.masterPotentialValueVi.Get(pLevel);

						if( 1 <= reality && reality <= 2 )
						{
							// Adding to result here has the same effect as assigning, since result
							// is still 0.
							result += (int)masterPotentialValueViData.valueRare1;
						}
						else if( 3 <= reality && reality <= 4 )
						{
							result += (int)masterPotentialValueViData.valueRare3;
						}
						else if( 5 <= reality && reality <= 6 )
						{
							result += (int)masterPotentialValueViData.valueRare5;
						}
						else if( 7 <= reality && reality <= 8 )
						{
							result += (int)masterPotentialValueViData.valueRare7;
						}
					}
				}
				break;

				case GameDefine.ePotentialType.Life:
				{
					if( pLevel > 0 )
					{
						MasterPotentialValueLi.PotentialValueLi masterPotentialValueLiData = SingletonMonoBehaviour<MasterDataManager>.instance.masterPotentialValueLi.Get(pLevel);

						if( 1 <= reality && reality <= 2 )
						{
							result += (int)masterPotentialValueLiData.valueRare1;
						}
						else if( 3 <= reality && reality <= 4 )
						{
							result += (int)masterPotentialValueLiData.valueRare3;
						}
						else if( 5 <= reality && reality <= 6 )
						{
							result += (int)masterPotentialValueLiData.valueRare5;
						}
						else if( 7 <= reality && reality <= 8 )
						{
							result += (int)masterPotentialValueLiData.valueRare7;
						}
					}
				}
				break;
			}

			return (ObscuredInt)result;
		}
	}
}

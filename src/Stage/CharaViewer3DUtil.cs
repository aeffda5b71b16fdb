/*
 * Builds per-card name lists for viewer motions from master data. GetMotionList reads the ten
 * motion names for a card, falling back to the record for COMMON_CARD_ID when the card has none.
 * GetNameList formats each non-empty name into ASSET_NAME_FORMAT or RESOURCE_PATH_FORMAT. Results
 * are appended to the caller's list, which is never cleared here.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	public class CharaViewer3DUtil
	{
		public const int	COMMON_CARD_ID		 = 999999;
		/// <summary>
		/// A motion named abc yields 3d_an_chr_viewabc_legacy.unity3d and the resource path
		/// 3D/Chara/ViewerMotion/Legacy/an_chr_viewabc_legacy.
		/// </summary>
		public const string ASSET_NAME_FORMAT	 = "3d_an_chr_view{0}_legacy.unity3d";
		public const string RESOURCE_PATH_FORMAT = "3D/Chara/ViewerMotion/Legacy/an_chr_view{0}_legacy";

		/// <summary>
		/// アセットバンドル名のリストを取得
		/// </summary>
		public static void GetAssetBundleList( int card_id, ref List<string> asset_bundle_list )
		{
			GetNameList( card_id, ASSET_NAME_FORMAT, ref asset_bundle_list );
		}

		/// <summary>
		/// モーションをセットしたリソース名のリストを取得
		/// </summary>
		public static void GetResouceList( int card_id, ref List<string> resouce_list )
		{
			GetNameList( card_id, RESOURCE_PATH_FORMAT, ref resouce_list );
		}

		/// <summary>
		/// モーション名リストを取得
		/// </summary>
		public static void GetMotionList( int card_id, ref List<string> motion_list )
		{
			if( SingletonMonoBehaviour<MasterDataManager>.IsInstanceEmpty() )
			{
				// Without the master data manager, nothing is added.
				return;
			}

			// カードに対応したモーション名テーブルを取得
			MasterCardGalleryMotion.CardGalleryMotion motion_info = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardGalleryMotion.Get( card_id );

			if( motion_info == null )
			{
				// 取得出来ない場合は共通モーションを使用
				motion_info = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardGalleryMotion.Get( COMMON_CARD_ID );
			}

			// All ten fields are appended, null or empty ones included; GetNameList skips those.
			motion_list.Add( motion_info.motion1 );
			motion_list.Add( motion_info.motion2 );
			motion_list.Add( motion_info.motion3 );
			motion_list.Add( motion_info.motion4 );
			motion_list.Add( motion_info.motion5 );
			motion_list.Add( motion_info.motion6 );
			motion_list.Add( motion_info.motion7 );
			motion_list.Add( motion_info.motion8 );
			motion_list.Add( motion_info.motion9 );
			motion_list.Add( motion_info.motion10 );
		}

		/// <summary>
		/// フォーマットに合わせて変換した名前のリストを取得
		/// </summary>
		public static void GetNameList( int card_id, string format, ref List<string> list )
		{
			if( SingletonMonoBehaviour<MasterDataManager>.IsInstanceEmpty() )
			{
				return;
			}

			// The motion names are gathered in a separate list so that only the formatted names
			// reach the caller's list.
			var motions = new List<string>();

			//	モーションリストの取得
			GetMotionList( card_id, ref motions );

			//	モーションからファイル名を生成
			for( int i = 0; i < motions.Count; i++ )
			{
				if( motions[ i ] == null || motions[ i ].Length == 0 )
				{
					continue;
				}

				string name = string.Format( format, motions[ i ] );
				list.Add( name );
			}
		}
	}
}

/*
 * Tracks asset bundles registered for the story in four level buckets, 0 to 3, and pairs each
 * registration or removal with ResourcesManager's temporary-asset calls. The lazily created
 * singleton runs Init, which builds the empty buckets. A name is in at most one bucket because
 * AddAssetBundle ignores names already present anywhere. RemoveAssetBundleList releases whole
 * buckets up to a level, or all buckets when the level is out of range.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Story;

namespace Stage
{
	/// <summary>
	/// アセットバンドル管理
	/// </summary>
	public class StoryResourceController
	{
		#region CONST

		/// <summary>
		/// Bucket count; valid levels are 0 to 3.
		/// </summary>
		private const int _maxLevel = 4;

		#endregion

		#region FIELD

		/// <summary>
		/// ロード済みアセットバンドル
		/// </summary>
		private Dictionary<int, List<string>> _loadedAssetBundleDittionary = null;

		#endregion

		#region プロパティ

		/// <summary>
		/// シングルトン変数
		/// </summary>
		private static StoryResourceController _instance = null;
		public static StoryResourceController Instance
		{
			get {
				if ( _instance == null ) {
					_instance = new StoryResourceController ();
					_instance.Init();
				}
				return _instance;
			}
		}

		StoryResourceController ()
		{
		}
		#endregion
		
		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			_loadedAssetBundleDittionary = new Dictionary<int, List<string>>();
			// レベル順にアセットバンドルのペアを作成
			for ( int no = 0; no < _maxLevel; ++no )
			{
				List<string> assetList = new List<string>();
				_loadedAssetBundleDittionary.Add( no, assetList );
			}
		}

		/// <summary>
		/// アセットをロードリストに追加
		/// </summary>
		/// <param name="assetBundleName">Asset bundle name.</param>
		/// <param name="level">Level.</param>
		public void AddAssetBundle( string assetBundleName, int level = 0 )
		{
			// 既に登録しているかを調べる
			for ( int no = 0; no < _maxLevel; ++no )
			{
				List<string> bundleList = _loadedAssetBundleDittionary[ no ];
				if ( bundleList.Contains( assetBundleName ) )
				{
					// 既に登録済み
					return;
				}
			}

			// level is not checked here; a value outside 0 to 3 makes the dictionary lookup throw
			// KeyNotFoundException.
			List<string> newBundleList = _loadedAssetBundleDittionary[ level ];
			newBundleList.Add( assetBundleName );
			
			SingletonMonoBehaviour<ResourcesManager>.instance.RegistTemporaryAsset( assetBundleName );
		}
			
		/// <summary>
		/// アセットをロードリストから削除
		/// </summary>
		/// <param name="assetBundleName">Asset bundle name.</param>
		public void RemoveAssetBundle(string assetBundleName)
		{
			for (int no = 0; no < _maxLevel; ++no) {
				List<string> bundleList = _loadedAssetBundleDittionary [no];
				// Add keeps names unique, so this removes at most one entry.
				if (bundleList.Contains (assetBundleName)) {
					bundleList.Remove (assetBundleName);

					SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetTemporary (assetBundleName);
				}
			}
		}
		
		/// <summary>
		/// アセットのリストを削除
		/// </summary>
		/// <param name="level">Level.</param>
		public void RemoveAssetBundleList( int level = 0 )
		{
			for ( int no = 0; no < _maxLevel; ++no )
			{
				List<string> bundleList = _loadedAssetBundleDittionary[ no ];
				
				bool isExec = false;
				// 全て削除
				if ( 0 > level ||
				     level >= _maxLevel )
				{
					isExec = true;
				}
				// 以下のレベルの物のみ削除
				else if ( no <= level )
				{
					isExec = true;
				}
				
				if ( isExec )
				{
					int max = bundleList.Count;
					for ( int index = 0; index < max; ++index )
					{
						string bundle = bundleList[index];

						SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetTemporary( bundle );// ここで参照を外す

						// depこそ残ってしまうかもしれないが。。
						if ( bundle == "atlas_story.unity3d" )
						{
							UIAtlasManager am = SingletonMonoBehaviour<UIAtlasManager>.instance;
							am.UnLoadUIAtlas( "Atlas/Story/Story" );
						}
					}
					
					// Emptied after release so the names can be registered again.
					bundleList.Clear();
				}
			}
		}

		public List<string> GetAssetBundleList( int level = 0 )
		{
			if ( 0 > level ||
			     level >= _maxLevel )
			{
				// Out-of-range levels return null; otherwise the live bucket is returned, so
				// changes by the caller affect the tracking.
				return null;
			}

			return _loadedAssetBundleDittionary[ level ];
		}

		/// <summary>
		/// 指定アセットのロード済みか確認
		/// </summary>
		/// <returns><c>true</c> ロード済みのアセットです. <c>false</c> otherwise.</returns>
		/// <param name="assetBundleName">Asset bundle name.</param>
		public bool ContainsLoadedAssetBundle(string assetBundleName)
		{
			for (int no = 0; no < _maxLevel; ++no) {
				List<string> bundleList = _loadedAssetBundleDittionary [no];
				if (bundleList.Contains (assetBundleName)) {
					return true;
				}
			}

			return false;
		}
	}
}

/*
 * Collects card backgrounds that still need loading, separately for large and small sizes, and
 * downloads their asset bundles in one group through the resources manager. Callers queue ids with
 * AddLoadBg and then call StartLoad; once the download ends, LoadTextureObjects creates textures
 * for every queued id, clears the queues and then runs the callback. With nothing queued,
 * StartLoad runs the callback at once. Loaded textures stay in the texture manager until
 * UnloadAll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// 背景ダウンロードマネージャ.
	/// </summary>
	public class NameCardBgDownloadManager : SingletonMonoBehaviour<NameCardBgDownloadManager>
	{
		// ロードが必要なアセット名のリスト
		private List<string> _loadAssetNameList = new List<string>();

		// ロードが必要な背景画像IDのリスト
		private List<int> _loadIdListL = new List<int>();
		/// <summary>
		/// Separate id queues per size, since the same id can be needed both large and small.
		/// </summary>
		private List<int> _loadIdListS = new List<int>();

		[SerializeField]
		private NameCardBgTextureManager _textureManager;

		/// <summary>
		/// ロードが必要なアセット名のリスト
		/// </summary>
		public List<string> loadAssetNameList
		{
			get { return this._loadAssetNameList; }
		}


		public static string GetAssetNameFormat(NameCardDefine.IconSize iconSize)
		{
			if (iconSize == NameCardDefine.IconSize.L)
			{
				// The id is padded to four digits: bgId 12 with size L gives
				// "namecard_0012_l.unity3d".
				return "namecard_{0:D4}_l.unity3d";
			}
			else
			{
				return "namecard_{0:D4}_s.unity3d";
			}
		}

		/// <summary>
		/// アセット名を取得する
		/// </summary>
		/// <param name="bgId"></param>
		/// <returns></returns>
		public static string GetBgAssetName(int bgId, NameCardDefine.IconSize iconSize)
		{
			return string.Format(GetAssetNameFormat(iconSize), bgId);
		}

		/// <summary>
		/// テクスチャがロード済みかどうか
		/// </summary>
		/// <param name="bgId"></param>
		public bool isLoadedAsset(int bgId, NameCardDefine.IconSize iconSize)
		{
			return this._textureManager.isLoadedTexture(bgId, iconSize);
		}

		/// <summary>
		/// ロード対象追加
		/// </summary>
		/// <param name="bgId"></param>
		public void AddLoadBg(int bgId, NameCardDefine.IconSize iconSize)
		{
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			Dictionary<int, MasterNamecardBg.NamecardBg> namecardBgDictionary = masterDataManager.masterNamecardBg.dictionary;
			MasterNamecardBg.NamecardBg namecardBg = null;
			if (namecardBgDictionary.ContainsKey(bgId))
			{
				namecardBg = namecardBgDictionary[bgId];
			}

			// Skips ids already queued for this size or already loaded, so repeated calls queue
			// each background once.
			List<int> loadIdList = iconSize == NameCardDefine.IconSize.L ? _loadIdListL : _loadIdListS;
			// 重複ロードをしない
			if (loadIdList.Contains(bgId) || this._textureManager.isLoadedTexture(bgId, iconSize))
			{
				return;
			}

			var assetName = GetBgAssetName(bgId, iconSize);

			// リストに含まれてなければ追加する
			if (!this._loadAssetNameList.Contains(assetName))
			{
				this._loadAssetNameList.Add(assetName);
			}

			loadIdList.Add(bgId);
		}

		/// <summary>
		/// ロード開始
		/// </summary>
		/// <param name="callback"></param>
		public void StartLoad(System.Action callback)
		{
			if (this._loadAssetNameList.Count == 0)
			{
				if (null != callback)
				{
					callback();
				}
				return;
			}

			base.StartCoroutine(this.StartLoadCoroutine(callback));
		}

		/// <summary>
		/// 背景画像のテクスチャオブジェクトをロードする
		/// </summary>
		public void LoadTextureObjects()
		{
			for (int i = 0; i < _loadIdListL.Count; ++i)
			{
				_textureManager.LoadTextureObject(_loadIdListL[i], NameCardDefine.IconSize.L);
			}

			for (int i = 0; i < _loadIdListS.Count; ++i)
			{
				_textureManager.LoadTextureObject(_loadIdListS[i], NameCardDefine.IconSize.S);
			}

			// Queues are emptied after textures are created, so a later StartLoad with nothing new
			// runs its callback at once.
			Clear();
		}

		public UnityEngine.Texture2D LoadTexture(int bgId, NameCardDefine.IconSize iconSize)
		{
			// Returns whatever the texture manager gives for this id and size; callers expect it
			// to be loaded already.
			return _textureManager.LoadTextureObject(bgId, iconSize);
		}

		/// <summary>
		/// ロードした画像を解放する
		/// </summary>
		public void UnloadAll()
		{
			_textureManager.UnloadAllTexture();
		}

		/// <summary>
		/// 読み込み対象のアセット名のリストをクリア
		/// </summary>
		public void Clear()
		{
			this._loadAssetNameList.Clear();
			this._loadIdListL.Clear();
			this._loadIdListS.Clear();
		}

		/// <summary>
		/// ロード開始.
		/// </summary>
		/// <param name="callback"></param>
		/// <returns></returns>
		private IEnumerator StartLoadCoroutine(System.Action callback)
		{
			// Runs the download inside this coroutine; textures are created and the callback runs
			// only after the download completes.
			yield return StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(
				this._loadAssetNameList,
				delegate ()
				{
					LoadTextureObjects();

					if (null != callback)
					{
						callback();
					}
				}));
		}
	}
}

/*
 * Collects asset bundle names to download and, for each texture kind, the ids whose textures
 * should be built once the download ends. Init must run first, because every list starts as null.
 * Callers then queue names with the AddLoadData methods and call LoadData, which passes the whole
 * pending name list to ResourcesManager in one coroutine. That coroutine's completion callback
 * builds textures into a cache keyed by path, clears the per-load lists, and then calls the
 * caller's callback. The GetTexture methods read that cache and load the texture on a miss.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Stage
{
public class LiveResultDownloadManager : SingletonMonoBehaviour<LiveResultDownloadManager>
{
	/// <summary>
	/// Each NAME constant gives the bundle to download, and each PATH constant gives the texture
	/// name loaded from it, which is also the cache key. D6 pads the id to six digits: id 42
	/// becomes card_petit_000042.unity3d and Card/000042/petit/petit_000042.
	/// </summary>
	private const string CARD_ASSET_PETIT_NAME  = "card_petit_{0:D6}.unity3d";	// カード(プチ)アセット名
	private const string CARD_ASSET_PETIT_PATH  = "Card/{0:D6}/petit/petit_{0:D6}";	// カード(プチ)テクスチャパス

	private const string CARD_ASSET_S_NAME  = "card_{0:D6}_s.unity3d";	// カード(パネル・小)アセット名
	private const string CARD_ASSET_S_PATH  = "Card/{0:D6}/card/card_{0:D6}_s";	// カード(パネル・小)テクスチャパス

	private const string CARD_ASSET_L_NAME  = "card_{0:D6}_l.unity3d";	// カード(パネル・大)アセット名
	private const string CARD_ASSET_L_PATH  = "Card/{0:D6}/card/card_{0:D6}_l";	// カード(パネル・大)テクスチャパス

	private const string ITEM_ASSET_NAME  = "item_{0:D5}_s.unity3d";	// アイテム(小)アセット名
	/// <summary>
	/// The custom 00000 format pads a non-negative id the same way as D5 does in ITEM_ASSET_NAME:
	/// id 7 becomes item_00007_s.unity3d and Item/item_00007_s.
	/// </summary>
	private const string ITEM_ASSET_PATH  = "Item/item_{0:00000}_s";	// アイテム(小)テクスチャパス

	private const string ROOM_ITEM_ASSET_NAME = "room_icon_{0:D6}.unity3d";		// ルームアイテムアセット名
	private const string ROOM_ITEM_ASSET_PATH = "Room/icon/{0:D6}/room_item_{0:D6}_s";		// ルームアイテム(小)テクスチャパス

	/// <summary>
	/// Jacket_Icon_S and Jacket_M both format this one bundle name. Queueing both sizes for id 12
	/// therefore adds jacket_0012.unity3d once, and only the two texture paths differ.
	/// </summary>
	private const string JACKET_ASSET_NAME  = "jacket_{0:D4}.unity3d";	// ジャケットアセット名
	private const string JACKET_S_ASSET_PATH = "Jacket/{0:D4}/jacket_{0:D4}_s";	// ジャケット(小)テクスチャパス
	private const string JACKET_M_ASSET_PATH = "Jacket/{0:D4}/jacket_{0:D4}_m";	// ジャケット(中)テクスチャパス

	private const string LIVE_BG2D_NAME  = "live_bg2d_bg_live_{0:D4}.unity3d";	// ライブ背景2Dアセット名
	private const string LIVE_BG2D_PATH  = "Live/Bg2D/bg_live_{0:D4}";	// ライブ背景2Dテクスチャパス
	private const string LIVE_SUBBG2D_NAME  = "live_bg2d_bg_live_cl_{0:D2}.unity3d";	// ライブ背景2D_サブアセット名
	private const string LIVE_SUBBG2D_PATH  = "Live/Bg2D/bg_live_cl_{0:D2}";	// ライブ背景2D_サブテクスチャパス

	/// <summary>
	/// Keyed by the formatted PATH string. Nothing here removes entries, and RemoveAsset leaves
	/// this cache intact.
	/// </summary>
	Dictionary<string, Texture2D> _textureList = null; // リスト

	/// <summary>
	/// Kept across loads so that a bundle name is queued only once. Only RemoveAsset empties it.
	/// </summary>
	List<string> _alreadyDownloadList = null;	// 元アセットをスタック中のリスト

	/// <summary>
	/// Names for the next LoadData. The StartLoad completion callback clears it.
	/// </summary>
	List<string> _downloadList = null;	// 今回ダウンロードする予定のリスト
	/// <summary>
	/// The id lists may hold duplicates, which cause no harm because CreateTexture skips names
	/// already in the cache.
	/// </summary>
	List<int> _cardIconSList = null;		// 今回ダウンロードする予定のカードアイコン(小)
	List<int> _cardIconPetitList = null;		// 今回ダウンロードする予定のカードアイコン(プチ)
	List<int> _cardIconLList = null;		// 今回ダウンロードする予定のカードアイコン(大)
	List<int> _itemIconSList = null;		// 今回ダウンロードする予定のアイテムアイコン(小)
	List<int> _roomItemIconSList = null;	// 今回ダウンロードする予定のルームアイテムアイコン(小)
	List<int> _JacketIconSList = null;		// 今回ダウンロードする予定のジャケットアイコン(小)
	List<int> _JacketMList = null;			// 今回ダウンロードする予定のジャケット(中)
	List<int> _liveBgList = null;			// 今回ダウンロードする予定のライブ背景2D
	List<int> _liveSubBgList = null;		// 今回ダウンロードする予定のライブ背景2D_サブ

	bool _isInit = false;
	/// <summary>
	/// Set when LoadData starts the coroutine, and cleared inside the completion callback before
	/// the caller's callback runs.
	/// </summary>
	bool _isLoading = false;

	public enum eTextureType	// 変換先のテクスチャ定義
	{
		None,
		Card_Icon_Petit,	// カード(プチ)
		Card_Icon_S,		// カード(小)
		Card_Icon_L,		// カード(大)
		Item_Icon_S,		// アイテム(小)
		Room_Item_Icon_S,	// ルームアイテム(小)
		Jacket_Icon_S,		// ジャケット(小)
		Jacket_M,			// ジャケット(中)
		Live_Bg,			// ライブ背景2D
		Live_Sub_Bg,		// ライブ背景2D_サブ
	}

	void Awake()
	{
		// 既におらば自身を削除
		if(this != SingletonMonoBehaviour<LiveResultDownloadManager>.instance)
		{
			// Destroy(this) removes only this component from a second instance, not its
			// GameObject.
			Destroy(this);
			return;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		// Repeat calls return early, so lists and cached textures from earlier loads are kept.
		if(_isInit)
		{
			return;
		}

		_isInit = true;

		// リスト生成
		_textureList = new Dictionary<string, Texture2D>();
		_alreadyDownloadList = new List<string>();
		_downloadList = new List<string>();
		_cardIconPetitList = new List<int>();
		_cardIconSList = new List<int>();
		_cardIconLList = new List<int>();
		_itemIconSList = new List<int>();
		_roomItemIconSList = new List<int>();
		_JacketIconSList = new List<int>();
		_JacketMList = new List<int>();
		_liveBgList = new List<int>();
		_liveSubBgList = new List<int>();
	}

	/// <summary>
	/// テクスチャ変換しないで、ダウンロードのみ予約
	/// </summary>
	/// <param name="dataName">アセット名(Content付き)</param>
	public void AddLoadData(string dataName)
	{
		// ダウンロードリストに入っていなければ追加
		if(dataName != string.Empty && !_alreadyDownloadList.Contains(dataName))
		{
			// Adding to both lists means a later call with the same name is ignored, even after
			// its load has finished, until RemoveAsset clears the stack list.
			_downloadList.Add(dataName);
			_alreadyDownloadList.Add(dataName); // 元のアセットのスタックリストにも入れる
		}
	}

	/// <summary>
	/// ダウンロード中かを返す
	/// </summary>
	public bool IsLoading()
	{
		return _isLoading;
	}

	/// <summary>
	/// 複数一気にダウンロードリストに追加
	/// </summary>
	/// <param name="dataList">アセット名リスト(Content付き)</param>
	public void AddLoadDataList(List<string> dataList)
	{
		for(int i = 0;i < dataList.Count;i++)
		{
			AddLoadData(dataList[i]);
		}
	}

	/// <summary>
	/// テクスチャ変換付きでダウンロードリストに追加
	/// </summary>
	/// <param name="textureType">変換先のテクスチャ定義</param>
	/// <param name="id">未設定の場合は0(但し、ジャケットは必須)</param>
	public void AddLoadDataWithTextureCreate(eTextureType textureType, int id = 0)
	{
		// The None type matches no branch, so it records no id and assetName stays empty, which
		// blocks the queue step below.
		string assetName = string.Empty;
		if(textureType == eTextureType.Card_Icon_Petit)	// カードプチ
		{
			assetName = string.Format(CARD_ASSET_PETIT_NAME, id);
			// The id is recorded even when the bundle is already in _alreadyDownloadList. In that
			// case, if nothing else is queued, LoadData sees an empty download list and clears
			// this id without building the texture, and the texture is loaded later on request by
			// GetTextureByName.
			_cardIconPetitList.Add(id);
		}
		else if(textureType == eTextureType.Card_Icon_S)	// カード小
		{
			assetName = string.Format(CARD_ASSET_S_NAME, id);
			_cardIconSList.Add(id);
		}
		else if(textureType == eTextureType.Card_Icon_L)	// カード大
		{
			assetName = string.Format(CARD_ASSET_L_NAME, id);
			_cardIconLList.Add(id);
		}
		else if(textureType == eTextureType.Item_Icon_S)	// アイテム小
		{
			assetName = string.Format(ITEM_ASSET_NAME, id);
			_itemIconSList.Add(id);
		}
		else if(textureType == eTextureType.Room_Item_Icon_S)	// ルームアイテム小
		{
			assetName = string.Format(ROOM_ITEM_ASSET_NAME, id);
			_roomItemIconSList.Add(id);
		}
		else if(textureType == eTextureType.Jacket_Icon_S)	// ジャケット小
		{
			assetName = string.Format(JACKET_ASSET_NAME, id);
			_JacketIconSList.Add(id);
		}
		else if(textureType == eTextureType.Jacket_M)	// ジャケット中
		{
			assetName = string.Format(JACKET_ASSET_NAME, id);
			_JacketMList.Add(id);
		}
		else if(textureType == eTextureType.Live_Bg)	// ライブ背景2D
		{
			assetName = string.Format(LIVE_BG2D_NAME, id);
			_liveBgList.Add(id);
		}
		else if(textureType == eTextureType.Live_Sub_Bg)	// ライブ背景2D_サブ
		{
			assetName = string.Format(LIVE_SUBBG2D_NAME, id);
			_liveSubBgList.Add(id);
		}

		// ダウンロードリストに入っていなければ追加
		if(assetName != string.Empty && !_alreadyDownloadList.Contains(assetName))
		{
			_downloadList.Add(assetName);
			_alreadyDownloadList.Add(assetName); // 元のアセットのスタックリストにも入れる
		}
	}

	/// <summary>
	/// テクスチャ変換付きで複数一気にダウンロードリストに追加
	/// </summary>
	/// <param name="textureType">変換先のテクスチャ定義</param>
	/// <param name="idList">IDリスト(ジャケットは必須)</param>
	public void AddLoadDataListWithTextureCreate(eTextureType textureType, List<int> idList)
	{
		for(int i = 0;i < idList.Count;i++)
		{
			// Each id goes through the single-id path, so ids repeated within idList or across
			// calls queue their bundle only once.
			AddLoadDataWithTextureCreate(textureType, idList[i]);
		}
	}


	/// <summary>
	/// データのロード
	/// </summary>
	/// <param name="callback">全アセットを取得し終えたらコール</param>
	public void LoadData(System.Action callback = null)
	{
		// ダウンロードリストに1つも無い場合は直でリターン
		if(_downloadList.Count == 0)
		{
			// On this path the queued ids are dropped without textures being built. The callback
			// runs synchronously and _isLoading never changes.
			_cardIconPetitList.Clear();
			_cardIconSList.Clear();
			_cardIconLList.Clear();
			_itemIconSList.Clear();
			_roomItemIconSList.Clear();
			_JacketIconSList.Clear();
			_JacketMList.Clear();
			_liveBgList.Clear();
			_liveSubBgList.Clear();

			// コールバック
			if(callback != null) callback();

			return;
		}

		// From here on, the callback runs later, from the coroutine, and not before LoadData
		// returns.
		_isLoading = true;

		// ダウンロード開始
		StartCoroutine(StartLoad(callback));

		return;
	}

	/// <summary>
	/// データのロード
	/// </summary>
	IEnumerator StartLoad(System.Action callback)
	{
		// ロード開始
		yield return StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(_downloadList, () => {

			// カードプチのテクスチャを作成
			for(int i = 0; i < _cardIconPetitList.Count; i++)
			{
				// Runs inside the group-download completion callback, after every queued bundle
				// has been handled. Each id is formatted with its PATH constant before the lookup.
				CreateTexture(CARD_ASSET_PETIT_PATH, _cardIconPetitList[i]);
			}

			// カード小のテクスチャを作成
			for(int i = 0; i < _cardIconSList.Count; i++)
			{
				CreateTexture(CARD_ASSET_S_PATH, _cardIconSList[i]);
			}

			// カード大のテクスチャを作成
			for(int i = 0; i < _cardIconLList.Count; i++)
			{
				CreateTexture(CARD_ASSET_L_PATH, _cardIconLList[i]);
			}

			// アイテム小のテクスチャを作成
			for(int i = 0; i < _itemIconSList.Count; i++)
			{
				CreateTexture(ITEM_ASSET_PATH, _itemIconSList[i]);
			}

			// ルームアイテム小のテクスチャを作成
			for(int i = 0; i < _roomItemIconSList.Count; i++)
			{
				CreateTexture(ROOM_ITEM_ASSET_PATH, _roomItemIconSList[i]);
			}

			// ジャケット小のテクスチャを作成
			for(int i = 0; i < _JacketIconSList.Count; i++)
			{
				CreateTexture(JACKET_S_ASSET_PATH, _JacketIconSList[i]);
			}

			// ジャケット中のテクスチャを作成
			for(int i = 0; i < _JacketMList.Count; i++)
			{
				CreateTexture(JACKET_M_ASSET_PATH, _JacketMList[i]);
			}

			// ライブ背景2Dのテクスチャを作成
			for(int i = 0; i < _liveBgList.Count; i++)
			{
				CreateTexture(LIVE_BG2D_PATH, _liveBgList[i]);
			}

			// ライブ背景2D_サブのテクスチャを作成
			for(int i = 0; i < _liveSubBgList.Count; i++)
			{
				CreateTexture(LIVE_SUBBG2D_PATH, _liveSubBgList[i]);
			}

			// リストをクリア
			_cardIconPetitList.Clear();
			_cardIconSList.Clear();
			_cardIconLList.Clear();
			_itemIconSList.Clear();
			_roomItemIconSList.Clear();
			_JacketIconSList.Clear();
			_JacketMList.Clear();
			_liveBgList.Clear();
			_liveSubBgList.Clear();
			// _downloadList is cleared only here, after the textures are built, so names queued
			// while loading are dropped without being downloaded.
			_downloadList.Clear();
			// Cleared before the callback, so the callback can queue more assets and call LoadData
			// again.
			_isLoading = false;

			// コールバック
			if(callback != null) callback();

		}, true, false));
	}

	/// <summary>
	/// idでテクスチャを取得
	/// </summary>
	/// <param name="textureType">変換先のテクスチャ定義</param>
	/// <param name="id">未設定の場合は0(但し、ジャケットは必須)</param>
	public Texture2D GetTextureById(eTextureType textureType, int id)
	{
		// For None the name stays empty, and GetTextureByName returns null for it.
		string textureName = string.Empty;
		if(textureType == eTextureType.Card_Icon_Petit)	// カードプチ
		{
			textureName = string.Format(CARD_ASSET_PETIT_PATH, id);
		}
		else if(textureType == eTextureType.Card_Icon_S)	// カード小
		{
			textureName = string.Format(CARD_ASSET_S_PATH, id);
		}
		else if(textureType == eTextureType.Card_Icon_L)	// カード大
		{
			textureName = string.Format(CARD_ASSET_L_PATH, id);
		}
		else if(textureType == eTextureType.Item_Icon_S)	// アイテム小
		{
			textureName = string.Format(ITEM_ASSET_PATH, id);
		}
		else if(textureType == eTextureType.Room_Item_Icon_S)	// ルームアイテム小
		{
			textureName = string.Format(ROOM_ITEM_ASSET_PATH, id);
		}
		else if(textureType == eTextureType.Jacket_Icon_S)	// ジャケット小
		{
			textureName = string.Format(JACKET_S_ASSET_PATH, id);
		}
		else if(textureType == eTextureType.Jacket_M)	// ジャケット中
		{
			textureName = string.Format(JACKET_M_ASSET_PATH, id);
		}
		else if(textureType == eTextureType.Live_Bg)	// ライブ背景2D
		{
			textureName = string.Format(LIVE_BG2D_PATH, id);
		}
		else if(textureType == eTextureType.Live_Sub_Bg)	// ライブ背景2D_サブ
		{
			textureName = string.Format(LIVE_SUBBG2D_PATH, id);
		}

		return GetTextureByName(textureName);
	}

	/// <summary>
	/// テクスチャ名を直接指定してテクスチャを取得
	/// </summary>
	/// <param name="textureName">テクスチャ名(contentsパス付き)</param>
	public Texture2D GetTextureByName(string textureName)
	{
		// A texture that was not built during loading is loaded here on first request. The result
		// is stored under its name when it loads, so later calls return the stored value without loading again.
		if(_textureList.ContainsKey(textureName))
		{
			// Hits include textures built by CreateTexture during LoadData and textures cached by
			// earlier calls here or in SetTextureByName.
			return _textureList[textureName];
		}
		else
		{
			if(string.IsNullOrEmpty(textureName) || textureName == string.Empty)
			{
				return null;
			}

			// テクスチャ呼び出し
			Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(textureName, true, false) as Texture2D;

			// リストに追加
			if(tex != null)
			{
				// A failed load is not cached, so each later request for the same name tries
				// LoadObject again.
				_textureList.Add(textureName, tex);
			}

			return tex;
		}
	}

	/// <summary>
	/// テクスチャ名を指定して呼び出し（Textureを登録しておくだけの場合はこっち）
	/// </summary>
	/// <param name="textureName">テクスチャ名(contentsパス付き)</param>
	public void SetTextureByName(string textureName)
	{
		// Performs the same load and cache step as GetTextureByName, without returning the
		// texture, and does nothing when the name is already cached.
		if(_textureList.ContainsKey(textureName) || string.IsNullOrEmpty(textureName) || textureName == string.Empty)
		{
			return;
		}

		// テクスチャ呼び出し
		Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(textureName, true, false) as Texture2D;

		// nullの場合(作成に失敗)は何もしない
		if(tex != null)
		{
			// リストに追加
			_textureList.Add(textureName, tex);
		}
	}

	/// <summary>
	/// 保持しているAssetBundleをすべて破棄
	/// </summary>
	public void RemoveAsset()
	{
		for(int i = 0;i < _alreadyDownloadList.Count;i++)
		{
			// Every name downloaded since the last clear is passed to
			// SceneManager.AddLoadResource. Textures already cached in _textureList stay.
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(_alreadyDownloadList[i]);
		}

		// After clearing, the same bundle names can be queued and downloaded again by the
		// AddLoadData methods.
		_alreadyDownloadList.Clear();
	}

	/// <summary>
	/// テクスチャを登録する
	/// </summary>
	private void CreateTexture(string textureBaseName, int id)
	{
		// The caller supplies a PATH constant, so Jacket_M id 12 gives Jacket/0012/jacket_0012_m.
		string name = string.Format(textureBaseName, id);

		// 指定のアセットのテクスチャがない
		if(string.IsNullOrEmpty(name) || _textureList.ContainsKey(name))
		{
			// The cache check stops duplicate ids, and textures cached by earlier loads, from
			// reaching Dictionary.Add, which would throw on an existing key.
			return;
		}

		// テクスチャ呼び出し
		Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(name, true, false) as Texture2D;

		// nullの場合(作成に失敗)は何もしない
		if(tex != null)
		{
			// リストに追加
			_textureList.Add(name, tex);
		}
	}
}
}

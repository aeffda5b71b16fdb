//
// 名刺背景描画共通処理
//
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// Caches loaded name-card background textures per id in two pools, one for each icon size, and
	/// removes their asset bundles when cleared or destroyed.
	/// </summary>
	public class NameCardBgTextureManager : MonoBehaviour {

		/// <summary>
		/// 全情報プール
		/// </summary>
		// テクスチャ一覧
		private Dictionary<int, Texture2D>					_texturePoolL	= new Dictionary<int, Texture2D>();
		private Dictionary<int, Texture2D>					_texturePoolS	= new Dictionary<int, Texture2D>();

		private void OnDestroy()
		{
			// テクスチャ削除
			UnloadAllTexture();
		}

		/// <summary>
		/// テクスチャファイルパスの取得.
		/// </summary>
		/// <returns>ファイルパス.</returns>
		/// <param name="bgId">背景ID.</param>
		/// <param name="iconSize">ファイル種別</param>
		public static string GetTexturePath(int bgId, NameCardDefine.IconSize iconSize)
		{
			// The {0:d4} item appears twice, so id 7 with size L gives
			// NameCard/0007/namecard_0007_l; every size other than L gets the s suffix.
			return string.Format("NameCard/{0:d4}/namecard_{0:d4}_{1}", bgId, ((iconSize == NameCardDefine.IconSize.L) ? "l" : "s"));	// No9
		}

		/// <summary>
		/// Assetのファイルパスを取得.
		/// </summary>
		/// <returns>Assetのファイルパス.</returns>
		/// <param name="bgId">背景ID.</param>
		/// <param name="iconSize">ファイル種別</param>
		public static string GetAssetBudlePath(int bgId, NameCardDefine.IconSize iconSize)
		{
			// Here only S maps to the _s bundle; every other size falls through to the _l name.
			if(iconSize == NameCardDefine.IconSize.S)	// No8
			{
				return string.Format("namecard_{0:d4}_s.unity3d", bgId);
			}

			return string.Format("namecard_{0:d4}_l.unity3d", bgId);	// No9
		}

		/// <summary>
		/// 読み込んだかどうかを判定.
		/// </summary>
		/// <returns>ロードしたかどうか.</returns>
		/// <param name="bgId">背景ID.</param>
		/// <param name="iconSize">ファイル種別</param>
		public bool isLoadedTexture(int bgId, NameCardDefine.IconSize iconSize)
		{
			if(iconSize == NameCardDefine.IconSize.S)	// No8
			{
				return _texturePoolS.ContainsKey(bgId);
			}

			return _texturePoolL.ContainsKey(bgId);	// No9
		}

		/// <summary>
		/// テクスチャのキャッシュ.
		/// </summary>
		/// <returns>NG:null.</returns>
		/// <param name="bgId">背景ID.</param>
		/// <param name="iconSize">ファイル種別</param>
		public Texture2D LoadTextureObject(int bgId, NameCardDefine.IconSize iconSize)
		{
			// Sizes other than L read from and add to the S pool.
			Dictionary<int, Texture2D> texturePool = (iconSize == NameCardDefine.IconSize.L) ? _texturePoolL : _texturePoolS;	// No9

			// すでにキャッシュ済み
			if (texturePool.ContainsKey(bgId))
			{
				return texturePool[bgId];
			}

			// ファイルパスを生成
			string filePath = GetTexturePath(bgId, iconSize);

			// ロードしたのをテクスチャプールへ格納
			Texture2D texture2d = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(filePath, true, false);
			// A failed load returns null and is not cached, so the next call tries the resource
			// load again.
			if(texture2d != null)
			{
				texturePool.Add(bgId, texture2d);
			}
			return texture2d;
		}

		/// <summary>
		/// 全てのテクスチャを解放(ステージ遷移時を想定)
		/// </summary>
		public void UnloadAllTexture()
		{
			// ResourcesManagerをこの時点で削除している場合だとバグった挙動になってしまうのでここでは作成しないように
			if(SingletonMonoBehaviour<ResourcesManager>.IsInstanceEmpty()) {
				// When no ResourcesManager instance exists, both pools are left as they are.
				return;
			}

			ResourcesManager ins = SingletonMonoBehaviour<ResourcesManager>.instance;

			// Each cached id is mapped back to its bundle name, so the pools' keys are the only
			// record of which bundles to remove.
			foreach(int bgId in _texturePoolL.Keys)
			{
				// Texture2Dの解体に必要なアセットバンドルのパスを生成
				string assetBudlePath = GetAssetBudlePath(bgId, NameCardDefine.IconSize.L);	// No9
				// Texture2Dが格納されているアセットバンドルを解体
				ins.RemoveAsset(assetBudlePath);
			}
			foreach (int bgId in _texturePoolS.Keys)
			{
				// Texture2Dの解体に必要なアセットバンドルのパスを生成
				string assetBudlePath = GetAssetBudlePath(bgId, NameCardDefine.IconSize.S);	// No8
				// Texture2Dが格納されているアセットバンドルを解体
				ins.RemoveAsset(assetBudlePath);
			}
			// Pools are cleared after all removals, so the next LoadTextureObject for any id loads
			// it afresh.
			_texturePoolL.Clear();
			_texturePoolS.Clear();
		}
	}
}

/// <summary>
/// ローカルアトラス、もしくは基準サイズのアトラスよりも小さいサイズでビルドした場合の
/// アトラスのUVを調整するスクリプト
/// 
/// 各プレハブはUIRootが生成されてから生成してください
/// </summary>
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs on an atlas object; the first frame after Start finds no replacement, clones the atlas and
/// points the original at the clone.
/// </summary>
public class UIAtlasResize : MonoBehaviour
{
	/// <summary>
	/// The atlas on this object and the clone whose sprite data gets rescaled.
	/// </summary>
	UIAtlas _baseAtlas = null;
	UIAtlas _smallAtlas = null;

	void Start()
	{
		// 基上のアトラスの取得
		_baseAtlas = GetComponent<UIAtlas>();
	}

	/// <summary>
	/// Checks again every frame; once replacement is set the method returns early, so the cloning
	/// runs at most once per atlas.
	/// </summary>
	void Update()
	{
		// 基上アトラスが取得できていない場合はこれ以降の処理を実行しない
		if(_baseAtlas == null)
		{
			return;
		}
        
        // 既に置き換え用のアトラスが作られていたら処理を実行しない
        if (_baseAtlas.replacement != null)
        {
            return;
        }

        // 置き換え用のアトラスを作る
        _smallAtlas = Instantiate (_baseAtlas);
        // The clone carries its own copy of this component; disabling it stops the clone from
        // cloning itself in turn.
        _smallAtlas.GetComponent<UIAtlasResize>().enabled = false;

        // 元々のアトラスの登録を解除
        _baseAtlas.replacement = _smallAtlas;

		// aspatlasのspriteListの取得
		List<UISpriteData> sprites = _smallAtlas.spriteList;
		
		// spriteDataの配列がセットされていなければ処理を実行しない
		if(sprites == null)
		{
		    return;
		}
		
		// スプライトリストの展開
		UISpriteData spriteData;
		
		// spriteDataの配列分処理を実行
		for(int i = 0; i < sprites.Count; i++)
		{
			spriteData = sprites[i];
			
			// Each position, size, border and padding value is passed through calcAtlasValue with
			// the shared AtlasValueRatio, changing only the clone's sprite data and leaving the
			// original's unchanged.
			spriteData.x = Stage.ResourcesManager.calcAtlasValue(spriteData.x, Stage.ResourcesManager.AtlasValueRatio);
			spriteData.y = Stage.ResourcesManager.calcAtlasValue(spriteData.y, Stage.ResourcesManager.AtlasValueRatio);
			spriteData.width = Stage.ResourcesManager.calcAtlasValue(spriteData.width, Stage.ResourcesManager.AtlasValueRatio);
			spriteData.height = Stage.ResourcesManager.calcAtlasValue(spriteData.height, Stage.ResourcesManager.AtlasValueRatio);
			// Borders are scaled by the ratio, like the other fields.
			spriteData.borderLeft = Stage.ResourcesManager.calcAtlasValue(spriteData.borderLeft, Stage.ResourcesManager.AtlasValueRatio);
			spriteData.borderRight = Stage.ResourcesManager.calcAtlasValue(spriteData.borderRight, Stage.ResourcesManager.AtlasValueRatio);
			spriteData.borderTop = Stage.ResourcesManager.calcAtlasValue(spriteData.borderTop, Stage.ResourcesManager.AtlasValueRatio);
			spriteData.borderBottom = Stage.ResourcesManager.calcAtlasValue(spriteData.borderBottom, Stage.ResourcesManager.AtlasValueRatio);
			spriteData.paddingLeft = Stage.ResourcesManager.calcAtlasValue(spriteData.paddingLeft, Stage.ResourcesManager.AtlasValueRatio);
			spriteData.paddingRight = Stage.ResourcesManager.calcAtlasValue(spriteData.paddingRight, Stage.ResourcesManager.AtlasValueRatio);
			spriteData.paddingTop = Stage.ResourcesManager.calcAtlasValue(spriteData.paddingTop, Stage.ResourcesManager.AtlasValueRatio);
			spriteData.paddingBottom = Stage.ResourcesManager.calcAtlasValue(spriteData.paddingBottom, Stage.ResourcesManager.AtlasValueRatio);
		}
	}
}

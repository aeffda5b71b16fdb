/*
 * Lets the item list run as its own screen. Start queues two resource bundles, adds the item list
 * prefab under the content parent and gives it the serialized view type. It then waits for the
 * list's Init coroutine and only after that starts the scene load. The item atlas is loaded when
 * loading finishes and unloaded after the fade-in.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 通常は、StageItemListから画面遷移するのだが、消費アイテムをここから起動した場合に単体起動できるように作成
/// </summary>
namespace Stage
{
	public class BootItemList : ViewBaseWithPopupManage
	{
		[SerializeField]
		GameObject	_prefabItemList;
		[SerializeField]
		ItemList.ItemViewType	_itemViewType;
		[SerializeField]
		GameObject	_parentContents;

		IEnumerator Start()
		{
			Init();

			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource( "atlas_commonnew.unity3d" );
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource( "atlas_item.unity3d" );
			GameObject itemList = NGUITools.AddChild( _parentContents, _prefabItemList );

			// The view type is assigned before Init is started, so it is already in place when
			// that coroutine runs.
			itemList.GetComponent<ItemList>()._itemViewType = _itemViewType;

			yield return StartCoroutine( itemList.GetComponent<ItemList>().Init() );

			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
			yield break;
		}

		public override void FinishLoad()
		{
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlas(
				"Atlas/Item/Item",
				delegate
				{
					// Toggling active off and on re-enables the object once the atlas has loaded,
					// before base completion runs.
					gameObject.SetActive( false );
					gameObject.SetActive( true );

					base.FinishLoad();
				},
				null,
				true
			);
		}

		public override void FinishLoadFadeIn()
		{
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas( "Atlas/Item/Item" );

			base.FinishLoadFadeIn();
		}

		public override void OnClickBackButton()
		{
			base.OnClickBackButton();
			ChangeView(StageSceneDefine.eViewId.Item_Top);
		}
	}
}

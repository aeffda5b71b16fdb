/*
 * Passes its optional callback and continuity flag on to the serialized item list's stamina-heal
 * setup.
 */
namespace Stage
{
using System;
using UnityEngine;

public class ShopPopupUseItem : MonoBehaviour {
	[SerializeField] private ItemList _itemList;

	public ShopPopupUseItem() {
	}

	public void Init(Action action = null, bool disableUseCotinuity = false) {
		_itemList.InitForHealStamina(action, disableUseCotinuity);
	}
}
}

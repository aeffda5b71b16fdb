/*
 * Sizes a widget to the list's full height, itemSize times the index range count, pinned at its
 * top, half an item up.
 */
using UnityEngine;

public class WrapScrollBar : MonoBehaviour
{
	[SerializeField] private UIWrapContent _wrapContent;
	[SerializeField] private UIWidget _widget;

	public void Init()
	{
		ContentUpdate();
	}

	private void ContentUpdate()
	{
		_widget.height = _wrapContent.itemSize * ( Mathf.Abs( _wrapContent.minIndex - _wrapContent.maxIndex ) + 1 );
		_widget.pivot = UIWidget.Pivot.Top;
		transform.localPosition = new Vector3( 0f, _wrapContent.itemSize / 2f, 0f );
	}
}

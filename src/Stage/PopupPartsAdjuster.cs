/*
 * Lays out popup buttons once on Awake. Every button group gets the same y, 64 units above the
 * background sprite's bottom edge, and an x set by its slot in a one-, two- or three-button row.
 */
using UnityEngine;

namespace Stage
{
	[RequireComponent(typeof(TweenScale))]
	[RequireComponent(typeof(UIAnchor))]
	public class PopupPartsAdjuster : MonoBehaviour
	{

		const int BUTTON_OFFSET = 16;
		const int BUTTON_WIDTH = 152;
		const int UNDER_BUTTON_PADDING = 64;

		[SerializeField] UISprite _spriteBackground;

		[SerializeField] GameObject[] _buttonLeftOfTwo;
		[SerializeField] GameObject[] _buttonRightOfTwo;
		[SerializeField] GameObject[] _buttonCenter;
		[SerializeField] GameObject[] _buttonLeftOfThree;
		[SerializeField] GameObject[] _buttonRightOfThree;

		void Awake ()
		{
			for (int i = 0; i < _buttonCenter.Length; i++)
			{
				Vector3 pos = _buttonCenter[i].transform.localPosition;
				pos.x = 0.0f;
				// Example: a background 400 high gives y = -200 + 64 = -136 in local space.
				pos.y = _spriteBackground.height * -0.5f + UNDER_BUTTON_PADDING;
				_buttonCenter[i].transform.localPosition = pos;
			}

			for (int i = 0; i < _buttonLeftOfTwo.Length; i++)
			{
				Vector3 pos = _buttonLeftOfTwo[i].transform.localPosition;
				// Integer math gives -(152/2 + 16/2) = -84, so two buttons sit 168 apart with a
				// 16-unit gap between their edges.
				pos.x = -(BUTTON_WIDTH / 2 + BUTTON_OFFSET / 2);
				pos.y = _spriteBackground.height * -0.5f + UNDER_BUTTON_PADDING;
				_buttonLeftOfTwo[i].transform.localPosition = pos;
			}

			for (int i = 0; i < _buttonRightOfTwo.Length; i++)
			{
				Vector3 pos = _buttonRightOfTwo[i].transform.localPosition;
				pos.x = (BUTTON_WIDTH / 2 + BUTTON_OFFSET / 2);
				pos.y = _spriteBackground.height * -0.5f + UNDER_BUTTON_PADDING;
				_buttonRightOfTwo[i].transform.localPosition = pos;
			}

			for (int i = 0; i < _buttonLeftOfThree.Length; i++)
			{
				Vector3 pos = _buttonLeftOfThree[i].transform.localPosition;
				// A three-button row uses -(152 + 16) = -168, one button width plus the gap from
				// the centered middle button, which leaves 16 units between edges.
				pos.x = -(BUTTON_WIDTH + BUTTON_OFFSET);
				pos.y = _spriteBackground.height * -0.5f + UNDER_BUTTON_PADDING;
				_buttonLeftOfThree[i].transform.localPosition = pos;
			}

			for (int i = 0; i < _buttonRightOfThree.Length; i++)
			{
				Vector3 pos = _buttonRightOfThree[i].transform.localPosition;
				pos.x = (BUTTON_WIDTH + BUTTON_OFFSET);
				pos.y = _spriteBackground.height * -0.5f + UNDER_BUTTON_PADDING;
				_buttonRightOfThree[i].transform.localPosition = pos;
			}
		}
	}
}

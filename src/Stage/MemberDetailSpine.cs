/*
 * On each click, plays one of three Spine animations once, then calls EntryAnime to return to a
 * looping "studio_basic" animation.
 */
using UnityEngine;

namespace Stage 
{
	public class MemberDetailSpine : MonoBehaviour
	{
		private SpineAnimation _animation;
		private string[] _animationString = {"room_banzai", "studio_peace", "studio_eieio"};
		private int _range;

		private void Awake()
		{
			_animation = GetComponent<SpineAnimation>();
		}

		public void SetSpine(SpineAnimation animation)
		{
			_animation = animation;
		}

		private void OnClick()
		{
			// ランダムでアニメを決める
			int i = Random.Range(0,3);

			// When the pick equals _range it moves to the next animation, wrapping 2 to 0, and
			// only then is _range updated; for example, _range 0 with pick 0 plays index 1.
			if(i == _range) {
				i++;
				if(i > 2){
					i = 0;
				}
				_range = i;
			}
			_animation.PlayAnime(_animationString[i], false);
			_animation.EntryAnime("studio_basic" , true, 0);
		}
	}
}

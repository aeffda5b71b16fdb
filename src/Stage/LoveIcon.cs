/*
 * Picks one of five affinity sprites from love divided by maxLove in quarter steps, makes the
 * sprite pixel-perfect, then rescales it by the shared texture ratio.
 */
using UnityEngine;

namespace Stage
{
	public class LoveIcon : MonoBehaviour 
	{
		private const string LOVE_STRING = "icon_sinaido_{0:00}";

		/// <summary>
		/// 0 ～ 1 までの値に対応して親密度アイコンを表示
		/// 1 ～ 5
		/// </summary>
		public void SetLoveSpriteIcon(int love, int maxLove)
		{
			int index = 1;
			float ratio = (float)love / (float)maxLove;

			// For example, 3 of 8 gives 0.375, which is index 2 and sprite "icon_sinaido_02". Zero
			// love with zero maxLove gives NaN, which fails every test and keeps index 1.
			if (ratio < 0.25f)
			{
				index = 1;
			}

			else if (ratio < 0.5f)
			{
				index = 2;
			}

			else if (ratio < 0.75f)
			{
				index = 3;
			}

			else if (ratio < 1.0f)
			{
				index = 4;
			}

			else if (ratio >= 1.0f)
			{
				index = 5;
			}

			var icon	= GetComponent<UISprite> ();
			icon.spriteName = string.Format( LOVE_STRING , index);
			icon.MakePixelPerfect();

			float scale = ResourcesManager.TextureScaleRatio;
			Vector3 localScale = Vector3.one;
			localScale.x = scale;
			localScale.y = scale;
			icon.transform.localScale = localScale;
		}
	}
}

/*
 * Ties an integer value to a caption label, a value label and a slider. Setting GaugeValue updates
 * the label and puts the slider at value divided by max. Dragging the slider goes the other way
 * through OnSliderUpdate, rounding to the nearest integer. The add and subtract buttons move the
 * value by step and clamp it to the range 0 to max.
 */
using Cute;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// デバッグ用ゲージ
	/// </summary>
	public class DebugGauge : MonoBehaviour
	{
		[SerializeField] private UILabel _lbCaption;			// 項目名
		[SerializeField] private UILabel _lbValue;			// 数値ラベル
		[SerializeField] private UISlider _slider;			// スライダー

		private int		_gaugeValue		= 0;				// ゲージ数値
		private int		_max			= 100;			// 最大値
		private int		_step			= 1;				// ステップ数

		#region プロパティ
		/// <summary>
		/// 項目名
		/// </summary>
		public string Caption
		{
			get
			{
				return _lbCaption.text;
			}
			set
			{
				_lbCaption.text = value;
			}
		}
		/// <summary>
		/// ゲージ数値
		/// </summary>
		public int GaugeValue
		{
			get
			{
				return _gaugeValue;
			}
			set
			{
				_gaugeValue = value;
				_lbValue.text = GaugeValue.ToString();
				// For example, max 100 and value 25 place the slider at 0.25.
				_slider.value = (1.0f / max) * _gaugeValue;
			}
		}
		/// <summary>
		/// 最大値
		/// </summary>
		public int max
		{
			get
			{
				return _max;
			}
			set
			{
				_max = value;
				// For example, lowering max to 50 while the value is 80 sets the value to 50 and
				// refreshes both displays.
				if (GaugeValue > _max)
				{
					GaugeValue = _max;
				}
			}
		}
		/// <summary>
		/// ステップ数
		/// </summary>
		public int step
		{
			get 
			{
				return _step;
			}
			set
			{
				// A step of zero or less becomes 1, so the buttons always change the value.
				_step = (value > 0)? value: 1;
			}
		}
		#endregion

		#region イベント処理
		/// <summary>
		/// スライダー更新時処理
		/// </summary>
		public void OnSliderUpdate()
		{
			// Rounds to the nearest integer, so slider 0.257 with max 100 gives 25.7 + 0.5 = 26.2,
			// which becomes 26. It writes the field directly, so the slider is not set back from
			// inside its own update handler.
			_gaugeValue = (int)(_slider.value * max + 0.5f);
			_lbValue.text = _gaugeValue.ToString();
		}
		/// <summary>
		/// 加算ボタン押下
		/// </summary>
		public void OnClickAdd()
		{
			int work = GaugeValue + step;

			// For example, value 98, step 5 and max 100 give 103, which is clamped to 100.
			if (work < max)
			{
				GaugeValue = work;
			}
			else
			{
				GaugeValue = max;
			}
		}
		/// <summary>
		/// 減算ボタン押下
		/// </summary>
		public void OnClickSub()
		{
			int work = GaugeValue - step;

			if (work > 0)
			{
				GaugeValue = work;
			}
			else
			{
				GaugeValue = 0;
			}
		}
		#endregion
	}
}

using UnityEngine;

namespace Cute
{
	/// <summary>
	/// The in-app web view laid over the screen. There is no native view here: the page, the
	/// margins and whether it is open are kept for the callers.
	/// </summary>
	public class WebViewManager : MonoBehaviour
	{
		private static WebViewManager _instance = null;

		private string _url = string.Empty;
		private bool _isOpen = false;
		private int _leftMargin;
		private int _topMargin;
		private int _rightMargin;
		private int _bottomMargin;

		public static WebViewManager getInstance()
		{
			return _instance;
		}

		public string url { get { return _url; } }
		public bool isOpen { get { return _isOpen; } }

		void Awake()
		{
			_instance = this;
		}

		void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
			}
		}

		/// <summary>
		/// Margins in device pixels, in the order left, top, right, bottom.
		/// </summary>
		public void SetMargins(int left, int top, int right, int bottom)
		{
			_leftMargin = left;
			_topMargin = top;
			_rightMargin = right;
			_bottomMargin = bottom;
		}

		public void OpenWeb(string url)
		{
			_url = url;
			_isOpen = true;
		}

		public void DestroyWebView()
		{
			_isOpen = false;
		}
	}
}

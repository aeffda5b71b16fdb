/*
 * An NGUI label that fills its own text from master data's static text, looked up by
 * _systemTextTextId and formatted with optional args. Until a lookup succeeds, OnUpdate retries
 * UpdateText every frame, and _isTextSetting then stops the retries. SetTextString writes text
 * directly and sets the same flag, so later updates leave it alone.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// システムテキストから文字を作るラベル
	/// </summary>
	public class SystemTextLabel : UILabel, ISystemTextLabel
	{
		[SerializeField]
		private string _systemTextTextId = "Sys0001";

		private bool _isTextSetting = false;
		private object[] _args;

		public string systemTextTextId
		{
			get { return _systemTextTextId; }
			private set { _systemTextTextId = value; }
		}

		public object[] args
		{
			get { return _args; }
			private set { _args = value; }
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();

			if (_isTextSetting == true)
			{
				return;
			}

			UpdateText();
		}

		/// <summary>
		/// テキストの引数設定.
		/// </summary>
		public void SetArgs( object[] args )
		{
			bool isSuccess = SetText(systemTextTextId, args);

			if (isSuccess == false)
			{
				enabled = true;
			}
		}

		/// <summary>
		/// 設定したテキストIDの更新
		/// </summary>
		/// <param name="systemTextTextId"></param>
		/// <param name="args"></param>
		public bool SetText(string systemTextTextId, object[] args = null)
		{
			this.systemTextTextId = systemTextTextId;
			this.args = args;

			bool isSuccess = UpdateText();

			if (isSuccess == false)
			{
				_isTextSetting = false;
			}

			return isSuccess;
		}

		/// <summary>
		/// イベント等で直接文言を変えたい場合
		/// </summary>
		public void SetTextString( string value )
		{
			this.text = value;
			
			_isTextSetting = true;
		}

		/// <summary>
		/// Fails without touching the text when master data is not loaded yet or the id gives an
		/// empty string, so a later OnUpdate tries again.
		/// </summary>
		public bool UpdateText()
		{
			if (MasterDataManager.IsInstanceEmpty() == true)
			{
				return false;
			}

			string text = MasterDataManager.instance.GetStaticTextUnsafeFromString(systemTextTextId);

			if (text == string.Empty)
			{
				return false;
			}
			
			if(_args == null)
			{
				this.text = text;
			}
			else
			{
				this.text = string.Format(text, args);
			}

			_isTextSetting = true;

			return true;
		}

	}
}

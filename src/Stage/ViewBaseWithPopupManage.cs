/*
 * Handles the OS back key by closing the newest open popup, or else the newest dialog, before
 * falling back to the base view's back handling. Null entries and entries inactive in the
 * hierarchy are pruned while scanning.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	public class ViewBaseWithPopupManage : ViewBaseWithInOut
	{
		public List<PopupManage> _openPopupList = new List<PopupManage>();
		public List<PopupDialog> _openDialogList = new List<PopupDialog>();

		public override void OnPushOsBackKey()
		{
			if (0 < _openPopupList.Count)
			{
				// Scans newest first; the first live popup consumes the key and plays the cancel
				// sound even when IsCanClose refuses, so dialogs and the base handler are not
				// reached.
				for (var i = _openPopupList.Count - 1; 0 <= i; i--)
				{
					if (_openPopupList[i] == null)
					{
						_openPopupList.RemoveAt(i);
						continue;
					}

					if (_openPopupList[i].gameObject.activeInHierarchy == false)
					{
						_openPopupList.RemoveAt(i);
						continue;
					}

					if (_openPopupList[i] != null)
					{
						if (_openPopupList[i].IsCanClose())
						{
							_openPopupList[i].Close();
							_openPopupList.RemoveAt(i);
						}

						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
						return;
					}


				}
			}

			if (0 < _openDialogList.Count)
			{
				for (var i = _openDialogList.Count - 1; 0 <= i; i--)
				{
					if (_openDialogList[i] == null)
					{
						_openDialogList.RemoveAt(i);
						continue;
					}

					if (_openDialogList[i].gameObject.activeInHierarchy == false)
					{
						_openDialogList.RemoveAt(i);
						continue;
					}

					if (_openDialogList[i] != null)
					{
						if (_openDialogList[i].closable)
						{
							_openDialogList[i].CloseDialog();
							_openDialogList.RemoveAt(i);
						}

						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
						return;
					}      
				}
			}

			// Reached only when no live popup or dialog remains.
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
			base.OnPushOsBackKey();
		}
	}
}

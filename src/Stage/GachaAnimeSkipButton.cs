/*
 * A button that runs a stored callback, plays the enter sound and hides itself, either when
 * clicked or, in wait mode, after a delay in seconds while clicks are ignored. Both enable calls
 * act only while the object is inactive, so a second call keeps the first callback.
 */
using UnityEngine;
using System.Collections;

namespace Stage
{
	public class GachaAnimeSkipButton : MonoBehaviour
	{
		System.Action _action;
		bool _isWaitAction;

		void OnClick()
		{
			if (_isWaitAction == true)
			{
				return;
			}
			RunAction();
		}

		void RunAction()
		{
			if (_action != null)
			{
				_action();
			}

			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
			this.gameObject.SetActive(false);
		}

		IEnumerator SkipWaitRun(int wait)
		{
			yield return new WaitForSeconds(wait);
			RunAction();
		}

		//スキップを使わないときに呼ぶ
		public void SetSkipActionDisable()
		{
			// Deactivating the object also stops a running SkipWaitRun coroutine, so a pending
			// timed action is dropped.
			this.gameObject.SetActive(false);
			_isWaitAction = false;
			_action = null;
		}

		//スキップを使うとき
		public void SetSkipActionEnable(System.Action action)
		{
			if (this.gameObject.activeSelf == false)
			{
				_isWaitAction = false;
				_action = action;
				this.gameObject.SetActive(true);
			}
		}

		//スキップを待つのボタンタップを使うとき
		public void WaitNextAction(int wait, System.Action action)
		{
			if (this.gameObject.activeSelf == false)
			{
				_isWaitAction = true;
				_action = action;
				this.gameObject.SetActive(true);
				StartCoroutine(SkipWaitRun(wait));
			}
		}
	}
}

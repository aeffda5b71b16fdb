/*
 * Base for views that slide left and right panels in and out and decide whether the header title
 * animates. View ids are grouped by hundreds. A static previous id, shared by all such views, lets
 * a view skip the header animation when moving within one group. StartViewProcess plays the in
 * animations and clears _isViewChange. ChangeView records the target before asking SceneManager to
 * switch. PrepareEndView plays the out animations; once they finish, EndView stores the previous
 * id and tells SceneManager to end.
 */
using UnityEngine;
using Cute;

namespace Stage
{
	public class ViewBaseWithInOut : ViewBase
	{
		[SerializeField] protected ViewInOutAnime _inOutLeftAnimation;
		[SerializeField] protected ViewInOutAnime _inOutRightAnimation;
		[SerializeField] StageSceneDefine.eViewId _thisEViewId;


		/// <summary>
		/// Max means no target was recorded through ChangeView.
		/// </summary>
		StageSceneDefine.eViewId _nextEViewId = StageSceneDefine.eViewId.Max;
		/// <summary>
		/// Starts true, so ChangeView and PrepareEndView do nothing until the in animation has
		/// started.
		/// </summary>
		protected bool _isViewChange = true;

		static StageSceneDefine.eViewId _prevEViewId = StageSceneDefine.eViewId.Title;

		public override void FinishLoad()
		{			
			base.FinishLoad();
		}

		public void Init()
		{
			if (_inOutLeftAnimation != null)
			{
				_inOutLeftAnimation.Init(false);
			}
			if (_inOutRightAnimation != null)
			{
				_inOutRightAnimation.Init(false);
			}
		}

		public void ResetPrevEViewId()
		{
			_prevEViewId = StageSceneDefine.eViewId.None;
		}

		public override void StartViewProcess()
		{
			base.StartViewProcess();

			// Example: ids 305 and 399 both floor to group 3, so the header does not animate;
			// moving to 305 from 210 plays it.
			int prevRootViewOrder = Mathf.FloorToInt((int)_prevEViewId * 0.01f);
			int nowRootViewOrder = Mathf.FloorToInt((int)_thisEViewId * 0.01f);
			if (prevRootViewOrder != nowRootViewOrder)
			{
				SceneManager.instance.PlayHeaderTitleInAnimation();
			}

			// Only one panel receives the finish callback, the left one if present; with neither
			// panel, the callback runs at once.
			if (_inOutLeftAnimation != null)
			{
				EventDelegate ed = new EventDelegate(this, "OnEndInAnimation");
				_inOutLeftAnimation.SetInCallBack(ed);
				_inOutLeftAnimation.PlayInAnimation(true);
			}
			else if (_inOutRightAnimation != null)
			{
				EventDelegate ed = new EventDelegate(this, "OnEndInAnimation");
				_inOutRightAnimation.SetInCallBack(ed);
			}
			else
			{
				OnEndInAnimation();
			}

			if (_inOutRightAnimation != null)
			{
				_inOutRightAnimation.PlayInAnimation(true);
			}

			_isViewChange = false;
		}

		public virtual void OnEndInAnimation() { }

		public virtual void ChangeView(StageSceneDefine.eViewId id)
		{
			if (_isViewChange)
			{ return; }

			_nextEViewId = id;
			SceneManager.instance.ChangeView(id);
		}

		public override void PrepareEndView()
		{
			// Guards against a second end request, or one made before the view has started.
			if (_isViewChange)
			{
				return;
			}
			_isViewChange = true;

			if (_inOutLeftAnimation != null)
			{
				EventDelegate ed = new EventDelegate(this, "EndView");
				_inOutLeftAnimation.SetOutCallBack(ed);
				_inOutLeftAnimation.PlayOutAnimation(true);
			}
			else if (_inOutRightAnimation != null)
			{
				EventDelegate ed = new EventDelegate(this, "EndView");
				_inOutRightAnimation.SetOutCallBack(ed);
			}
			else
			{
				EndView();
			}

			if (_inOutRightAnimation != null)
			{
				_inOutRightAnimation.PlayOutAnimation(true);
			}

			// No recorded target, or a target in another group, takes the header out.
			if (_nextEViewId == StageSceneDefine.eViewId.Max)
			{
				SceneManager.instance.PlayHeaderTitleOutAnimation();
			}
			else
			{
				int nextRootViewOrder = Mathf.FloorToInt((int)_nextEViewId * 0.01f);
				int thisRootViewOrder = Mathf.FloorToInt((int)_thisEViewId * 0.01f);

				if (nextRootViewOrder != thisRootViewOrder)
				{
					SceneManager.instance.PlayHeaderTitleOutAnimation();
				}
			}
		}

		protected override void EndView()
		{
			int nextRootViewOrder = Mathf.FloorToInt((int)_nextEViewId * 0.01f);
			int thisRootViewOrder = Mathf.FloorToInt((int)_thisEViewId * 0.01f);
			// Records the origin for the next view: Max when the header went out (no target, or
			// another group), otherwise this id, so the next view skips the header animation only
			// within the same group.
			if (_nextEViewId == StageSceneDefine.eViewId.Max)
			{
				_prevEViewId = StageSceneDefine.eViewId.Max;
			}
			else if (nextRootViewOrder != thisRootViewOrder)
			{
				_prevEViewId = StageSceneDefine.eViewId.Max;
			}
			else
			{
				_prevEViewId = _thisEViewId;
			}

			SceneManager.instance.EndView();
		}

		public override void OnClickBackButton()
		{
		}

		public override void OnPushOsBackKey()
		{
			// Runs the view's back handling before the base class handles the OS back key.
			OnClickBackButton();
			base.OnPushOsBackKey();
		}

	}
}

using System;
using UnityEngine;
using MELVEFEN.Main;
namespace Stage
{
	/// <summary>
	/// Plays the rare-drop celebration: "in", then cut_start_01..cut_start_N with voices, then the
	/// name plate, then "out". Each advance waits for a tap once the animation has enabled
	/// skipping.
	/// </summary>
	public class LiveResultStatusMainRareAnime : LiveResultCaravanAnimeBase
	{
		private const string IMG_CHANGE_CHARA_BASE_NAME = "PLN_dum_card_00";
		private const string IMG_CHANGE_CARD_TITLE_NAME = "PLN_dam_katagaki_00";
		private const string IMG_CHANGE_CARD_NAME_NAME = "PLN_dam_name_00";
		private const string IMG_CHANGE_CHARA_BASE_PATH = "Card/{0:000000}/bg/bg_{0:000000}";
		private const string IMG_CHANGE_CARD_TITLE_PATH = "Card/{0:000000}/gacha/gacha_{0:000000}_{1:00}_title";
		private const string IMG_CHANGE_CARD_NAME_PATH = "Chara/{0:000}/gacha/gacha_{0:000}_name";

		private const string ANIME_NAME_IN = "in";

		private const string ANIME_NAME_IN_SKIP = "in_skip";
		private const string ANIME_NAME_CUT_START = "cut_start_{0:D2}";

		private const string ANIME_NAME_CUT_VOICE_START = "cut_voice_{0:D2}";
		private const string ANIME_NAME_CUT_END = "cut_end_{0:D2}";
		private const string ANIME_NAME_NAME_IN = "name_in";

		private const string ANIME_NAME_NAME_SKIP = "name_skip";
		private const string ANIME_NAME_VOICE_START = "voice_start";
		private const string ANIME_NAME_NAME_IN_END = "name_in_end";
		private const string ANIME_NAME_OUT = "out";
		private const string ANIME_GALLERY_PATH = "Anime/Event/Common/pf_fl_eve_drop_{0:000000}_00";
		private const string ANIME_NAME_MOTION = "MOT_mc_name_plate_00";
		private const int ANIME_GALLERY_SORT_ORDER = 12001;
		private enum eAnimeState
		{
			Wait,
			In,
			Text,
			Profile,
			Out,
			Finish
		}
		private bool _isPlayVoice;
		private bool _isEnableSkip;
		private LiveResultStatusMainRareAnime.eAnimeState _status;
		private int _maxIndex;
		private int _nowIndex;
		public GameObject animeObj;
		public override void Init()
		{
			if (this._isInit)
			{
				return;
			}
			this._isInit = true;
			this._isPlayVoice = false;
			this._isEnableSkip = false;
			this._status = LiveResultStatusMainRareAnime.eAnimeState.Wait;
			switch (this._type)
			{
			case LiveResultCaravanAnimeBase.ViewType.Result:
			case LiveResultCaravanAnimeBase.ViewType.Party:
			case LiveResultCaravanAnimeBase.ViewType.GallerySR:
			case LiveResultCaravanAnimeBase.ViewType.GallerySSR:
			case LiveResultCaravanAnimeBase.ViewType.GalleryParty:
			case LiveResultCaravanAnimeBase.ViewType.GalleryCaravan:
				this.animeObj = (UnityEngine.Object.Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format("Anime/Event/Common/pf_fl_eve_drop_{0:000000}_00", this._cardData.id), true, false)) as GameObject);
				break;
			}
			// If _type matches no case above, animeObj is not assigned by this method and this
			// line relies on it being set beforehand.
			this.animeObj.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();
			this._animePlayer = this.animeObj.GetComponent<MelvefenPlayer>();
			if (this._animePlayer == null)
			{
				this._animePlayer = this.animeObj.AddComponent<MelvefenPlayer>();
				this._animePlayer.isOneShot = false;
			}
			this._animePlayer.Init("MOT_root");
			switch (this._type)
			{
			case LiveResultCaravanAnimeBase.ViewType.GallerySR:
			case LiveResultCaravanAnimeBase.ViewType.GallerySSR:
			case LiveResultCaravanAnimeBase.ViewType.GalleryParty:
			case LiveResultCaravanAnimeBase.ViewType.GalleryCaravan:
				// Gallery replays draw at a fixed, higher sort offset than the result screen.
				this._animePlayer.sortOffset = 12001;
				break;
			case LiveResultCaravanAnimeBase.ViewType.Result:
			case LiveResultCaravanAnimeBase.ViewType.Party:
			default:
				this._animePlayer.sortOffset = ANIME_SORT_ORDER;
				break;
			}
			this._animePlayer.gameObject.SetActive(false);
			// Cut numbering is 1-based, matching the D2 label format (cut_start_01).
			this._nowIndex = 1;
			this._animePlayer.SetMotion("MOT_mc_name_plate_00");
			this._animePlayer.SetResetMode(FlMotion.ResetModeTypes.None);
			this._animePlayer.SetMotion(ANIME_ROOT_MOTION);
			this._maxIndex = 0;
			int num = 1;
			// Counts consecutive cut labels from cut_start_01; a gap ends the count, so
			// cut_start_03 is never reached when cut_start_02 is missing. With no cut labels
			// _maxIndex stays 0 and playback goes straight to the name plate.
			for (;;)
			{
				if (!this._animePlayer.IsExistLabel(string.Format("cut_start_{0:D2}", num), ANIME_ROOT_MOTION, false))
				{
					break;
				}
				this._maxIndex = num;
				num++;
			}
			base.Init();
		}
		public override void SetCardData(int cardId)
		{
			this._cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(cardId);
		}
		public override void Update()
		{
			if (this._status == LiveResultStatusMainRareAnime.eAnimeState.Wait || this._status == LiveResultStatusMainRareAnime.eAnimeState.Finish)
			{
				return;
			}
			// A tap only counts after a label callback has re-enabled skipping; skipping is
			// disabled first so one tap advances exactly one step.
			if (this._isEnableSkip && SingletonMonoBehaviour<TouchManager>.instance.IsUp())
			{
				this.SetEnableSkip(false);
				if (this._status == LiveResultStatusMainRareAnime.eAnimeState.In)
				{
					if (this._maxIndex > 0)
					{
						this._status = LiveResultStatusMainRareAnime.eAnimeState.Text;
						this._animePlayer.Play(string.Format("cut_start_{0:D2}", this._nowIndex), null);
					}
					else
					{
						this._status = LiveResultStatusMainRareAnime.eAnimeState.Profile;
						this._animePlayer.Play(string.Format("name_in", new object[0]), null);
					}
				}
				else if (this._status == LiveResultStatusMainRareAnime.eAnimeState.Text)
				{
					this.PlayTextAnimation();
				}
				else if (this._status == LiveResultStatusMainRareAnime.eAnimeState.Profile)
				{
					this._status = LiveResultStatusMainRareAnime.eAnimeState.Out;
					this._animePlayer.Play(string.Format("name_in_end", new object[0]), null);
				}
				else
				{
					// The last tap in Out plays the voice if it has not played yet, then "out"
					// calls FinishAnimation when done.
					this._status = LiveResultStatusMainRareAnime.eAnimeState.Finish;
					this.PlayVoice();
					this._animePlayer.Play(string.Format("out", new object[0]), new Action(this.FinishAnimation));
				}
			}
			base.Update();
		}
		public override void PlayAnimation()
		{
			this._nowIndex = 1;
			this._isPlayVoice = false;
			this._isEnableSkip = false;
			this._status = LiveResultStatusMainRareAnime.eAnimeState.In;
			// Label callbacks are registered on every PlayAnimation call, so a replay starts from
			// the same state as the first run.
			this._animePlayer.SetActionCallBack("in_skip", delegate
			{
				this.SetEnableSkip(true);
			}, FlMotionActionTypes.Start);
			this._animePlayer.SetActionCallBack("name_skip", delegate
			{
				this.SetEnableSkip(true);
			}, FlMotionActionTypes.Start);
			this._animePlayer.SetActionCallBack("voice_start", delegate
			{
				this.PlayVoice();
			}, FlMotionActionTypes.Start);
			this._animePlayer.SetActionCallBack("name_in_end", delegate
			{
				this._status = LiveResultStatusMainRareAnime.eAnimeState.Out;
				this.SetEnableSkip(true);
			}, FlMotionActionTypes.Start);
			if (this._maxIndex > 0)
			{
				// Only cut 1 gets a start callback here; later cuts get their voice and end
				// callbacks from PlayTextAnimation through SetAnimeCallBack.
				this._animePlayer.SetActionCallBack(string.Format("cut_start_{0:D2}", this._nowIndex), delegate
				{
					this._status = LiveResultStatusMainRareAnime.eAnimeState.Text;
					this.SetEnableSkip(false);
				}, FlMotionActionTypes.Start);
				this.SetAnimeCallBack();
			}
			else
			{
				this._animePlayer.SetActionCallBack("name_in", delegate
				{
					this._status = LiveResultStatusMainRareAnime.eAnimeState.Profile;
					this.SetEnableSkip(false);
				}, FlMotionActionTypes.Start);
			}
			this._animePlayer.Play("in", null);
		}
		public void PlayTextAnimation()
		{
			// Advancing stops the current cut's voice and clears _isPlayVoice so the next cut can
			// play its own line. Past _maxIndex, e.g. tapping during cut 2 of 2, the index becomes
			// 3 and the name plate is shown instead.
			this._nowIndex++;
			this.SetEnableSkip(false);
			SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
			this._isPlayVoice = false;
			if (this._nowIndex > this._maxIndex)
			{
				this._status = LiveResultStatusMainRareAnime.eAnimeState.Profile;
				this._animePlayer.Play("name_in", null);
				return;
			}
			// Callbacks must be registered for the new index before its cut_start label plays, or
			// its voice and end labels would not fire.
			this.SetAnimeCallBack();
			this._animePlayer.Play(string.Format("cut_start_{0:D2}", this._nowIndex), null);
		}
		public void PlayVoice()
		{
			// Guards against playing twice when both the voice label and the final tap call this.
			if (this._isPlayVoice)
			{
				return;
			}
			this._isPlayVoice = true;
			if (this._status == LiveResultStatusMainRareAnime.eAnimeState.Text)
			{
				// Only cuts 1 and 2 have a voice cue; other cuts and every state but Text play
				// nothing, though the flag is still set.
				if (this._nowIndex == 1)
				{
					SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCard((int)this._cardData.id, SoundDefine.eCardVoiceCueId.CaravanDrop1, false);
				}
				else
				{
					if (this._nowIndex == 2)
					{
						SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCard((int)this._cardData.id, SoundDefine.eCardVoiceCueId.CaravanDrop2, false);
					}
				}
			}
		}
		public void FinishAnimation()
		{
			// Returning to Wait makes Update ignore input until PlayAnimation runs again.
			this._status = LiveResultStatusMainRareAnime.eAnimeState.Wait;
			this._animePlayer.gameObject.SetActive(false);
			if (this._callbackFinish != null)
			{
				this._callbackFinish();
			}
		}
		private void SetAnimeCallBack()
		{
			// Labels are formatted with the current _nowIndex, so this must run after the index is
			// updated.
			this._animePlayer.SetActionCallBack(string.Format("cut_voice_{0:D2}", this._nowIndex), new Action(this.PlayVoice), FlMotionActionTypes.Start);
			this._animePlayer.SetActionCallBack(string.Format("cut_end_{0:D2}", this._nowIndex), delegate
			{
				this.SetEnableSkip(true);
			}, FlMotionActionTypes.Start);
		}
		private void SetEnableSkip(bool enable)
		{
			this._isEnableSkip = enable;
		}
		public override void InitEventAnime()
		{
			// Init returns early after the first call, so a repeated gallery replay reuses the
			// same animation object.
			this.Init();
			this.SetParent(this._galleryParent.gameObject);
			this.SetFinishCallback(new Action(this.OnEventAnimeFinish));
			this.PlayAnimation();
		}
	}
}

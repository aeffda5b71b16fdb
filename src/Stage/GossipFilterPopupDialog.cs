/*
 * Holds the attribute choice for the gossip filter popup and keeps its five radio toggles in step
 * with it. Init records the current choice as a restore point and, on the next Update, turns on
 * the matching toggle. Toggle changes update the choice and play a sound, except for the initial
 * re-selection. CancelFilterType restores the recorded choice, and Gossip reads
 * _attributeFilterType when the search is confirmed.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class GossipFilterPopupDialog : MonoBehaviour
	{
		/// <summary>
		/// The live selection, changed by every toggle-on event while the popup is open.
		/// </summary>
		public Gossip.AttributeType _attributeFilterType = Gossip.AttributeType.All;
		/// <summary>
		/// The selection when Init last ran. CancelFilterType restores it.
		/// </summary>
		public Gossip.AttributeType _prefAttributeFilterType = Gossip.AttributeType.All;

		/// <summary>
		/// The first toggle-on event in this component's life plays no sound.
		/// </summary>
		private bool _firstToggle = false;

		//リストの表示タイプフィルタリング
		[SerializeField]
		private UIToggle _attributeCuteToggle;
		[SerializeField]
		private UIToggle _attributeCoolToggle;
		[SerializeField]
		private UIToggle _attributePassionToggle;
		[SerializeField]
		private UIToggle _attributeOtherToggle;
		[SerializeField]
		private UIToggle _attributeAllToggle;

        /// <summary>
        /// Set by Init so the next Update turns on the toggle for the current choice, one frame
        /// later.
        /// </summary>
        private bool toInit = false;
		private bool _isFirstToggle = false;

		/// <summary>
		/// Does nothing until Init has run, then applies the current choice once and clears the
		/// flag.
		/// </summary>
		private void Update()
		{
            if (!toInit)
            {
                return;
            }
			
			switch(this._attributeFilterType)
			{
			case Gossip.AttributeType.Cute:
				this._attributeCuteToggle.Set(true);
				break;
			case Gossip.AttributeType.Cool:
				this._attributeCoolToggle.Set(true);
				break;
			case Gossip.AttributeType.Passion:
				this._attributePassionToggle.Set(true);
				break;
			case Gossip.AttributeType.Other:
				this._attributeOtherToggle.Set(true);
				break;
			case Gossip.AttributeType.All:
				this._attributeAllToggle.Set(true);
				break;
			}

            toInit = false;
		}

		/// <summary>
		/// Toggle-off events are ignored, because turning on a radio toggle turns off its neighbor.
		/// </summary>
		public void OnToggleChanged(UIToggle toggle)
		{
			if(!toggle.value)
			{
				return;
			}

			bool isPlaySe = true;

			switch(toggle.gameObject.name)
			{
			case "AttributeCute":
				this._attributeFilterType = Gossip.AttributeType.Cute;
				// On the first toggle-on after Init, this stays silent only if the toggle matches
				// the choice held when Init ran, which is the one Update turns on.
				if (_isFirstToggle)
				{
					_isFirstToggle = false;
					if (_prefAttributeFilterType == Gossip.AttributeType.Cute)
					{
						isPlaySe = false;
					}
				}
				break;
			case "AttributeCool":
				this._attributeFilterType = Gossip.AttributeType.Cool;
				if (_isFirstToggle)
				{
					_isFirstToggle = false;
					if (_prefAttributeFilterType == Gossip.AttributeType.Cool)
					{
						isPlaySe = false;
					}
				}
				break;
			case "AttributePassion":
				this._attributeFilterType = Gossip.AttributeType.Passion;
				if (_isFirstToggle)
				{
					_isFirstToggle = false;
					if (_prefAttributeFilterType == Gossip.AttributeType.Passion)
					{
						isPlaySe = false;
					}
				}
				break;
			case "AttributeOther":
				this._attributeFilterType = Gossip.AttributeType.Other;
				if (_isFirstToggle)
				{
					_isFirstToggle = false;
					if (_prefAttributeFilterType == Gossip.AttributeType.Other)
					{
						isPlaySe = false;
					}
				}
				break;
			case "AttributeAll":
				this._attributeFilterType = Gossip.AttributeType.All;
				if (_isFirstToggle)
				{
					_isFirstToggle = false;
					if (_prefAttributeFilterType == Gossip.AttributeType.All)
					{
						isPlaySe = false;
					}
				}
				break;
			}

			// A toggle-on only records the choice while this flag is still false, then returns
			// without a sound.
			if (!_firstToggle)
			{
				_firstToggle = true;
				return;
			}

			// Plays the sound for every other change. A toggle with an unknown name leaves
			// _isFirstToggle set and plays nothing.
			if (isPlaySe && !_isFirstToggle)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter);
			}
		}

		/// <summary>
		/// When true, the toggles switch without animation. Gossip sets it back to false once the
		/// popup has opened.
		/// </summary>
		public void SetTogglesInstantTween(bool isInstant)
		{
			_attributeAllToggle.instantTween = isInstant;
			_attributeCoolToggle.instantTween = isInstant;
			_attributeCuteToggle.instantTween = isInstant;
			_attributeOtherToggle.instantTween = isInstant;
			_attributePassionToggle.instantTween = isInstant;
		}

		/// <summary>
		/// Must run before the popup opens: it records the restore point and queues the toggle sync
		/// for Update.
		/// </summary>
		public void Init()
		{
			_isFirstToggle = true;
			SetTogglesInstantTween(true);
			_prefAttributeFilterType = this._attributeFilterType;
			this.toInit = true;
		}

		/// <summary>
		/// Only the stored type is reverted here. The toggles are synced again at the next Init.
		/// </summary>
		public void CancelFilterType()
		{
			this._attributeFilterType = _prefAttributeFilterType;
		}
	}
}

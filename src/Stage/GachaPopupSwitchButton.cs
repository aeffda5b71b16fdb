/*
 * Lays out up to three tab buttons that switch a gacha popup between idol selection, rate details
 * and limited-idol details, and keeps exactly one of them highlighted. SetButtonType decides which
 * physical slot (left, center or right) plays which role. It also positions and captions each slot
 * and stamps it with its eDispType value as a tag. When a slot is pressed it hands that tag back
 * to OnClick, which tells _idolPopup to switch pages and then calls SetDispType to light only the
 * matching button. SetButtonType has to run before any click or SetDispType call, because only it
 * assigns the role fields those methods use.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// アイドル確率分布詳細ボタンスイッチ
	/// </summary>
	public class GachaPopupSwitchButton : MonoBehaviour
	{
		/// <summary>
		/// Values travel through the slots as int tags and are cast back in OnClick, so Idol 0,
		/// Rate 1 and LimitedIdol 2 must stay in step with those casts.
		/// </summary>
		public enum eDispType {
			Idol = 0,       // アイドル選択
			Rate,           // 確率分布詳細
			LimitedIdol,         //一定確率アイドル排出詳細
		}
		/// <summary>
		/// 開始処理
		/// </summary>
		void Start () {
		}

		/// <summary>
		/// シーン遷移できるボタンの数をセットする
		/// </summary>
		public void SetButtonType(bool isDispLimited, bool isDispNew, bool isDispRate) {
			// Current local positions are read first so that only x is overwritten below and y and
			// z are kept; a slot that is not assigned keeps Vector3.zero.
			Vector3 posLeft   = Vector3.zero;
			Vector3 posCenter = Vector3.zero;
			Vector3 posRight  = Vector3.zero;

			if (_buttonLeft != null) {
				posLeft = _buttonLeft.transform.localPosition;
			}
			if (_buttonCenter != null) {
				posCenter = _buttonCenter.transform.localPosition;
			}
			if (_buttonRight != null) {
				posRight = _buttonRight.transform.localPosition;
			}

			// With all three tabs shown, the slots sit 96 units apart at x -6, 90 and 186.
			if( isDispLimited && isDispNew && isDispRate ){
				_buttonLimited = _buttonLeft;
				_buttonIdol = _buttonCenter;
				_buttonRate = _buttonRight;

				_buttonLeft.gameObject.SetActive(true);
				_buttonCenter.gameObject.SetActive(true);
				_buttonRight.gameObject.SetActive(true);
				posLeft.x   = -6f;
				posCenter.x = 90f;
				posRight.x  = 186f;
			} else if (isDispLimited && isDispRate) {
				_buttonLimited = _buttonLeft;
				_buttonIdol    = null;
				_buttonRate    = _buttonRight;

				_buttonLeft.gameObject.SetActive(true);
				_buttonCenter.gameObject.SetActive(false);
				_buttonRight.gameObject.SetActive(true);
				posLeft.x  = 90f;
				posRight.x = 186f;
			} else if( isDispNew && isDispRate ) {
				_buttonLimited = null;
				_buttonIdol = _buttonLeft;
				_buttonRate = _buttonRight;
				
				_buttonLeft.gameObject.SetActive(true);
				_buttonCenter.gameObject.SetActive(false);
				_buttonRight.gameObject.SetActive(true);
				posLeft.x  = 90f;
				posRight.x = 186f;
			}else if (!isDispLimited && !isDispRate && !isDispRate){
				_buttonLimited = null;
				_buttonIdol = null;
				_buttonRate = null;

				_buttonLeft.gameObject.SetActive(false);
				_buttonCenter.gameObject.SetActive(false);
				_buttonRight.gameObject.SetActive(false);
			}else{
				//現状ここには来ない
				//アイドルスカウトのみはArrowButtonで行う
			}

			// Only slots that received a role get a tag and a caption; a hidden slot keeps
			// whatever tag and text it had before.
			if (_buttonLimited != null) {
				_buttonLimited.SetTag((int)eDispType.LimitedIdol);
				_buttonLimited.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Gacha0142));
			}
			if(_buttonIdol != null){
				_buttonIdol.SetTag((int)eDispType.Idol);
				_buttonIdol.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Gacha0143));
			}
			if (_buttonRate != null) {
				_buttonRate.SetTag((int)eDispType.Rate);
				_buttonRate.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Gacha0144));
			}

			// Positions are written back after the branch; in the final else branch nothing was
			// changed, so slots and roles keep the state left by any earlier call.
			if (_buttonLeft != null) {
				_buttonLeft.transform.localPosition = posLeft;
			}
			if (_buttonCenter != null) {
				_buttonCenter.transform.localPosition = posCenter;
			}
			if (_buttonRight != null) {
				_buttonRight.transform.localPosition = posRight;
			}
		}

		/// <summary>
		/// 表示タイプをセット
		/// </summary>
		public void SetDispType(eDispType type, bool isForce = false) {
			// Re-selecting the current type is ignored unless forced; because _currentType starts
			// as Idol, a first unforced SetDispType(Idol) returns without touching any button, so
			// initial highlighting needs isForce true.
			if (!isForce && type == _currentType) {
				return;
			}

			// One role's on-image is shown and the other two are hidden, and roles left null by
			// SetButtonType are skipped; a value outside the enum matches no branch but is still
			// stored and still plays the sound.
			if (type == eDispType.Idol) {
				if (_buttonIdol != null) {
					_buttonIdol.SetState(true);
				}
				if (_buttonRate != null) {
					_buttonRate.SetState(false);
				}
				if (_buttonLimited != null) {
					_buttonLimited.SetState(false);
				}
			} else if (type == eDispType.Rate) {
				if (_buttonIdol != null) {
					_buttonIdol.SetState(false);
				}
				if (_buttonRate != null) {
					_buttonRate.SetState(true);
				}
				if (_buttonLimited != null) {
					_buttonLimited.SetState(false);
				}
			} else if (type == eDispType.LimitedIdol) {
				if (_buttonIdol != null) {
					_buttonIdol.SetState(false);
				}
				if (_buttonRate != null) {
					_buttonRate.SetState(false);
				}
				if (_buttonLimited != null) {
					_buttonLimited.SetState(true);
				}
			}

			_currentType = type;

			// Forced calls are silent, while the unforced calls made from OnClick play
			// Common_Enter.
			if (isForce == false) {
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter);
			}
		}

		/// <summary>
		/// ボタンクリック時の挙動
		/// </summary>
		public void OnClick(int type) {
			// The popup page is switched before the highlight is updated; an int outside the three
			// values calls no popup method but is still cast and passed to SetDispType.
			if (type == (int)eDispType.Idol ) {
				_idolPopup.OnSwitchButtonIdol();
			} else if (type == (int)eDispType.Rate) {
				_idolPopup.OnSwitchButtonRate();
			} else if (type == (int)eDispType.LimitedIdol) {
				_idolPopup.OnSwitchButtonLimitedIdol();
			}

			SetDispType((eDispType)type);
		}

		// ------------------------------------------------
		// member
		// ------------------------------------------------
		[SerializeField] private GachaSelectIdolPopup _idolPopup = null;
		[SerializeField] private GachaPopupSwitchButtonParts _buttonLeft = null;
		[SerializeField] private GachaPopupSwitchButtonParts _buttonCenter = null;
		[SerializeField] private GachaPopupSwitchButtonParts _buttonRight = null;
		/// <summary>
		/// Each role field points at one of the three slot fields or is null, and only
		/// SetButtonType assigns it.
		/// </summary>
		private GachaPopupSwitchButtonParts _buttonIdol = null;
		private GachaPopupSwitchButtonParts _buttonRate = null;
		private GachaPopupSwitchButtonParts _buttonLimited = null;

		// 現在表示状態（常時同期しているわけでは無いので注意
		private eDispType _currentType = eDispType.Idol;
	}
}

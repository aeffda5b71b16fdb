/*
 * Filters taps on room UI buttons so that a tap is accepted only while the room is in a matching
 * state, and at most one consuming check succeeds per re-arm. Update sets the TouchEnable bit.
 * Each IsTouch check reads that bit and then compares either the room controller's state or this
 * class's own sound booth _state against the states it allows. On success most checks call
 * TouchExec to clear the bit, so any later check before the next Update returns false. Init caches
 * the controller and clears the bit, so it must run before the checks, which then refuse taps
 * until Update has run. The sound booth checks also move _state between Usually and SoundBoothBuy.
 */
using System.Collections;

namespace Stage
{
    /// <summary>
    /// Room用タッチイベントマネージャー
    /// </summary>
    public class RoomTouchEventManager : RoomSingleton<RoomTouchEventManager>
    {
        /// <summary>フラグ定義</summary>
        private enum eFlag
        {
            /// <summary>
            /// Index of the only bit in _flag. Update sets it, and the first accepted consuming
            /// check clears it through TouchExec.
            /// </summary>
            TouchEnable = 0,	//!< タッチ制御

            /// <summary>
            /// Used as the BitArray length, so a flag added before Max enlarges _flag
            /// automatically.
            /// </summary>
            Max
        };

        /// <summary>状態定義</summary>
        public enum eState
        {
            /// <summary>
            /// Local sound booth state, separate from the controller state. The sound booth checks
            /// read only this value and never look at _controller.state.
            /// </summary>
            Usually = 0,										//!< 通常
            /// <summary>
            /// IsTouchSoundBoothJacket is the only check that refuses taps in this state. Nothing
            /// in this class sets it, so it can be entered only through the state property.
            /// </summary>
            SoundBoothOpenPopup,								//!< ポップアップ
            /// <summary>
            /// While set, the Buy, DL, PlayStop, Arrow and Scroll sound booth checks all refuse
            /// taps. The Jacket check still accepts them.
            /// </summary>
            SoundBoothScroll,									//!< スクロール中 
            /// <summary>
            /// Entered by IsTouchSoundBoothBuy. The Arrow and Scroll checks refuse taps here, and
            /// BuyYes and BuyNo accept taps only here, each returning the state to Usually.
            /// </summary>
            SoundBoothBuy,										//!< 購入ポップ 
            Max
        };

        /// <summary>状態ビット</summary>
        private eState _state;
        /// <summary>ロード中</summary>
        private bool _isLoadingItem;
        /// <summary>Callback関数が実行済みのフラグ</summary>
        private bool _isCallbackExcuted;
        /// <summary>コントローラーインスタンス</summary>
        private RoomControllerBaseSingleton _controller;
        /// <summary>フラグ</summary>
        private BitArray _flag = new BitArray((int)eFlag.Max);
        /// <summary>Backボタンの制御</summary>
        private bool _isBackButtonEnabled = true;

        /// <summary>
        /// The setter is the only way into SoundBoothOpenPopup or SoundBoothScroll, because the
        /// methods here assign only SoundBoothBuy and Usually.
        /// </summary>
        public eState state { get { return _state; } set { _state = value; } }
        /// <summary>
        /// Both values are only stored and returned through these properties; no method in this
        /// class reads or changes them.
        /// </summary>
        public bool isLoadingItem { get { return _isLoadingItem; } set { _isLoadingItem = value; } }
        public bool isCallbackExcuted { get { return _isCallbackExcuted; } set { _isCallbackExcuted = value; } }

        /// <summary>
        /// Must run before any check that reads _controller.
        /// </summary>
        public void Init()
        {
            // Clearing the bit means every check returns false until the first Update call re-arms
            // it.
            _flag.SetAll(false);

            // The controller reference is fetched once here and kept. Every state-based check
            // below compares against this cached instance.
            _controller = RoomControllerBaseSingleton.instance;
        }
        /// <summary>
        /// Re-arms touch on every call. When Update is called once per frame, at most one consuming
        /// check can succeed in that frame.
        /// </summary>
        public void Update()
        {
            _flag.Set((int)eFlag.TouchEnable, true);
        }
        /// <summary>
        /// Clears the bit, so every check, consuming or not, returns false until Update runs again.
        /// It is public, so a caller can also block the remaining taps itself.
        /// </summary>
        public void TouchExec() { _flag.Set((int)eFlag.TouchEnable, false); }
        private bool IsTouchEnable() { return _flag.Get((int)eFlag.TouchEnable); }
        /// <summary>
        /// Shared gate for buttons that are usable only in the controller's Usually state. For
        /// example, if IsTouchShop and IsTouchLike are both checked after one Update, the first one
        /// returns true and the second returns false.
        /// </summary>
        private bool IsTouchCommonCheck()
        {
            if (!IsTouchEnable()) return false;
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.Usually) return false;
            // The bit is spent only after both tests pass, so a refused call leaves the tap
            // available for another button's check.
            TouchExec();

            return true;
        }
        /// <summary>フル表示時のタップ</summary>
        public bool IsTouchFullDisp() { return IsTouchCommonCheck(); }
        /// <summary>視点切り替えボタンのタップ</summary>
        public bool IsTouchViewMode() { return IsTouchCommonCheck(); }
        /// <summary>倉庫ボタンのタップ</summary>
        public bool IsTouchStoreHouse() { return IsTouchCommonCheck(); }
        /// <summary>プレゼント送信ボタンのタップ</summary>
        public bool IsTouchGivePresent() { return IsTouchCommonCheck(); }
        /// <summary>ショップボタンのタップ</summary>
        public bool IsTouchShop() { return IsTouchCommonCheck(); }
        /// <summary>いいね履歴ボタンのタップ</summary>
        public bool IsTouchLikeLog() { return IsTouchCommonCheck(); }
        /// <summary>演出を見る</summary>
        public bool IsTouchRoomEffect() { return IsTouchCommonCheck(); }
        /// <summary>いいね一覧ボタンのタップ</summary>
        public bool IsTouchAllReceipt() { return IsTouchCommonCheck(); }
        /// <summary>マイセットボタンのタップ</summary>
        public bool IsTouchMySet() { return IsTouchCommonCheck(); }
        /// <summary>いいねボタンのタップ</summary>
        public bool IsTouchLike() { return IsTouchCommonCheck(); }
        /// <summary>自分の部屋へ移動ボタンのタップ</summary>
        public bool IsTouchMyRoom() { return IsTouchCommonCheck(); }
        /// <summary>他人の部屋へ移動ボタンのタップ</summary>
        public bool IsTouchOtherProfile()
        {
            // Unlike the common gate, this also accepts the FullDisp state. VisitFriend,
            // VisitRandom and RoomChange repeat the same two-state test.
            if (!IsTouchEnable()) return false;
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.Usually &&
                _controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.FullDisp) return false;
            TouchExec();

            return true;
        }
        /// <summary>フレンド部屋へ行くボタンのタップ</summary>
        public bool IsTouchVisitFriend()
        {
            if (!IsTouchEnable()) return false;
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.Usually &&
                _controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.FullDisp) return false;
            TouchExec();

            return true;
        }
        /// <summary>街に行くボタンのタップ</summary>
        public bool IsTouchVisitRandom()
        {
            if (!IsTouchEnable()) return false;
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.Usually &&
                _controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.FullDisp) return false;
            TouchExec();

            return true;
        }
        /// <summary>部屋切り替え</summary>
        public bool IsTouchRoomChange()
        {
            if (!IsTouchEnable()) return false;
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.Usually &&
                _controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.FullDisp) return false;
            TouchExec();

            return true;
        }
        /// <summary>アイテム操作ボタン【情報】</summary>
        public bool IsTouchItemButtonInfo()
        {
            if (!IsTouchEnable()) return false;
            // Info, LevelUp, Store, Move, LevelUpCancel, LevelUpShorten and SoundBooth all require
            // the SelectItem state, so whichever of them is checked first after an Update takes
            // the tap.
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.SelectItem) return false;
            TouchExec();

            return true;
        }
        /// <summary>アイテム操作ボタン【レベルアップ】</summary>
        public bool IsTouchItemButtonLevelUp()
        {
            if (!IsTouchEnable()) return false;
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.SelectItem) return false;
            TouchExec();

            return true;
        }
        /// <summary>アイテム操作ボタン【収納】</summary>
        public bool IsTouchItemButtonStore()
        {
            if (!IsTouchEnable()) return false;
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.SelectItem) return false;
            TouchExec();

            return true;
        }
        /// <summary>アイテム操作ボタン【移動】</summary>
        public bool IsTouchItemButtonMove()
        {
            if (!IsTouchEnable()) return false;
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.SelectItem) return false;
            TouchExec();

            return true;
        }
        /// <summary>アイテム操作ボタン【反転】</summary>
        public bool IsTouchItemButtonReverse()
        {
            if (!IsTouchEnable()) return false;
            // Any of the four move states is accepted. The Set check further down accepts the same
            // states except ShopSelectMove, which has its own StoreBuy and SetBuy checks.
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.ShopSelectMove &&
                _controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.TakeSelectMove &&
                _controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.SelectItemMove &&
                _controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.OtherRoomMove) return false;
            TouchExec();

            return true;
        }
        /// <summary>アイテム操作ボタン【LV.UPキャンセル】</summary>
        public bool IsTouchItemButtonLevelUpCancel()
        {
            if (!IsTouchEnable()) return false;
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.SelectItem) return false;
            TouchExec();

            return true;
        }
        /// <summary>アイテム操作ボタン【配置】</summary>
        public bool IsTouchItemButtonSet()
        {
            if (!IsTouchEnable()) return false;
            // Same as the reverse check minus ShopSelectMove.
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.TakeSelectMove &&
                _controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.SelectItemMove &&
                _controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.OtherRoomMove) return false;
            TouchExec();

            return true;
        }
        /// <summary>アイテム操作ボタン【キャンセル】</summary>
        public bool IsTouchItemButtonCancel()
        {
            if (!IsTouchEnable()) return false;
            // Six states fall through to the consuming code; every other state returns false
            // without spending the tap.
            switch (_controller.state)
            {
                case RoomControllerBase<RoomControllerBaseSingleton>.StateType.SelectItemMove:
                case RoomControllerBase<RoomControllerBaseSingleton>.StateType.TakeSelectMove:
                case RoomControllerBase<RoomControllerBaseSingleton>.StateType.ShopSelectMove:
                case RoomControllerBase<RoomControllerBaseSingleton>.StateType.OtherRoomMove:
                case RoomControllerBase<RoomControllerBaseSingleton>.StateType.GivePresentCharaSelect:
                case RoomControllerBase<RoomControllerBaseSingleton>.StateType.MysetPreview:
                    break;
                default:
                    return false;
            }
            TouchExec();

            return true;
        }
        /// <summary>アイテム操作ボタン【ショップからの購入】</summary>
        public bool IsTouchItemButtonStoreBuy()
        {
            if (!IsTouchEnable()) return false;
            // StoreBuy and SetBuy share this single-state test, so only the first of them checked
            // after an Update can succeed.
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.ShopSelectMove) return false;
            TouchExec();

            return true;
        }
        /// <summary>アイテム操作ボタン【ショップから配置】</summary>
        public bool IsTouchItemButtonSetBuy()
        {
            if (!IsTouchEnable()) return false;
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.ShopSelectMove) return false;
            TouchExec();

            return true;
        }
        /// <summary>アイテム操作ボタン【LV.UPに短縮スキル】</summary>
        public bool IsTouchItemButtonLevelUpShorten()
        {
            if (!IsTouchEnable()) return false;
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.SelectItem) return false;
            TouchExec();

            return true;
        }
        /// <summary>SoundboothButton</summary>
        public bool IsTouchItemButtonSoundBooth()
        {
            if (!IsTouchEnable()) return false;
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.SelectItem) return false;
            TouchExec();

            return true;
        }
        /// <summary>Mysetプレビューからの操作ボタン【決定】</summary>
        public bool IsTouchItemButtonMyset()
        {
            if (!IsTouchEnable()) return false;
            // Accepted only in the MysetPreview state, which the cancel check also allows.
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.MysetPreview) return false;
            TouchExec();

            return true;
        }
        /// <summary>ショップのアイテムパネルの「購入」ボタンのタップ</summary>
        public bool IsTouchShopBuy()
        {
            if (!IsTouchEnable()) return false;
            // Buy, Info and Switch in the shop all need the Shop state and consume the tap.
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.Shop) return false;
            TouchExec();

            return true;
        }
        /// <summary>ショップアイテムパネル情報ボタンのタップ</summary>
        public bool IsTouchShopInfo()
        {
            if (!IsTouchEnable()) return false;
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.Shop) return false;
            TouchExec();

            return true;
        }
        /// <summary>プレゼント送信アイテムパネル情報ボタンのタップ</summary>
        public bool IsTouchGivePresentInfo()
        {
            if (!IsTouchEnable()) return false;
            // Present info and present set both require GivePresentWareHouse.
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.GivePresentWareHouse) return false;
            TouchExec();

            return true;
        }
        /// <summary>ショップ基本系フリックフラグ取得</summary>
        public bool IsTouchShopCategoryButton()
        {
            if (!IsTouchEnable()) return false;
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.Shop) return false;

            // Returns true without calling TouchExec, so the bit stays set and another check can
            // still succeed before the next Update. IsTouchShopBackButton and both storehouse
            // counterparts behave the same way.
            return true;
        }
        /// <summary>ショップ切り替えボタン</summary>
        public bool IsTouchShopSwitchButton()
        {
            if (!IsTouchEnable()) return false;
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.Shop) return false;
            TouchExec();

            return true;
        }
        /// <summary>ショップキャンセルボタン</summary>
        public bool IsTouchShopBackButton()
        {
            if (!IsTouchEnable()) return false;
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.Shop) return false;

            // Non-consuming like the shop category check: success leaves the tap available.
            return true;
        }
        /// <summary>倉庫アイテムパネルの「配置」ボタンのタップ</summary>
        public bool IsTouchStoreHouseSet()
        {
            if (!IsTouchEnable()) return false;
            // Set, Sell, Info and Switch in the storehouse all require the StoreHouse state and
            // consume the tap.
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.StoreHouse) return false;
            TouchExec();

            return true;
        }
        /// <summary>プレゼント送信アイテムパネルの「配置」ボタンのタップ</summary>
        public bool IsTouchGivePresentSet()
        {
            if (!IsTouchEnable()) return false;
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.GivePresentWareHouse) return false;
            TouchExec();

            return true;
        }
        /// <summary>倉庫アイテムパネルの「売却」ボタンのタップ</summary>
        public bool IsTouchStoreHouseSell()
        {
            if (!IsTouchEnable()) return false;
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.StoreHouse) return false;
            TouchExec();

            return true;
        }
        /// <summary>倉庫アイテムパネルの「情報」ボタンのタップ</summary>
        public bool IsTouchStoreHouseInfo()
        {
            if (!IsTouchEnable()) return false;
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.StoreHouse) return false;
            TouchExec();

            return true;
        }
        /// <summary>倉庫基本系フリックフラグ取得</summary>
        public bool IsTouchStoreHouseCategoryButton()
        {
            if (!IsTouchEnable()) return false;
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.StoreHouse) return false;

            // Non-consuming; the bit stays set after a true result.
            return true;
        }
        /// <summary>倉庫切り替えボタン</summary>
        public bool IsTouchStoreHouseSwitchButton()
        {
            if (!IsTouchEnable()) return false;
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.StoreHouse) return false;
            TouchExec();

            return true;
        }

        /// <summary>倉庫キャンセルボタン</summary>
        public bool IsTouchStoreHouseBackButton()
        {
            if (!IsTouchEnable()) return false;
            if (_controller.state != RoomControllerBase<RoomControllerBaseSingleton>.StateType.StoreHouse) return false;

            // Non-consuming, like the shop back check.
            return true;
        }
        /// <summary>サウンドブースジャケット</summary>
        public bool IsTouchSoundBoothJacket()
        {
            if (!IsTouchEnable()) return false;
            // Ignores the controller state entirely. It refuses only in SoundBoothOpenPopup, so it
            // still accepts taps in the Scroll and Buy states.
            if (_state == eState.SoundBoothOpenPopup) return false;
            TouchExec();

            return true;
        }
        /// <summary>サウンドブース購入ボタン</summary>
        public bool IsTouchSoundBoothBuy()
        {
            if (!IsTouchEnable()) return false;
            if (_state == eState.SoundBoothScroll) return false;
            // Moving into SoundBoothBuy makes the Arrow and Scroll checks refuse taps and lets
            // BuyYes or BuyNo answer the purchase.
            _state = eState.SoundBoothBuy;
            TouchExec();

            return true;
        }
        /// <summary>サウンドブースDLボタン</summary>
        public bool IsTouchSoundBoothDL()
        {
            if (!IsTouchEnable()) return false;
            // The DL and PlayStop checks refuse taps only while scrolling, so they still accept
            // them during SoundBoothBuy.
            if (_state == eState.SoundBoothScroll) return false;
            TouchExec();

            return true;
        }
        /// <summary>サウンドブース再生停止ボタン</summary>
        public bool IsTouchSoundBoothPlayStop()
        {
            if (!IsTouchEnable()) return false;
            if (_state == eState.SoundBoothScroll) return false;
            TouchExec();

            return true;
        }
        /// <summary>サウンドブース前後曲</summary>
        public bool IsTouchSoundBoothArrow()
        {
            if (!IsTouchEnable()) return false;
            // Refused while scrolling or while a purchase is pending in SoundBoothBuy.
            if (_state == eState.SoundBoothScroll ||
                _state == eState.SoundBoothBuy) return false;
            TouchExec();

            return true;
        }
        /// <summary>サウンドブーススクロール中か</summary>
        public bool IsTouchSoundBoothScroll()
        {
            if (!IsTouchEnable()) return false;
            // Uses the same test as the Arrow check and also consumes the tap when it succeeds.
            if (_state == eState.SoundBoothScroll ||
                _state == eState.SoundBoothBuy) return false;
            TouchExec();

            return true;
        }
        /// <summary>サウンドブース購入する</summary>
        public bool IsTouchSoundBoothBuyYes()
        {
            if (!IsTouchEnable()) return false;
            // Yes and No both require SoundBoothBuy and both reset the state to Usually, so once
            // one of them succeeds the other refuses taps.
            if (_state != eState.SoundBoothBuy) return false;
            _state = eState.Usually;
            TouchExec();

            return true;
        }
        /// <summary>サウンドブース購入しない</summary>
        public bool IsTouchSoundBoothBuyNo()
        {
            if (!IsTouchEnable()) return false;
            if (_state != eState.SoundBoothBuy) return false;
            _state = eState.Usually;
            TouchExec();

            return true;
        }
        /// <summary>Backボタンのタップ</summary>
        public bool IsTouchBackButton()
        {
            // No state test at all; only the re-armed bit matters. IsBackButtonEnabled is not read
            // here.
            if (!IsTouchEnable()) return false;
            TouchExec();

            return true;
        }
        /// <summary>
        /// Defaults to true; no check in this class reads it.
        /// </summary>
        public bool IsBackButtonEnabled { get { return _isBackButtonEnabled; } set { _isBackButtonEnabled = value; } }

        public bool IsTouchPopupClose()
        {
            // Like the back check: accepted in any state as long as the bit has not been spent.
            if (!IsTouchEnable()) return false;
            TouchExec();

            return true;
        }
    }
}

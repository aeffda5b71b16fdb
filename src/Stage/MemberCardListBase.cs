/*
 * Builds and maintains a scrolling grid of member card icons. CreateCardDataList fetches the
 * ordered serial list and the card data, derives the row count, and hands InitPlate and
 * SetPlateData to the WrapScrollManager as its plate-building and row-filling callbacks. Each
 * plate is registered in _plateList, so the mask, numbering and protect methods can repaint icons
 * that already exist. SetPlateData also reads the mask flags, so rows filled later match those
 * repaints. SortList reloads the list and rebuilds the scroll view, and Update pulses the
 * star-rank alpha of every icon. CreateCardDataList must run first, since it sets the column
 * count, the label and the protect lists the other methods use.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Stage
{
    public class MemberCardListBase : ViewBase
    {
        /// <summary>タップシンボル制作.Callback関数定義.</summary>
        public delegate void CallbackIndexFunc(int index);
        public CallbackIndexFunc CallbackCardIndex;

        /// <summary>タップシンボル制作.Callback関数定義.</summary>
        public delegate void CallbackSerialFunc(int index, int serialId);
        public CallbackSerialFunc CallbackSerial;

        /// <summary>タップシンボル制作.Callback関数定義.</summary>
        public delegate void CallbackOnPressFunc(int index, int serialId);
        public CallbackOnPressFunc CallbackOnPress;

        /// <summary>タップシンボル制作.カードアイテム指定.</summary>
        [SerializeField]
        private GameObject _cardIcon;

        /// <summary>タップシンボル制作.WrapScrollManeger.</summary>
        [SerializeField]
        private WrapScrollManager _wrapScrollManager;
        public WrapScrollManager wrapScrollManager { get { return this._wrapScrollManager; } }

        /// <summary>タップシンボル制作.UIScrollViewスクリプト.</summary>
        [SerializeField]
        private UIScrollView _scrollView;
        public UIScrollView scrollView { get { return this._scrollView; } }

        /// <summary>タップシンボル制作.numTextLabelオブジェクト.</summary>
        [SerializeField]
        private UILabel _numberText;

        /// <summary>タップシンボル制作.noIdolTextLabelオブジェクト.</summary>
        [SerializeField]
        private GameObject _noIdolTextObject;

        /// <summary>タップシンボル制作.横に何列出すか.</summary>
        private int _xNum = 0;

        /// <summary>タップシンボル制作.あるアイドルのListCount.</summary>
        private int _memberListCount = 0;
        /// <summary>
        /// Counts positive serials only, so it can be smaller than the length of the serial list.
        /// </summary>
        public int memberListCount { get { return this._memberListCount; } }

        /// <summary>タップシンボル制作.Plateの番号.</summary>
        private int _wrapNumber = 0;

        /// <summary>タップシンボル制作.スキルマスク.</summary>
        private bool _maskFlag = false;

        /// <summary>ノーマルカードマスク.</summary>
        private bool _normalMaskFlag = false;

        /// <summary>タップシンボル制作.のこすべき選択セットのシリアルID.</summary>
        private int[] _selectedList = null;

        /// <summary>タップシンボル制作.プレート登録用・カードIndex.</summary>
        private Dictionary<int, GameObject> _plateList = new Dictionary<int, GameObject>();

        /// <summary>タップシンボル制作.プレート登録用・カードIndex.</summary>
        private int _tempMemberListCount = 0;

        /// <summary>星評価・アイドル種類・属性切替用.</summary>
        private int _cardStatusType = 0;

        /// <summary>アイドルList転送用ラベル.</summary>
        private UILabel _noIdolTextLabel;

        /// <summary>ノーカードフラグ.</summary>
        private bool _noIdolTextFlag = false;

        /// <summary>スキルマスクフラグ.</summary>
        private bool _onSkillMaskFlag = false;

        /// <summary>現在のカード情報.</summary>
        private WorkCardData _workCardData = null;

        /// <summary>現在のカード情報.</summary>
        private List<int> _workCardIndexList = null;

        /// <summary>ロックカードのシリアル.</summary>
        private List<int> _workCardProtectList = null;

        /// <summary>クラブアクティビティスキルなしカードのシリアル.</summary>
        private List<int> _workNonSkillSerialList = null;

        /// <summary>カードリスト並び替え用リスト</summary>
        private List<CardIcon> _cardList = new List<CardIcon>();

        /// <summary>星枠点滅用フレーム</summary>
        private int _blinkFrame = 0;

        /// <summary>選択したカードのシリアル</summary>
        private int _serialId;
        /// <summary>
        /// Also the reference serial that GetStatusData passes to the training manager for EXP
        /// values.
        /// </summary>
        public int serialId { get { return this._serialId; } set { this._serialId = value; } }

        /// <summary>リボン用ユニットID</summary>
        private int _selectRibbonUnitId;
        /// <summary>
        /// SetPlateData checks team and favorite membership against this unit id when choosing
        /// ribbons.
        /// </summary>
        public int selectRibbonUnitId { get { return this._selectRibbonUnitId; } set { this._selectRibbonUnitId = value; } }

        /// <summary>イベント用リボン用ユニットID</summary>
        private int _selectEventRibbonUnitId;
        public int selectEventRibbonUnitId { get { return this._selectEventRibbonUnitId; } set { this._selectEventRibbonUnitId = value; } }

		/// <summary>スタッフアイコンの表示・非表示</summary>
		private bool _isLeaderRibbonEnable = true;
		public bool isLeaderRibbonEnable { set { this._isLeaderRibbonEnable = value; } }

        /// <summary>数字表示フラグ</summary>
        private bool _numFlag;
        /// <summary>
        /// SetPlateData draws circle numbers only when this is true; SetCircleNum ignores it.
        /// </summary>
        public bool numFlag { get { return this._numFlag; }set { this._numFlag=value; } }

        /// <summary>クリックフラグ</summary>
        private bool _clickFlag = true;
        public bool clickFlag { get { return this._clickFlag; }set { this._clickFlag=value; } }

        /// <summary>編集フラグ</summary>
        private bool _editFlag = false;
        public bool editFlag { get { return this._editFlag; } set { this._editFlag = value; } }

        /// <summary>リボンフラグ</summary>
        private bool _ribbonFlag = true;
        public bool ribbonFlag { get { return this._ribbonFlag; } set { this._ribbonFlag = value; } }

        /// <summary>ScrollViewの初期無効化解除</summary>
        private bool _defaultEnabledScrollView = false;
        public bool defaultEnabledScrollView { get { return this._defaultEnabledScrollView; } set { this._defaultEnabledScrollView = value; } }

        /// <summary>カードダウンロードマネージャー</summary>
        private MemberCardDownloadManager _cardDownLoadManager = null;

        /// <summary>
        /// カードリストを作る際の横の列数を渡してください.
        /// </summary>
        public void CreateCardDataList(int xNum, int storageId = 0)
        {
            // The stored column count divides the member count into rows here, sets how many icons
            // each plate gets in InitPlate, and drives the slot arithmetic in SetPlateData.
            this._xNum = xNum;
            // Both lists are recreated on every call, so entries added by SetProtectIcon before a
            // rebuild are replaced by what the current card data says.
            _workCardProtectList = new List<int>();
            _workNonSkillSerialList = new List<int>();
            // The no-idol label is cached here and SetNonIdolText reads it, so that method needs
            // this call to have run first.
            _noIdolTextLabel = _noIdolTextObject.GetComponent<UILabel>();

			// カードのIDを取得
            this._workCardIndexList = MemberSingleton<MemberListManager>.instance.GetMemberList(storageId);
            this._workCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;

			// 数の取得
            this._memberListCount = 0;
			// Only positive entries are counted; e.g. {12, 40, 0, 7} gives a count of 3, which
			// sets both the row count and how many slots the last row shows.
			for( int i = 0; i < this._workCardIndexList.Count; ++i )
			{
				if( this._workCardIndexList[i] > 0 ){
					this._memberListCount++;
				}
			}

            // Prefetch happens only if SetCardDownLoadManager was called before this method; these
            // requests pass no completion callback, while SetPlateData later requests the same ids
            // with one that applies the texture.
            if (_cardDownLoadManager != null)
            {
                for (int i = 0; i < this._workCardIndexList.Count; i++)
                {
                    WorkCardData.CardData workCardData = this._workCardData.GetCardDataWithSerial(this._workCardIndexList[i]);
                    _cardDownLoadManager.RequestGetTexture((int)workCardData.GetCardId(), null, MemberCardDownloadManager.eDownloadType.Local);
                }
            }

            // プロテクト、スキルなしカードの取得
            List<WorkCardData.CardData> cardDataList = this._workCardData.GetMemberList();
            // Protection and a missing live skill are read from the card data's own member list
            // rather than from the ordered serial list above.
            for (int i = 0; i < cardDataList.Count; i++) {
				if( cardDataList[i].isProtect ){
                    _workCardProtectList.Add((int)cardDataList[i].serialId);
                }

                if ((int)cardDataList[i].GetLiveSkillId() == (int)MemberLiveInfo.eLiveSkillId.Non) {
                    _workNonSkillSerialList.Add((int)cardDataList[i].serialId);
                }
            }

			// 表示パラメーターの設定
            this._cardStatusType = this.GetParameter(MemberSingleton<MemberListManager>.instance.parameterType);
			// Restarting the counter at zero keys the plates built by CreateList as 0, 1, 2 and so
			// on in _plateList.
			this._tempMemberListCount = 0;

			// 縦リストの作成
            float temp = (float)_memberListCount / (float)_xNum;
			// Rows round up so a partial last row still gets a plate: 23 cards in 5 columns gives
			// 4.6, which becomes 5 rows.
			this._wrapNumber = Mathf.CeilToInt(temp);
            int confirmerNum = _memberListCount;
            WorkUserData.UserData workUserData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
            // The counter shows listed cards over the user's card capacity, e.g. 23 of 100 reads
            // "23/100".
            this._numberText.text = confirmerNum.ToString() + "/" + workUserData.cardMaxNum.ToString();
            // An empty list shows the no-idol object and records that in _noIdolTextFlag, which
            // SetNonIdolText checks before toggling the object.
            if( _memberListCount == 0 ){
                this._noIdolTextObject.SetActive(true);
                this._noIdolTextFlag = true;
            }
            else{
                this._noIdolTextObject.SetActive(false);
                this._noIdolTextFlag = false;
            }
			// The row count and both plate callbacks go to the wrap manager; InitPlate registers
			// each plate it is handed, and SetPlateData fills one plate for a given row index.
			this._wrapScrollManager.CreateList(this._wrapNumber, new WrapScrollManager.InitPlate(this.InitPlate), new WrapScrollManager.PlateSetData(this.SetPlateData));
		}

        /// <summary>
        /// カードダウンロードマネージャーのセッター 
        /// </summary>
        /// <param name="manager"></param>
        public void SetCardDownLoadManager(MemberCardDownloadManager manager)
        {
            // Must be set before CreateCardDataList for the prefetch there, and before rows are
            // filled for SetPlateData to load textures through it instead of through SetCardData.
            this._cardDownLoadManager = manager;
        }

        /// <summary>
        /// Update
        /// </summary>
        private void Update()
        {
            // The counter wraps every 60 frames, so one pulse lasts 60 Update calls and its length
            // in seconds depends on the frame rate.
            this._blinkFrame++;
            if (this._blinkFrame >= 60) {
                this._blinkFrame = 0;
            }

            // 星のアルファアニメーション
            float ratio = (float)this._blinkFrame / 60f;
            // The cosine maps the cycle to alpha 1 at frame 0, 0.5 at frame 15, 0 at frame 30, 0.5
            // at frame 45 and back toward 1 by frame 59.
            float alpha = 0.5f + 0.5f * Mathf.Cos(ratio * 2 * Mathf.PI);
            // Every icon InitPlate created is in _cardList, hidden ones included, so all of them
            // get the same alpha each frame.
            for (int i = 0; i < this._cardList.Count; i++) {
                this._cardList[i].SetStarRankAlpha(alpha);
            }
        }

		/// <summary>
		/// プレートの作製.ここからプレートごとに、表示に関するオブジェクトを乗せていく
		/// 関数の処理内容
		/// ・アイドルの表示（CardIcon）
		/// ・MemberListImageTouchScr.csのSetCardListで必要な変数の取得
		/// </summary>
		private void InitPlate(GameObject plate )
		{
			// プレートの作製
			for( int i = 0; i < this._xNum; i++ ){
				// Each plate gets exactly _xNum icon children, all created hidden; SetPlateData
				// later shows only the slots that hold a card.
				GameObject childObj = NGUITools.AddChild(plate, _cardIcon);
				// Linking the drag component to the list's scroll view lets a drag that starts on
				// an icon scroll the list.
				childObj.GetComponent<UIDragScrollView>().scrollView = this._scrollView;
                CardIcon childScr = childObj.GetComponent<CardIcon>();
                childScr.SetActiveAll(false);
                // Handlers are attached only if clickFlag is true when the plate is built;
                // changing clickFlag afterwards does not affect icons that already exist.
                if( this.clickFlag ){
					childScr.CallbackOnClick = this.OnClickCardSprite;
					childScr.CallbackOnPress = this.OnClickPressSprite;
					childScr.CallbackPressOff = this.OnClickPressOff;
                    childScr.touchSeFlag = true;
                }
				
                // The icon is registered for the blinking in Update, which sets the alpha itself,
                // so the icon's own auto-blink is turned off.
                this._cardList.Add(childScr);
                childScr.isAutoBlink = false;
			}
            // Plates are keyed by creation order, and the repaint methods index _plateList from 0
            // to Count - 1, so they rely on these keys being contiguous.
            this._plateList.Add(this._tempMemberListCount, plate);
			this._tempMemberListCount++;
		}

		/// <summary>
		/// プレートセット.
		/// ここから実際にプレートに値を渡して
		/// 処理を作っていく.
		/// </summary>
		private void SetPlateData(GameObject obj, int index)
		{
			// プレートのインデックス数値管理
			TableMemberIconRow rowScr = obj.GetComponent<TableMemberIconRow>();
			rowScr.index = index;
			
			// 切り上げ
			int listCount = this._xNum;

			// 最終プレートの時、残りの数を取得
			if( this._memberListCount < (index + 1) * this._xNum )
				listCount = this._memberListCount - index * this._xNum;

			// アイコンの表示
			for( int i = 0; i < obj.transform.childCount; i++ ){

				// 表示OFF
				GameObject objIcon = obj.transform.GetChild(i).gameObject;

				// Slots past listCount are hidden; with 23 cards, 5 columns and row index 4, 23 <
				// 25, so listCount = 23 - 20 = 3 and slots 3 and 4 are hidden.
				if( i < listCount ){
					// シンボル取得
					objIcon.SetActive(true);
                    // The serial comes by position: with 5 columns, row 4 slot 2 reads entry 22.
                    int serial = this._workCardIndexList[index * this._xNum + i];

                    if (this._workCardData.ContainsSerialId(serial))
                    {
                        // 会員証データ作製
                        WorkCardData.CardData cardData = this._workCardData.GetCardDataWithSerial(serial);

                        // 個別スクリプト
                        CardIcon cardIconScript = objIcon.GetComponent<CardIcon>();

                        // アイドル情報の登録
                        cardIconScript.serialId = (int)cardData.serialId;
                        // This is the flat list position (22 in the example above);
                        // OnClickCardSprite forwards a card index to CallbackCardIndex.
                        cardIconScript.cardIndex = index * this._xNum + i;

                        cardIconScript.SetCardFrame((int)CardIcon.eCardFrameType.NORMAL);
                        cardIconScript.SetStarRank(cardData, CardIcon.eCardFrameSize.SIZE_XS);
                        // With a download manager the texture arrives later through the callback;
                        // otherwise SetCardData loads it using a path pattern that formats the
                        // value as six zero-padded digits.
                        if (_cardDownLoadManager != null)
                        {
                            _cardDownLoadManager.RequestGetTexture((int)cardData.GetCardId(),
                                (Texture2D texture, int id) =>
                                {
                                    // The icon may be reused for another card before the download
                                    // finishes; the serial check keeps a late texture off the wrong
                                    // card.
                                    if (cardIconScript.serialId == (int)cardData.serialId && (int)cardData.GetCardId() == id)
                                    {
                                        cardIconScript.SetTexture(texture);
                                    }
                                },
                                MemberCardDownloadManager.eDownloadType.Local);
                        }
                        else
                        {
                            cardIconScript.SetCardData(cardData, "Card/{0:000000}/card/card_{0:000000}_s");
                        }

                        // アイドルステータスの登録
                        int statusData = this.GetStatusData(cardData);
                        // GetStatusData has already run and may have switched _cardStatusType
                        // between LEVEL or LOVE and their max-flag forms for this card, so
                        // SetCardStatus gets the adjusted type.
                        cardIconScript.SetCardStatus(this._cardStatusType);
                        cardIconScript.SetStatusLabel(statusData);

						// 立ち絵穴あきテクスチャを取得
						UITexture spriteScr = objIcon.GetComponent<UITexture>();

                        // クラブアクティビティスキルなしのカードのグレー化をし、ボタンを押せないようにする
                        if (_workNonSkillSerialList.Contains(cardIconScript.serialId)) {
                            // For a skill-less card, _onSkillMaskFlag picks between grey and
                            // untouchable or white and touchable; cards that have a skill are left
                            // unchanged here.
                            if (_onSkillMaskFlag) {
                                spriteScr.color = Color.gray;
                                cardIconScript.SetTouchStateOff();
                            }
                            else {
                                cardIconScript.SetTouchStateOn();
                                spriteScr.color = Color.white;
                            }
                        }

						// スキルマスク
						if( this._maskFlag ){
							// The masking steps run in order, and each later step overwrites color
							// and touch state; with the selection mask on, only serials in
							// _selectedList stay white and touchable.
							if( !this.IsSelectedFlag((int)cardData.serialId) ){
								spriteScr.color = Color.gray;
								cardIconScript.SetTouchStateOff();
							}else{
								spriteScr.color = Color.white;
								cardIconScript.SetTouchStateOn();
							}
						}

						// The normal-rarity mask applies only while the selection mask is off and
						// greys unselected Normal-rarity cards; every other card is set white and
						// touchable, which can undo the skill-less greying above.
						if( !this._maskFlag && this._normalMaskFlag ){
							if( this.IsNormalCard(cardIconScript.serialId) && !this.IsSelectedFlag(cardIconScript.serialId) ){
								spriteScr.color = Color.gray;
								cardIconScript.SetTouchStateOff();
							}else{
								spriteScr.color = Color.white;
								cardIconScript.SetTouchStateOn();
							}
						}

                        // 選択したカードの登録順に番号を出す
                        if (this.numFlag)
                        {
                            // Circle numbers are 1-based positions in _selectedList; 0 means not
                            // selected and clears the circle.
                            int number = this.GetSelectedNum((int)cardData.serialId);
                            if (number > 0) {
                                cardIconScript.SetCircleCardNum(number);
                            }
                            else {
                                cardIconScript.SetCircleClear();
                            }
                        }

                        // When ribbons are off, this whole block is skipped, the edit-mode greying
                        // included.
                        if (this.ribbonFlag) {
                            // 自分のイベント編成IDを使用していればTRUE
                            bool isEventUnit = false;
                            // Event-unit membership is checked only while the event deck flag is
                            // set, against selectEventRibbonUnitId.
                            if (SingletonMonoBehaviour<TempData>.instance.eventDeckData.eventFlag) {
                                if (SingletonMonoBehaviour<WorkDataManager>.instance.eventUnitData.IsUnit((int)cardData.serialId, this.selectEventRibbonUnitId)) {
                                    isEventUnit = true;
                                }
                            }

                            // サポートメンバー・チームリーダー設定
                            bool isSelectLeaderSerialId = false;
                            bool isSelectSupportSerialId = false;
							// Leader and support ribbons come from the guest settings on the
							// profile screen and from the user's data everywhere else.
							if (this._isLeaderRibbonEnable) {
                                // プロフィール画面だったらプロフィール情報を取得
                                if (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Profile_Top) {
                                    TempData.ProfileGuestSettingTempData profileTemp = SingletonMonoBehaviour<TempData>.instance.profileGuestSettingTemp;
                                    // 一致している場合は
                                    if (profileTemp.leaderSerialId == objIcon.GetComponent<CardIcon>().serialId) {
                                        isSelectLeaderSerialId = true;
                                    }

                                    // The loop covers each attribute from SMILE through COOL
                                    // inclusive and stops at the first support slot that holds
                                    // this serial.
                                    for (int k = (int)GameDefine.eAttributeType.SMILE; k <= (int)GameDefine.eAttributeType.COOL; k++) {
                                        if (profileTemp.GetSupportSerialId((GameDefine.eAttributeType)k) == objIcon.GetComponent<CardIcon>().serialId) {
                                            isSelectSupportSerialId = true;
                                            break;
                                        }
                                    }
                                }
                                else {
                                    // ワークデータを取得する
                                    WorkUserData.UserData workUserData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;

                                    // 一致している場合は
                                    if (workUserData.leaderSerialId == objIcon.GetComponent<CardIcon>().serialId) {
                                        isSelectLeaderSerialId = true;
                                    }

                                    for( int k=(int)GameDefine.eAttributeType.SMILE; k<=(int)GameDefine.eAttributeType.COOL ; k++ ){
										if( workUserData.GetSupportSerialId((GameDefine.eAttributeType)k) == objIcon.GetComponent<CardIcon>().serialId ){
											isSelectSupportSerialId = true;
											break;
										}
                                    }
                                }
							}

                            // 編成済みであれば
							if (SingletonMonoBehaviour<WorkDataManager>.instance.unitData.IsUnit((int)cardData.serialId, this.selectRibbonUnitId) || 
                                SingletonMonoBehaviour<WorkDataManager>.instance.favoriteData.IsUnit((int)cardData.serialId, this.selectRibbonUnitId) || 
                                isEventUnit ||
                                isSelectLeaderSerialId ||
                                isSelectSupportSerialId) {
                                // イベント編成リボン表示
                                if (isEventUnit) {
                                    // Only one ribbon is shown, chosen in priority order: event,
                                    // team, leader, support, then favorite. A card that is both a
                                    // team member and the leader shows the team ribbon.
                                    cardIconScript.SetRibbonType(CardIcon.ribbonType.EVENT);
                                }
                                // 編成リボン表示
                                else if (SingletonMonoBehaviour<WorkDataManager>.instance.unitData.IsUnit((int)cardData.serialId, this.selectRibbonUnitId)) {
                                    cardIconScript.SetRibbonType(CardIcon.ribbonType.ASSEMBLE);
                                }
                                // チームリーダーリボン表示
                                else if (isSelectLeaderSerialId) {
                                    cardIconScript.SetRibbonType(CardIcon.ribbonType.TEAM_LEADER);
                                }
                                // サポートリボン表示
                                else if (isSelectSupportSerialId) {
                                    cardIconScript.SetRibbonType(CardIcon.ribbonType.SUPPORT);
                                }
                                // お気に入りリボン
                                else if (SingletonMonoBehaviour<WorkDataManager>.instance.favoriteData.IsUnit((int)cardData.serialId, this.selectRibbonUnitId)) {
                                    cardIconScript.SetRibbonType(CardIcon.ribbonType.FAVORITE);
                                }

								// In edit mode every card with a ribbon is greyed and untouchable,
								// overriding the mask results above.
								if( this._editFlag ){
									cardIconScript.SetTouchStateOff();
									spriteScr.color = Color.grey;
								}
                            }
                            else {
                                // リボン非表示
                                cardIconScript.SetRibbonType(CardIcon.ribbonType.NONE);

								// Ribbon-less cards in edit mode without the selection mask:
								// protected cards are greyed, and the rest become touchable unless
								// they are skill-less while the skill mask is on.
								if( this._editFlag && !this._maskFlag ){
									// プロテクトがかかってたら非表示
									if( cardData.isProtect ){
										spriteScr.color = Color.gray;
										cardIconScript.SetTouchStateOff();
									}else if(!this._workNonSkillSerialList.Contains((int)cardData.serialId) || !this._onSkillMaskFlag){
										cardIconScript.SetTouchStateOn();
										spriteScr.color = Color.white;
									}

									// The normal-rarity mask is applied again for unprotected
									// cards, because the step above may have just re-enabled them.
									if( this._normalMaskFlag && !cardData.isProtect ){
										if( this.IsNormalCard(cardIconScript.serialId) && !this.IsSelectedFlag(cardIconScript.serialId) ){
											spriteScr.color = Color.gray;
											cardIconScript.SetTouchStateOff();
										}else{
											spriteScr.color = Color.white;
											cardIconScript.SetTouchStateOn();
										}
									}
								}
                            }
                        }

                        // プロテクト枠
                        if( cardData.isProtect ){
							// The frame is set in both directions, so it always reflects this card
							// rather than whatever the icon showed before.
							cardIconScript.SetProtectFlag (true);
                        }else{
							cardIconScript.SetProtectFlag (false);
						}
					}
					else{

					}
				}
				else{
					// Hidden slots keep the serial their CardIcon last held; SetMaskAll,
					// SetCircleNum, SetMaskClear and the protect methods do not skip inactive
					// icons.
					objIcon.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Turns on the selection mask and repaints every registered plate: serials in selectedList
		/// become white and touchable, and all others grey and untouchable. The flag and list stay
		/// set until SetMaskClear, so SetPlateData applies the same mask to rows filled later.
		/// </summary>
		public void SetMaskAll(int[] selectedList)
		{
			this._selectedList = selectedList;

			this._maskFlag = true;
			for( int i = 0; i < this._plateList.Count; i++ ){
                // Unity's overloaded equality treats a destroyed GameObject as null, so plates
                // destroyed since registration are skipped.
                if (this._plateList[i] != null)
                {
                    GameObject plate = this._plateList[i];

                    for (int j = 0; j < plate.transform.childCount; j++)
                    {
                        GameObject obj = plate.transform.GetChild(j).gameObject;

                        CardIcon script = obj.GetComponent<CardIcon>();
                        if (!this.IsSelectedFlag(script.serialId))
                        {
                            UITexture spriteScript = obj.GetComponent<UITexture>();
                            spriteScript.color = Color.gray;
                            script.SetTouchStateOff();
                        }
                        else
                        {
                            UITexture spriteScript = obj.GetComponent<UITexture>();
                            spriteScript.color = Color.white;
                            script.SetTouchStateOn();
                        }
                    }
                }
			}
		}

		public void SetMaskNormal()
		{
			// Sets the normal-rarity flag and greys active icons whose card is Normal rarity and
			// not in _selectedList; other icons keep their current state.
			this._normalMaskFlag = true;

			for( int i = 0; i < this._plateList.Count; i++ ){
                if (this._plateList[i] != null)
                {
                    GameObject plate = this._plateList[i];

                    for (int j = 0; j < plate.transform.childCount; j++)
                    {
                        GameObject obj = plate.transform.GetChild(j).gameObject;

                        // アクティブがオブジェクトがfalseの場合に処理しない。
                        if (obj.activeSelf)
                        {
                            CardIcon script = obj.GetComponent<CardIcon>();
                            if (this.IsNormalCard(script.serialId) && !this.IsSelectedFlag(script.serialId))
                            {
                                UITexture spriteScript = obj.GetComponent<UITexture>();
                                spriteScript.color = Color.gray;
                                script.SetTouchStateOff();
                            }
                        }
                    }
                }
			}
		}

		public void SetMaskClear()
		{
			// Clears both mask flags, then re-enables only icons that pass every check: card data
			// found, not in team or favorite unit 0, not protected, not skill-masked, not leader
			// or support, and not in the event unit. Icons that fail any check keep their current
			// state.
			this._maskFlag = false;
			this._normalMaskFlag = false;

            // イベント編成リボンのフラグを見る
            bool eventFlag = false;
            // The event deck flag is read once before the loop rather than once per icon.
            if (SingletonMonoBehaviour<TempData>.instance.eventDeckData.eventFlag) {
                eventFlag = true;
            }

            for ( int i = 0; i < this._plateList.Count; ++i ){
				if( this._plateList[i] != null )
				{
					GameObject plate = this._plateList[i];

					for( int j = 0; j < plate.transform.childCount; ++j ){
						GameObject obj = plate.transform.GetChild(j).gameObject;
 
						CardIcon script = obj.GetComponent<CardIcon>();
						WorkCardData.CardData data = this._workCardData.GetCardDataWithSerial(script.serialId);
						if( data != null ){
							if( !SingletonMonoBehaviour<WorkDataManager>.instance.unitData.IsUnit(script.serialId, 0) && // 編成カードにいない
								!SingletonMonoBehaviour<WorkDataManager>.instance.favoriteData.IsUnit(script.serialId, 0) && 
								!data.isProtect ){
								if( !this._onSkillMaskFlag || !this._workNonSkillSerialList.Contains( script.serialId ) ){

                                    bool isSelectLeader = false;
                                    bool isSelectSupport = false;
                                    if (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Profile_Top) {
                                        TempData.ProfileGuestSettingTempData profileTemp = SingletonMonoBehaviour<TempData>.instance.profileGuestSettingTemp;
                                        // 一致している場合は
                                        if (profileTemp.leaderSerialId == obj.GetComponent<CardIcon>().serialId) {
                                            isSelectLeader = true;
                                        }

                                        for (int k = (int)GameDefine.eAttributeType.SMILE; k <= (int)GameDefine.eAttributeType.COOL; k++) {
                                            if (profileTemp.GetSupportSerialId((GameDefine.eAttributeType)k) == obj.GetComponent<CardIcon>().serialId) {
                                                isSelectSupport = true;
                                                break;
                                            }
                                        }
                                    }
                                    else {
                                        // ワークデータを取得する
                                        WorkUserData.UserData workUserData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;

                                        // 一致している場合は
                                        if (workUserData.leaderSerialId == obj.GetComponent<CardIcon>().serialId) {
                                            isSelectLeader = true;
                                        }

                                        // サポートカードに含んでいるか
                                        for (int k = (int)GameDefine.eAttributeType.SMILE; k <= (int)GameDefine.eAttributeType.COOL; k++) {
                                            if (workUserData.GetSupportSerialId((GameDefine.eAttributeType)k) == obj.GetComponent<CardIcon>().serialId) {
                                                isSelectSupport = true;
                                                break;
                                            }
                                        }
								    }

									if( !isSelectLeader && !isSelectSupport){
                                        // イベントリボンがあるか
                                        bool isEvent = false;
                                        if (eventFlag) {
                                            if ( SingletonMonoBehaviour<WorkDataManager>.instance.eventUnitData.IsUnit(script.serialId, this.selectEventRibbonUnitId)) {
                                                isEvent = true;
                                            }
                                        }

                                        if (!isEvent) {
                                            UITexture spriteScript = obj.GetComponent<UITexture>();
                                            spriteScript.color = Color.white;
                                            script.SetTouchStateOn();
                                        }
									}
								}
							}
						}
					}
				}
			}
		}

		public bool IsSelectedFlag(int serialId)
		{
			// Linear search of _selectedList; a null list, which is the case before any selection
			// is given, means nothing is selected.
			if( this._selectedList != null ){
				for( int i = 0; i < this._selectedList.Length; i++ ){
					if( this._selectedList[i] == serialId ){
						return true;
					}
				}
			}
			return false;
		}

		private bool IsNormalCard(int serialId)
		{
			// Reads the shared card data rather than _workCardData; an unknown serial counts as
			// not Normal, so the normal-rarity mask never greys it.
			if( SingletonMonoBehaviour<WorkDataManager>.instance.cardData.ContainsSerialId(serialId) ){
				WorkCardData.CardData data = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(serialId);
				GameDefine.eCardRaritySimple eRaritySimple;
				eRaritySimple = StageUtil.GetSimpleRarityFromRarity((GameDefine.eCardRarity)(int)data.GetRarity(), false);
				if( eRaritySimple == GameDefine.eCardRaritySimple.Normal ){
					return true;
				}
				return false;
			}

			return false;
		}

		/// <summary>
		/// 選択したカードリストの順番を知りたいときはtrue
		/// </summary>
		/// <param name="serialId">Serial identifier.</param>
		private int GetSelectedNum( int serialId )
		{
			// Returns a 1-based position: with {105, 230, 47}, serial 230 gives 2, and a missing
			// serial or a null list gives 0.
			if( this._selectedList != null ){
				for( int i = 0; i < this._selectedList.Length; i++ ){
					if( this._selectedList[i] == serialId ){
						return (i + 1);
					}
				}
			}
			return 0;
		}

        public void SetCircleNum(int[] selectedList) {
            // Replaces the selection list and renumbers every registered icon whatever numFlag
            // says; the new list also changes which cards the masks treat as selected.
            this._selectedList = selectedList;
            for (int i = 0; i < this._plateList.Count; i++) {
                if (this._plateList[i] != null) {
                    GameObject plate = this._plateList[i];

                    for (int j = 0; j < plate.transform.childCount; j++) {
                        GameObject obj = plate.transform.GetChild(j).gameObject;

                        CardIcon cardIconScript = obj.GetComponent<CardIcon>();

                        // 選択したカードの登録順に番号を出す
                        int number = this.GetSelectedNum(cardIconScript.serialId);
                        if (number > 0) {
                            cardIconScript.SetCircleCardNum(number);
                        }
                        else {
                            cardIconScript.SetCircleClear();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 並び替え処理.
        /// </summary>
        public void SortList(int attributeType, int parameterType, int orderType, int storageId = 0)
        {
            // メンバーリストクラスに値を渡す
            MemberSingleton<MemberListManager>.instance.SetAttributeType(attributeType);
            // The sort settings are handed to the manager before the serial list is fetched again
            // below.
            MemberSingleton<MemberListManager>.instance.SetParameterType(parameterType);
            MemberSingleton<MemberListManager>.instance.SetOrderType(orderType);

            // 表示方法の切り替え
            this._cardStatusType = this.GetParameter(parameterType);

            // カードのIDを取得
            this._workCardIndexList = MemberSingleton<MemberListManager>.instance.GetMemberList(storageId);

            // 数の取得
            this._memberListCount = 0;
            // Counted the same way as in CreateCardDataList, so only positive serials count.
            for (int i = 0; i < this._workCardIndexList.Count; ++i) {
                if (this._workCardIndexList[i] > 0) {
                    this._memberListCount++;
                }
            }

            if (_memberListCount == 0) {
                this._noIdolTextObject.SetActive(true);
                this._noIdolTextFlag = true;
            }
            else {
                this._noIdolTextObject.SetActive(false);
                this._noIdolTextFlag = false;
            }



            // 縦リストの作成
            float temp = (float)_memberListCount / (float)_xNum;
            // Same round-up as in CreateCardDataList: 10 cards in 4 columns gives 2.5, so 3 rows.
            this._wrapNumber = Mathf.CeilToInt(temp);
            WorkCardStorage cardStorage = SingletonMonoBehaviour<WorkDataManager>.instance.cardStorage;
            // The counter text is refreshed only when card storage is enabled. A missing storage
            // entry falls back to the user's card capacity; otherwise the storage's own limit is
            // shown.
            if( cardStorage.IsEnabledCardStorage() ){
                WorkCardStorage.CardStorage storage = cardStorage.GetCardStorage(storageId);
                if( storage == null ){
                    WorkUserData.UserData workUserData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
                    this._numberText.text = _memberListCount.ToString() + "/" + workUserData.cardMaxNum.ToString();
                }else{
                    this._numberText.text = _memberListCount.ToString() + "/" + storage.maxCardNum.ToString();
                }
            }

            // Rebuilds the scroll view with the new row count; the completion callback may then
            // move the list back to the top.
            this._wrapScrollManager.RecreateScrollView(this._wrapNumber, true, () => { this.CallBackRecreateScrollView(this._wrapNumber); }, false);
		}

        /// <summary>
        /// WrapScrollView再生処理
		/// 今回戻す処理を入れることによって、ScrollView無効化を戻す処理
        /// </summary>
        private void CallBackRecreateScrollView(int _wrapNumber = 0)
        {
            // The reset happens only when the scroll view is disabled and there is more than one
            // row; the parameter shadows the field of the same name, so the passed value is the
            // one tested.
            if (this._scrollView.enabled == false && _wrapNumber > 1) {
                this.ResetScrollViewPosition();
            }
        }

        /// <summary>
        /// スクロールを一番上に持っていく
        /// </summary>
        public void ResetScrollViewPosition()
        {
            // The plate reset runs with the scroll view enabled; the earlier enabled state is
            // saved first and restored afterwards, so a disabled view stays disabled.
            bool enabled = this._scrollView.enabled;
            this._scrollView.enabled = true;
            this._wrapScrollManager.ResetPlatePosition();
            this._scrollView.enabled = enabled;
        }

        // CardIconから呼び出している.
		private void OnClickCardSprite( int cardIndex, int serialId ){

            // CallbackCardIndex takes precedence when both are set, so at most one of the two
            // click callbacks fires.
            if (this.CallbackCardIndex != null) {
                this.CallbackCardIndex(cardIndex);
            }
            else if (this.CallbackSerial != null) {
                this.CallbackSerial(cardIndex, serialId);
            }
		}

		// CardIconから呼び出している.
		private void OnClickPressSprite(int cardIndex, int serialId) {
            if (this.CallbackOnPress != null) {
                this.CallbackOnPress(cardIndex, serialId);
            }
		}

		public void OnClickPressOff( ){
		}

		/// <summary>
		/// パラメーター変換
		/// </summary>
		private int GetParameter(int parameter)
		{
			int statusType = 0;
			// Maps a filter status to its display parameter type; any value not listed falls back
			// to LEVEL.
			switch( parameter ){
				// レベル
				case  (int)GameDefine.eFilterStatus.LEVEL: 
					statusType = (int)GameDefine.eParameterType.LEVEL;
				break;
				// パラメーター
				case  (int)GameDefine.eFilterStatus.PARAM1:
					statusType = (int)GameDefine.eParameterType.PARAM1;
				break;
				// パラメーター
				case  (int)GameDefine.eFilterStatus.PARAM2:
					statusType = (int)GameDefine.eParameterType.PARAM2;
				break;
				// パラメーター
				case  (int)GameDefine.eFilterStatus.PARAM3:
					statusType = (int)GameDefine.eParameterType.PARAM3;
				break;
				// パラメーター
				case  (int)GameDefine.eFilterStatus.PARAM4:
					statusType = (int)GameDefine.eParameterType.PARAM4;
				break;
				// 親密度
				case  (int)GameDefine.eFilterStatus.LOVE: 
					statusType = (int)GameDefine.eParameterType.LOVE;
				break;
				// パラメーター（総合値）
				case  (int)GameDefine.eFilterStatus.TOTAL_PARAM: 
					statusType = (int)GameDefine.eParameterType.TOTAL_PARAM;
				break;
                // トレーニング画面用
                case (int)GameDefine.eFilterStatus.EXP:
                    statusType = (int)GameDefine.eParameterType.EXP;
				break;
				// デフォルト
				default:
					statusType = (int)GameDefine.eParameterType.LEVEL;
				break;
			}
			return statusType;
		}

		/// <summary>
		/// アイドルの情報を取ってくる
		/// </summary>
		private int GetStatusData(WorkCardData.CardData cardData)
		{
			int statusData = 0;
			// This also rewrites _cardStatusType for LEVEL and LOVE. Each base type shares a case
			// with its max-flag form, so every card is judged afresh whatever the previous card
			// set. With base max 40, level 40 gives LEVEL_MAX_FLAG and 40, while level 30 gives
			// LEVEL and 30.
			switch (this._cardStatusType) {
			case (int)GameDefine.eParameterType.LEVEL:  
			case (int)GameDefine.eParameterType.LEVEL_MAX_FLAG:
				if ((int)cardData.level >= (int)cardData.GetBaseMaxLevel()) {
					this._cardStatusType = (int)GameDefine.eParameterType.LEVEL_MAX_FLAG;
					statusData = (int)cardData.GetBaseMaxLevel();
				}else {
					this._cardStatusType = (int)GameDefine.eParameterType.LEVEL;
					statusData = (int)cardData.level;
				}
				break;
			case (int)GameDefine.eParameterType.PARAM1: // スマイル
				statusData = (int)cardData.GetParam(0); 
				break;
			case (int)GameDefine.eParameterType.PARAM2: // パッション
				statusData = (int)cardData.GetParam(1);
				break;
			case (int)GameDefine.eParameterType.PARAM3: // タフネス
				statusData = (int)cardData.GetParam(2);
				break;
			case (int)GameDefine.eParameterType.PARAM4:
				statusData = (int)cardData.GetParam(3);
				break;
			case (int)GameDefine.eParameterType.LOVE:   
			case (int)GameDefine.eParameterType.LOVE_MAX_FLAG:
				// At or above the LOVE maximum the value becomes 0 with LOVE_MAX_FLAG; otherwise
				// the raw LOVE value is shown.
				if ((int)cardData.love >= (int)cardData.GetLoveMax()) {
					this._cardStatusType = (int)GameDefine.eParameterType.LOVE_MAX_FLAG;
					statusData = 0;
				}else {
					this._cardStatusType = (int)GameDefine.eParameterType.LOVE;
					statusData = (int)cardData.love;
				}
				break;
			case (int)GameDefine.eParameterType.TOTAL_PARAM: // 総合値
				statusData = (int)cardData.GetTotalParam(); 
				break;
            case (int)GameDefine.eParameterType.EXP: // トレーニング画面用
                // Passes both the selected serial in serialId and this card's serial to the
                // training manager, so serialId should be set before rows are filled for EXP
                // display.
                statusData = MemberSingleton<MemberTrainingManager>.instance.GetExp(this._serialId, (int)cardData.serialId);
				break;
			}

			// Any status type not matched above returns 0.
			return statusData;
		}

        /// <summary>
        /// プロテクトアイコンをつける
        /// </summary>
        public void SetProtectIcon(int serialId, bool flag, bool isProcessingMask = false)
        {
            // Plates are scanned from last to first, and every icon holding this serial, hidden
            // ones included, gets its frame updated.
            for (int i = (this._plateList.Count - 1); i >= 0; i--) {
                if (this._plateList[i] == null) {
                    continue;
                }

                GameObject plate = this._plateList[i];

                for (int j = 0; j < plate.transform.childCount; j++) {
                    GameObject obj = plate.transform.GetChild(j).gameObject;

                    CardIcon cardIconScript = obj.GetComponent<CardIcon>();

                    if (cardIconScript.serialId != serialId) {
                        continue;
                    }

                    // プロテクト枠の表示切替
                    cardIconScript.SetProtectFlag(flag);

                    if (flag) {
                        // The protect list changes only when a matching icon is found, and the
                        // color changes only when this call actually adds the serial; with
                        // isProcessingMask the newly protected card is greyed.
                        if (!this._workCardProtectList.Contains(serialId)) {
                            this._workCardProtectList.Add(serialId);

							// スキルマスク中の優先度を考慮
							if( isProcessingMask ){
								UITexture spriteScript = obj.GetComponent<UITexture>();
								spriteScript.color = Color.gray;
								cardIconScript.SetTouchStateOff();
							}
                        }
                    }
                    else {
                        // Removal restores white and touch only under isProcessingMask and only
                        // when no ribbon is showing, so ribboned cards keep the state SetPlateData
                        // gave them.
                        if (this._workCardProtectList.Contains(serialId)) {
                            for (int k = 0; k < this._workCardProtectList.Count; k++) {
                                if (this._workCardProtectList[k] == serialId) {
                                    this._workCardProtectList.Remove(serialId);

									// スキルマスク中の優先度を考慮.スタッフチェックは必要ないはずより反転条件はリボンがついてるならfalse
									if( isProcessingMask && !cardIconScript.GetRibbonActiveSelf() ){
										UITexture spriteScript = obj.GetComponent<UITexture>();
										spriteScript.color = Color.white;
										cardIconScript.SetTouchStateOn();
									}
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        public void SetProtectIconForStarLessonPartner(int serialId, bool flag)
		{
			// Unlike SetProtectIcon, this updates the protect list first whether or not any icon
			// shows the serial. It always greys a newly protected icon without needing a mask
			// flag, and unprotecting restores the icon unless a ribbon is showing.
			if( flag ){
                if (!this._workCardProtectList.Contains(serialId)) {
                    this._workCardProtectList.Add(serialId);
                }
			}else{
                if (this._workCardProtectList.Contains(serialId)) {
                    this._workCardProtectList.Remove(serialId);
                }
			}

            for (int i = (this._plateList.Count - 1); i >= 0; i--) {
                if (this._plateList[i] == null) {
                    continue;
                }

                GameObject plate = this._plateList[i];

                for (int j = 0; j < plate.transform.childCount; j++) {
                    GameObject obj = plate.transform.GetChild(j).gameObject;

                    CardIcon cardIconScript = obj.GetComponent<CardIcon>();

                    if (cardIconScript.serialId != serialId) {
                        continue;
                    }

                    // プロテクト枠の表示切替
                    cardIconScript.SetProtectFlag(flag);

                    if (flag) {
						UITexture spriteScript = obj.GetComponent<UITexture>();
						spriteScript.color = Color.gray;
						cardIconScript.SetTouchStateOff();
                    }
                    else {
						if( !cardIconScript.GetRibbonActiveSelf() ){
							UITexture spriteScript = obj.GetComponent<UITexture>();
							spriteScript.color = Color.white;
							cardIconScript.SetTouchStateOn();
						}
                    }
                }
            }
        }

		public void SetOnSkillFlag(bool flag)
		{
			// The flag is only stored: rows filled later and SetMaskClear read it, but icons
			// already shown are not repainted.
			this._onSkillMaskFlag = flag;
        }

        /// <summary>
        /// アイドルがいないの表示
        /// </summary>
        public void SetNonIdolText(string noIdolText)
        {
			//一旦ONにしないと反映されない。
			if (!this._noIdolTextFlag) {
				this._noIdolTextObject.SetActive(true);
			} 

            // Uses the label cached by CreateCardDataList, which must have run first.
            this._noIdolTextLabel.text = noIdolText;

			//UIONにせずに、テキスト変更が必要なためOFFに戻す
			if (!this._noIdolTextFlag) {
                this._noIdolTextObject.SetActive(false);
            } 
            

        }
    }
}

/*
 * Places a floor item on the room's 16 by 16 grid, where posNo = y * 16 + x. Placing registers the
 * footprint as floor flags and the animation cells as anime flags with RoomMapDataManager; moving
 * first removes both using the old posNo and dirType, then registers the new ones and re-sorts
 * depth. The TempData roomUseMultiAnimeProcState setting switches animation-cell rules: when
 * enabled, items with a Multi reverse type register their cells only if every one lies on the
 * grid, and _isAnimeAnimePosEnable records whether that happened so removal can be skipped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    public class RoomItemFloor : RoomItemBase
    {
        public override eType type
        {
            get
            {
                return eType.Floor;
            }
        }

        public int posX
        {
            get
            {
                // Column of posNo on the 16-wide grid, with posY the row: posNo 37 gives posX 5
                // and posY 2.
                return _workItemData._posNo % 16;
            }
        }

        public int posY
        {
            get
            {
                return _workItemData._posNo / 16;
            }
        }

        /// <summary>
        /// Balloon comment of a character item: the comment id (-1 shows no balloon text) and the
        /// voices it picks from.
        /// </summary>
        protected int cardCommentID = -1;
        protected SoundDefine.VoiceData[] voiceData;

        /// <summary>
        /// Under the multi-animation setting, true once this item's anime flags are registered:
        /// non-Multi items set it at once, Multi items only when SetAnimeFloor finds every cell on
        /// the grid. DeleteAnimeFloor removes nothing while it is false.
        /// </summary>
        private bool _isAnimeAnimePosEnable;
        /// <summary>
        /// Flags use the current dirType, so callers set dirType before calling; position, floor
        /// and anime flags and sort depth all derive from setPosNo.
        /// </summary>
        public override void SetPosNo(int setPosNo)
        {
            posNo = setPosNo;

            transform.localPosition = RoomUtil.FloorNoToPos(posNo);

            AddPosFlag(setPosNo, dirType);

            dirType = dirType;

            SetDepth(RoomUtil.ItemPosNoToDepth(setPosNo, width, height));
        }

        /// <summary>
        /// Old flags must be removed with the old posNo and dirType before either changes, because
        /// the removal helpers read this.posNo; a new item has nothing registered and skips that
        /// step.
        /// </summary>
        public override void ChangePosNo(int setPosNo, RoomDefine.DirType setDirType, bool isNewItem)
        {
            if (!isNewItem)
            {
                RemoveFlag(posNo, dirType);
            }

            dirType = setDirType;
            posNo = setPosNo;
            SetPosNo(setPosNo);

            UpdateWorkItemData(true);
        }

        /// <summary>
        /// Previews a drag target: moves the transform to the cell raised by 8 with z at -1000 and
        /// records movePosNo, leaving posNo and the map flags untouched.
        /// </summary>
        public override void MovePosNo(int setPosNo)
        {
            Vector3 pos = RoomUtil.FloorNoToPos(setPosNo);
            pos.y += 8.0f;
            pos.z = -1000.0f;
            transform.localPosition = pos;
            movePosNo = setPosNo;
        }

        /// <summary>
        /// Icon offset is a quarter of the far corner cell's position, negated when width is at
        /// least height, with y always 100; a 1 by 3 item uses FloorXYToPos(0, 2) * 0.25 unchanged.
        /// </summary>
        protected override Vector2 ItemSizeToIconPos(RoomDefine.DirType dirType, int itemWidth, int itemHeight)
        {
            Vector2 pos = Vector2.zero;
            if (itemWidth < itemHeight)
            {
                pos = RoomUtil.FloorXYToPos(itemWidth - 1, itemHeight - 1) * 0.25f;
            }
            else
            {
                pos = -RoomUtil.FloorXYToPos(itemWidth - 1, itemHeight - 1) * 0.25f;
            }
            pos.y = 100.0f;
            return pos;
        }

        /// <summary>
        /// Marks each footprint cell as occupied by itemIndex, then registers animation cells.
        /// Right covers setPosNo - x + 16z for x &lt; width and z &lt; height; Left covers setPosNo
        /// - (height - 1) + z + 16x. With width 2, height 3 at posNo 37, Right marks 37, 53, 69,
        /// 36, 52, 68 and Left marks 35, 36, 37, 51, 52, 53. Other DirType values mark no floor
        /// cells.
        /// </summary>
        public override void AddPosFlag(int setPosNo, RoomDefine.DirType setDirType)
        {
            RoomMapDataManager roomMapDataManager = RoomSingleton<RoomMapDataManager>.instance;
            switch (setDirType)
            {
                case RoomDefine.DirType.Right:
                    {
                        for (int x = 0; x < width; x++)
                        {
                            for (int z = 0; z < height; z++)
                            {
                                int flo = (setPosNo - x) + (16 * z);
                                roomMapDataManager.AddFloorFlag(flo, itemIndex);
                            }
                        }
                    }
                    break;

                case RoomDefine.DirType.Left:
                    {
                        for (int z = 0; z < height; z++)
                        {
                            for (int x = 0; x < width; x++)
                            {
                                int flo = (setPosNo - (height - 1)) + z + (16 * x);
                                roomMapDataManager.AddFloorFlag(flo, itemIndex);
                            }
                        }
                    }
                    break;
            }

            AddAnimeFlag(setPosNo, setDirType);
        }

        /// <summary>
        /// In the multi-animation setting a Multi item registers only its own direction and starts
        /// with _isAnimeAnimePosEnable false until SetAnimeFloor confirms every cell fits; other
        /// reversible items start enabled and also register the mirrored direction with the reverse
        /// flag set. Without the setting, every item with a reverse type registers both directions.
        /// </summary>
        public override void AddAnimeFlag(int setPosNo, RoomDefine.DirType setDirType)
        {
            if (SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
            {
                bool isAnimeMulti = (_workItemData._masterAnime != null && _workItemData._masterAnime.animeReverseType == RoomDefine.eAnimeReverseType.Multi);
                _isAnimeAnimePosEnable = !isAnimeMulti;

                SetAnimeFloor(setPosNo, setDirType, false, isAnimeMulti);

                // 反転あるアイテムは範囲が前と同じ
                if (_workItemData._masterAnime.animeReverseType != RoomDefine.eAnimeReverseType.None && !isAnimeMulti)
                {
                    SetAnimeFloor(setPosNo, (setDirType == RoomDefine.DirType.Right) ? RoomDefine.DirType.Left : RoomDefine.DirType.Right, true, isAnimeMulti);
                }
            }
            else
            {
                SetAnimeFloor(setPosNo, setDirType, false, false);

                // 反転あるアイテムは範囲が前と同じ
                if (_workItemData._masterAnime.animeReverseType != RoomDefine.eAnimeReverseType.None)
                {
                    SetAnimeFloor(setPosNo, (setDirType == RoomDefine.DirType.Right) ? RoomDefine.DirType.Left : RoomDefine.DirType.Right, true, false);
                }
            }
        }

        /// <summary>
        /// Only Multi items under the multi-animation setting get the extra check: true when any
        /// on-grid animation cell is not walkable, judged from the item's current dirType and
        /// position rather than animePosNo. Off-grid cells are ignored, and every other case defers
        /// to the base check.
        /// </summary>
        public override bool IsAnimeFlag(int animePosNo)
        {
            if (SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
            {
                bool isAnimeMulti = (_workItemData._masterAnime != null && _workItemData._masterAnime.animeReverseType == RoomDefine.eAnimeReverseType.Multi);
                if (isAnimeMulti)
                {
                    RoomMapDataManager roomMapDataManager = RoomSingleton<RoomMapDataManager>.instance;
                    List<RoomPos> masterAnimePosList = _workItemData._masterAnime.animePos;

                    int i = 0;
                    int animePosListCount = masterAnimePosList.Count;
                    // anime_pos分だけ回す
                    switch (dirType)
                    {
                        case RoomDefine.DirType.Right:
                            for (i = 0; i < animePosListCount; ++i)
                            {
                                int posX = this.posX + masterAnimePosList[i]._x;
                                int posY = this.posY + masterAnimePosList[i]._y;
                                if (0 <= posX && posX < 16 && 0 <= posY && posY < 16)
                                {
                                    if (!roomMapDataManager.roomMapFloorData[posX, posY].IsWalk())
                                    {
                                        return true;
                                    }
                                }
                            }
                            break;

                        case RoomDefine.DirType.Left:
                            for (i = 0; i < animePosListCount; ++i)
                            {
                                // Left mirrors the offset: x uses -_y and y uses -_x, so offset
                                // (1, 0) from (5, 2) lands on (5, 1).
                                int posX = this.posX - masterAnimePosList[i]._y;
                                int posY = this.posY - masterAnimePosList[i]._x;
                                if (0 <= posX && posX < 16 && 0 <= posY && posY < 16)
                                {
                                    if (!roomMapDataManager.roomMapFloorData[posX, posY].IsWalk())
                                    {
                                        return true;
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            return base.IsAnimeFlag(animePosNo);
        }

        /// <summary>
        /// 家具の使用地形を登録
        /// </summary>
        private void SetAnimeFloor(int setFloorNo, RoomDefine.DirType setDirType, bool setReverse, bool isAnimeMulti)
        {
            // Registers animation cells from the master animePos offsets around this.posNo, each
            // flag carrying the offset's list index i and setReverse. Right maps offset (dx, dy)
            // to posNo + dx + 16dy and Left to posNo - dy - 16dx, so from posNo 37 offset (1, 0)
            // gives 38 and 21.
            if (SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
            {
                RoomMapDataManager roomMapDataManager = RoomSingleton<RoomMapDataManager>.instance;
                List<RoomPos> masterAnimePosList = _workItemData._masterAnime.animePos;

                int i = 0;
                int animePosListCount = masterAnimePosList.Count;
                int posX = 0;
                int posY = 0;
                int putablePosCount = 0;
                switch (setDirType)
                {
                    case RoomDefine.DirType.Right:
                        for (i = 0; i < animePosListCount; ++i)
                        {
                            posX = this.posX + masterAnimePosList[i]._x;
                            posY = this.posY + masterAnimePosList[i]._y;
                            if (0 <= posX && posX < 16 && 0 <= posY && posY < 16)
                            {
                                // Multi items only count fitting cells in this pass; registration
                                // waits for the all-fit check below.
                                if (isAnimeMulti)
                                {
                                    ++putablePosCount;
                                }
                                else
                                {
                                    roomMapDataManager.AddAnimeFlag(this.posNo + masterAnimePosList[i]._x + masterAnimePosList[i]._y * 16, itemIndex, i, setReverse, isAnimeMulti);
                                }
                            }
                        }
                        // 「anime_pos」が2件以上あった場合は全部の座標が移動可能でのみ地形登録
                        if (isAnimeMulti && (putablePosCount == animePosListCount))
                        {
                            _isAnimeAnimePosEnable = true;
                            // ここで地形登録を行う
                            for (i = 0; i < animePosListCount; ++i)
                            {
                                roomMapDataManager.AddAnimeFlag(this.posNo + masterAnimePosList[i]._x + masterAnimePosList[i]._y * 16, itemIndex, i, setReverse, isAnimeMulti);
                            }
                        }
                        break;

                    case RoomDefine.DirType.Left:
                        for (i = 0; i < animePosListCount; ++i)
                        {
                            posX = this.posX - masterAnimePosList[i]._y;
                            posY = this.posY - masterAnimePosList[i]._x;
                            if (0 <= posX && posX < 16 && 0 <= posY && posY < 16)
                            {
                                if (isAnimeMulti)
                                {
                                    ++putablePosCount;
                                }
                                else
                                {
                                    roomMapDataManager.AddAnimeFlag(this.posNo - masterAnimePosList[i]._y - masterAnimePosList[i]._x * 16, itemIndex, i, setReverse, isAnimeMulti);
                                }
                            }
                        }
                        // 「anime_pos」が2件以上あった場合は全部の座標が移動可能でのみ地形登録
                        if (isAnimeMulti && (putablePosCount == animePosListCount))
                        {
                            _isAnimeAnimePosEnable = true;
                            // ここで地形登録を行う
                            for (i = 0; i < animePosListCount; ++i)
                            {
                                roomMapDataManager.AddAnimeFlag(this.posNo - masterAnimePosList[i]._y - masterAnimePosList[i]._x * 16, itemIndex, i, setReverse, isAnimeMulti);
                            }
                        }
                        break;
                }
            }
            else
            {
                // Without the setting, each on-grid cell is registered on its own and off-grid
                // cells are skipped, with no all-or-nothing rule.
                RoomMapDataManager roomMapDataManager = RoomSingleton<RoomMapDataManager>.instance;
                List<RoomPos> masterAnimePosList = _workItemData._masterAnime.animePos;

                int i = 0;
                int animePosListCount = masterAnimePosList.Count;
                // anime_pos分だけ回す
                switch (setDirType)
                {
                    case RoomDefine.DirType.Right:
                        for (i = 0; i < animePosListCount; ++i)
                        {
                            int posX = this.posX + masterAnimePosList[i]._x;
                            int posY = this.posY + masterAnimePosList[i]._y;
                            if (0 <= posX && posX < 16 && 0 <= posY && posY < 16)
                            {
                                roomMapDataManager.AddAnimeFlag(this.posNo + masterAnimePosList[i]._x + masterAnimePosList[i]._y * 16, itemIndex, i, setReverse, false);
                            }
                        }
                        break;

                    case RoomDefine.DirType.Left:
                        for (i = 0; i < animePosListCount; ++i)
                        {
                            int posX = this.posX - masterAnimePosList[i]._y;
                            int posY = this.posY - masterAnimePosList[i]._x;
                            if (0 <= posX && posX < 16 && 0 <= posY && posY < 16)
                            {
                                roomMapDataManager.AddAnimeFlag(this.posNo - masterAnimePosList[i]._y - masterAnimePosList[i]._x * 16, itemIndex, i, setReverse, false);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 家具の使用地形を削除
        /// </summary>
        public override void RemoveFlag(int setPosNo, RoomDefine.DirType setDirType)
        {
            // Clears the same footprint AddPosFlag marks, so it must receive the posNo and dirType
            // used when the item was placed; animation cells are removed afterwards.
            RoomMapDataManager roomMapDataManager = RoomSingleton<RoomMapDataManager>.instance;
            switch (setDirType)
            {
                case RoomDefine.DirType.Right:
                    {
                        for (int x = 0; x < width; x++)
                        {
                            for (int z = 0; z < height; z++)
                            {
                                int posNo = (setPosNo - x) + (16 * z);
                                roomMapDataManager.RemoveFloorFlag(posNo);
                            }
                        }
                    }
                    break;

                case RoomDefine.DirType.Left:
                    {
                        for (int z = 0; z < height; z++)
                        {
                            for (int x = 0; x < width; x++)
                            {
                                int posNo = (setPosNo - (height - 1)) + z + (16 * x);
                                roomMapDataManager.RemoveFloorFlag(posNo);
                            }
                        }
                    }
                    break;
            }

            RemoveAnimeFloor(setPosNo, setDirType);
        }

        /// <summary>
        /// Chooses directions the same way AddAnimeFlag did: a Multi item under the setting clears
        /// one direction, other reversible items clear both.
        /// </summary>
        private void RemoveAnimeFloor(int setFloorNo, RoomDefine.DirType setDirType)
        {
            if (SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
            {
                bool isAnimeMulti = (_workItemData._masterAnime.animeReverseType == RoomDefine.eAnimeReverseType.Multi);

                DeleteAnimeFloor(setFloorNo, setDirType);

                if (_workItemData._masterAnime.animeReverseType != RoomDefine.eAnimeReverseType.None && !isAnimeMulti)
                {
                    DeleteAnimeFloor(setFloorNo, (setDirType == RoomDefine.DirType.Right) ? RoomDefine.DirType.Left : RoomDefine.DirType.Right);
                }
            }
            else
            {
                DeleteAnimeFloor(setFloorNo, setDirType);

                if (_workItemData._masterAnime.animeReverseType != RoomDefine.eAnimeReverseType.None)
                {
                    DeleteAnimeFloor(setFloorNo, (setDirType == RoomDefine.DirType.Right) ? RoomDefine.DirType.Left : RoomDefine.DirType.Right);
                }
            }
        }

        /// <summary>
        /// Clears animation cells around this.posNo, computed as in SetAnimeFloor; because the
        /// position is read from the item, this must run before posNo changes.
        /// </summary>
        private void DeleteAnimeFloor(int setFloorNo, RoomDefine.DirType setDirType)
        {
            RoomMapDataManager roomMapDataManager = RoomSingleton<RoomMapDataManager>.instance;
            List<RoomPos> masterAnimePosList = _workItemData._masterAnime.animePos;
            int i = 0;
            int animePosListCount = masterAnimePosList.Count;

            // 前処理：anime_pos 2件以上 対応の家具配置の場合
            if (SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable
                && !_isAnimeAnimePosEnable)
            {
                // A Multi item whose cells did not all fit registered no anime flags, so there is
                // nothing to remove.
                return;
            }

            // anime_pos分だけ回す
            switch (setDirType)
            {
                case RoomDefine.DirType.Right:
                    for (i = 0; i < animePosListCount; ++i)
                    {
                        int posX = this.posX + masterAnimePosList[i]._x;
                        int posY = this.posY + masterAnimePosList[i]._y;
                        if (0 <= posX && posX < 16 && 0 <= posY && posY < 16)
                        {
                            roomMapDataManager.RemoveAnimeFlag(this.posNo + masterAnimePosList[i]._x + masterAnimePosList[i]._y * 16, itemIndex);
                        }
                    }
                    break;

                case RoomDefine.DirType.Left:
                    for (i = 0; i < animePosListCount; ++i)
                    {
                        int posX = this.posX - masterAnimePosList[i]._y;
                        int posY = this.posY - masterAnimePosList[i]._x;
                        if (0 <= posX && posX < 16 && 0 <= posY && posY < 16)
                        {
                            roomMapDataManager.RemoveAnimeFlag(this.posNo - masterAnimePosList[i]._y - masterAnimePosList[i]._x * 16, itemIndex);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// baseDepth 99999999 is treated as not yet registered; otherwise the old entry is removed
        /// before the item is added at setDepth with its sort x, and that depth is re-sorted.
        /// </summary>
        protected override void SetDepth(int setDepth)
        {
            RoomSortOrderManager roomSortOrderManager = RoomSingleton<RoomSortOrderManager>.instance;
            if (baseDepth != 99999999)
            {
                roomSortOrderManager.Remove(itemIndex, baseDepth);
            }
            roomSortOrderManager.Add(itemIndex, setDepth, RoomUtil.ItemPosNoToSortX(posNo, dirType, width, height));
            baseDepth = setDepth;
            roomSortOrderManager.Sort(setDepth);
        }

        /// <summary>
        /// Accepts the placement only if every footprint cell, computed as in AddPosFlag, is
        /// walkable; other DirType values are always accepted.
        /// </summary>
        public override bool IsMovePosNo(int setPosNo, RoomDefine.DirType setDirType)
        {
            RoomMapDataManager roomMapDataManager = RoomSingleton<RoomMapDataManager>.instance;
            switch (setDirType)
            {
                case RoomDefine.DirType.Right:
                    {
                        for (int x = 0; x < width; x++)
                        {
                            for (int z = 0; z < height; z++)
                            {
                                if (roomMapDataManager.IsWalk(setPosNo - x + (16 * z)) == false)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    break;

                case RoomDefine.DirType.Left:
                    {
                        for (int z = 0; z < height; z++)
                        {
                            for (int x = 0; x < width; x++)
                            {
                                if (roomMapDataManager.IsWalk((setPosNo - (height - 1)) + z + (16 * x)) == false)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Checks grid bounds only, without the map: the footprint must not cross the row start and
        /// no cell may reach 256. For Right with width 3, posNo 33 (x 1) fails since 2 &gt; 1; with
        /// height 2 at posNo 250, z = 1 reaches 266 and fails. Left tests height against x instead,
        /// and a width or height of 0 skips the loops and returns true.
        /// </summary>
        public override bool IsMoveTempPosNo(int setPosNo, RoomDefine.DirType setDirType)
        {
            switch (setDirType)
            {
                case RoomDefine.DirType.Right:
                    {
                        for (int x = 0; x < width; x++)
                        {
                            for (int z = 0; z < height; z++)
                            {
                                // サイズエラー
                                if (width - 1 > (setPosNo % 16))
                                {
                                    return false;
                                }

                                // 範囲外はじく
                                if ((setPosNo - x + (16 * z)) >= 256)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    break;

                case RoomDefine.DirType.Left:
                    {
                        for (int z = 0; z < height; z++)
                        {
                            for (int x = 0; x < width; x++)
                            {
                                // サイズエラー
                                if (height - 1 > (setPosNo % 16))
                                {
                                    return false;
                                }

                                // 範囲外はじく
                                if (((setPosNo - (height - 1)) + z + (16 * x)) >= 256)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    break;
            }
            return true;
        }
    }
}

/*
 * Builds the request for a random room visit and turns the response into room layout data held in
 * RoomDataManager, shared work data and temp data. SetParameter sends the room processing-state
 * flag, and it must run before the request goes out. Parse first deserializes every entry of
 * item_list into a pending list. It then matches floor, wall and theme records to that list by
 * serial_id, removing each item as it is placed so that it is placed at most once, and stores
 * whatever is left. After that it registers characters from cards, the liked-user record, room ids
 * and names, per-room like counts and two feature flags.
 */
using System.Collections.Generic;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    public class RoomVisitRandomTask : BaseTask
    {
        public class RoomVisitRandomTaskParam : BaseParam
        {//---- 引数用クラス
            /// <summary>
            /// Filled from roomUseNewProcState as an int; the field name is the key sent with the
            /// request.
            /// </summary>
            public int storage_diff_enabled;
        }

        public RoomVisitRandomTask() : base()
        {
            type = ApiType.Type.RoomVisitRandom;
        }

        public void SetParameter()
        {//---- 引数セット
            RoomVisitRandomTaskParam param = new RoomVisitRandomTaskParam();
            // Reads the shared temp state at call time, so the value sent is whatever the state
            // held when SetParameter ran.
            param.storage_diff_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseNewProcState;
            this.Params = param;
        }

        protected override int Parse()
        {//---- リスポンスをパースする

            // base.Parse returns 1 on success; any other value is passed back unchanged and no
            // room data is touched.
            int ErrorCheck = base.Parse();
            if( ErrorCheck != 1 ) { 
                return ErrorCheck; 
            }

            // jsonデータを取得
            JsonData json = ResponseData["data"];

            // マネージャー取得
            RoomDataManager rdm = RoomSingleton<RoomDataManager>.instance;
            RoomResourceDownloadManager rrdm = SingletonMonoBehaviour<RoomResourceDownloadManager>.instance;
            WorkRoomData RoomWorkData = SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
            

            // Pending items not yet placed; entries are removed as they match floor, wall or theme
            // records, so whatever remains at the end goes to the storehouse.
            List<RoomBaseParam> tmpParam = new List<RoomBaseParam>();

            JsonData work;
            work = json["item_list"];
            for( int i = 0; i < work.Count; i++ ) {
                // Each entry is round-tripped through JSON text so that JsonMapper can map it onto
                // RoomBaseParam.
                tmpParam.Add(JsonMapper.ToObject<RoomBaseParam>(JsonMapper.ToJson(work[i])));
                // The level-up start time is set by hand from lvup_start_unixtime, and a JSON null
                // there becomes 0.
                if ( work[i]["lvup_start_unixtime"] == null )
                {
                    tmpParam[ tmpParam.Count - 1 ]._lvup_start_time = 0;
                }
                else {
                    tmpParam[ tmpParam.Count - 1 ]._lvup_start_time = work[i]["lvup_start_unixtime"].ToInt();
                }
            }

            // Floor records carry only serial_id, index and reversal; the item id and level come
            // from the matching pending item.
            work = json["room_info"]["floor"];
            int searchIndex = 0;
            for( int i = 0; i < work.Count; i++ ) {
                RoomInfoParam tmpInfo = JsonMapper.ToObject<RoomInfoParam>(JsonMapper.ToJson(work[i]));
                // Linear search that stops at the first pending item with the same serial_id; a
                // floor record with no match is skipped.
                for (searchIndex = 0; searchIndex < tmpParam.Count; searchIndex++) {
                    if (tmpInfo.serial_id == tmpParam[searchIndex].serial_id) {
                        // Registers a placed item with its position index and a direction cast
                        // from reversal; the last two arguments are fixed at 0 and -1.
                        rdm.AddSetUpData(
                            tmpParam[searchIndex].serial_id,
                            tmpParam[searchIndex].room_item_id,
                            tmpParam[searchIndex].level,
                            tmpParam[searchIndex]._lvup_start_time,
                            tmpInfo.index,
                            (RoomDefine.DirType)tmpInfo.reversal,
                            0,
                            -1);
                        // 探索結果が見つかったら削除
                        tmpParam.RemoveAt(searchIndex);
                        // Breaking right after RemoveAt stops the search from reading the shifted
                        // list, and because the match was removed, a later record with the same
                        // serial_id cannot reuse it.
                        break;
                    }
                }
            }
            // Wall records are matched the same way as floor records and go through the same
            // AddSetUpData call.
            work = json["room_info"]["wall"];
            for (int i = 0; i < work.Count; i++)
            {
                RoomInfoParam tmpInfo = JsonMapper.ToObject<RoomInfoParam>(JsonMapper.ToJson(work[i]));
                for (searchIndex = 0; searchIndex < tmpParam.Count; searchIndex++)
                {
                    if (tmpInfo.serial_id == tmpParam[searchIndex].serial_id)
                    {
                        rdm.AddSetUpData(
                            tmpParam[searchIndex].serial_id,
                            tmpParam[searchIndex].room_item_id,
                            tmpParam[searchIndex].level,
                            tmpParam[searchIndex]._lvup_start_time,
                            tmpInfo.index,
                            (RoomDefine.DirType)tmpInfo.reversal,
                            0,
                            -1);
                        // 探索結果が見つかったら削除
                        tmpParam.RemoveAt(searchIndex);
                        break;
                    }
                }
            }
            // Theme records are matched like the others, but their role comes from their position
            // in the theme array, not from the record itself.
            work = json["room_info"]["theme"];
            for (int i = 0; i < work.Count; i++)
            {
                RoomInfoParam tmpInfo = JsonMapper.ToObject<RoomInfoParam>(JsonMapper.ToJson(work[i]));
                for (searchIndex = 0; searchIndex < tmpParam.Count; searchIndex++)
                {
                    if (tmpInfo.serial_id == tmpParam[searchIndex].serial_id)
                    {
                        // 0=BG1 1=FLOOR 2=WALL
                        switch (i)
                        {
                            // For example, the first theme record (i = 0) goes to AddBGData, the
                            // second to AddFloorData and the third to AddWallData; these calls
                            // take placed_room_ids instead of a position.
                            case 0: rdm.AddBGData(tmpParam[searchIndex].serial_id, tmpParam[searchIndex].room_item_id,
                                                    tmpParam[searchIndex].level, tmpParam[searchIndex].placed_room_ids); break;
                            case 1: rdm.AddFloorData(tmpParam[searchIndex].serial_id, tmpParam[searchIndex].room_item_id,
                                                    tmpParam[searchIndex].level, tmpParam[searchIndex].placed_room_ids); break;
                            case 2: rdm.AddWallData(tmpParam[searchIndex].serial_id, tmpParam[searchIndex].room_item_id,
                                                    tmpParam[searchIndex].level, tmpParam[searchIndex].placed_room_ids); break;
                        }
                        // 探索結果が見つかったら削除
                        tmpParam.RemoveAt(searchIndex);
                        break;
                    }
                }
            }

            // Every item not matched by any floor, wall or theme record is stored here with a
            // final argument of 0.
            for (int i = 0; i < tmpParam.Count; i++)
            {
                rdm.AddStoreHouseData(
                    tmpParam[i].serial_id,
                    tmpParam[i].room_item_id,
                    tmpParam[i].level,
                    tmpParam[i]._lvup_start_time,
                    0);
            }

            // 全角色に関わるデータ（キャラ画像、ボイス・・）の読み込み
            List<int> cardCharaId = new List<int>();
            // Master card data maps each card id to its character id, so that each character is
            // registered only once.
            MasterCardData md_carD = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;
            // 部屋で使用されているカード
            work = json.Keys.Contains("room_unit_card_ids") ? json["room_unit_card_ids"] : null;
            if (json.Keys.Contains("room_unit_card_ids"))
            {
                for (int i = 0; i < work.Count; i++)
                {
                    int cardId = work[i].ToInt();
                    var cardData = md_carD.Get(cardId);
                    if (cardData != null)
                    {
                        int id = (int)cardData.charaId;
                        // Deduplicates by character, not by card: of two cards for the same
                        // character, only the first card id seen is added.
                        if (false == cardCharaId.Contains( id ))
                        {
                            cardCharaId.Add(id);
                            rdm.AddCardID(
                                new RoomCharacterData(cardId)
                                );
                        }
                    }
                }
            }
            // 解放されているカード
            if( rdm.cardIDList.Count == 0 )
            {
                // unit_card_ids is read only when rdm.cardIDList is still empty after the
                // room-card pass, and unlike room_unit_card_ids this key is read without a
                // presence check.
                work = json["unit_card_ids"];
                for (int i = 0; i < work.Count; i++)
                {
                    int cardId = work[i].ToInt();
                    var cardData = md_carD.Get(cardId);
                    if (cardData != null)
                    {
                        int id = (int)cardData.charaId;
                        if (false == cardCharaId.Contains(id))
                        {
                            cardCharaId.Add(id);
                            rdm.AddCardID(
                                new RoomCharacterData(cardId)
                                );
                        }
                    }
                }
            }
            // END 解放されているカード


            if (!json.Keys.Contains("liked_flag") || json["liked_flag"] == null || json["liked_flag"].ToInt() == 0)
            {
                // todayLikedFlag is false when liked_flag is absent, null or 0, and true for any
                // other integer.
                SingletonMonoBehaviour<TempData>.instance.roomTemp.todayLikedFlag = false;
            }
            else 
            {
                SingletonMonoBehaviour<TempData>.instance.roomTemp.todayLikedFlag = true;
            }

            // The list is cleared and exactly one element is added below, even when the response
            // has no user_info; in that case the element keeps its default fields.
            RoomWorkData.ClearLikedUserInfo();
            WorkRoomLikedUserInfo element = new WorkRoomLikedUserInfo();
            // 「いいね」をしてくれたユーザー情報
            if (json.Keys.Contains("user_info") && json["user_info"] != null)
            {
                work = json["user_info"];
                // Once user_info is present, viewer_id, name, level, comment and producer_rank are
                // all read without checks, while the two emblem fields are optional.
                element.viewer_id = work["viewer_id"].ToInt();
                element.name = work["name"].ToString();
                element.level = work["level"].ToInt();
                element.comment = work["comment"].ToString();
                element.producer_rank = work["producer_rank"].ToInt();

                if (work.Keys.Contains("emblem_id"))
                {
                    element.emblem_id = work["emblem_id"].ToInt();
                }

                if (work.Keys.Contains("emblem_ex_value"))
                {
                    element.emblem_rank = work["emblem_ex_value"].ToInt();
                }
            }
            // 「いいね」をしてくれたユーザー情報の代表カード
            if (json.Keys.Contains("leader_card_info") && json["leader_card_info"] != null) 
            {
                work = json["leader_card_info"];
                element.leader_card_id = work["card_id"].ToInt();
                element.card_level = work["level"].ToInt();
                element.card_star_rank = work["step"].ToInt();
                // Queues the leader card's resource for download, with a last argument of 1.
                rrdm.AddDownLoadResource(RoomResourceDownloadManager.eDownloadType.CARD, element.leader_card_id, 1);              
            }
            // 既に「いいね」をしてくれている場合
            if (json.Keys.Contains("like_info") && json["like_info"] != null)
            {
                work = json["user_info"];
                // Only like_time, liked_time and viewer_add_point_flag are acted on, and other
                // keys are ignored; if both like_time and liked_time appear, like_flag ends as the
                // later key in iteration order sets it.
                foreach(var data in work.Keys)
                {
                    if(data == "like_time")
                    {
                        element.like_time = work[data].ToString();
                        element.like_flag = false;
                    }
                    else  if(data == "liked_time"){
                        element.like_flag = true;
                    }
                    else if (data == "viewer_add_point_flag")
                    {
                        // True only for the value 1.
                        element.viewer_add_point_flag = work[data].ToInt() == 1;
                    }
                }
            }
            // Added after both optional blocks, so the element holds whichever of their fields
            // were filled.
            RoomWorkData.AddLikedUserInfo(element);
            // END 「いいね」をしてくれたユーザー情報

            rdm.SetMainRoomId(json["main_room_id"].ToInt());
            // main_room_id, room_id and max_room_num are read without presence checks.
            rdm.SetRoomId(json["room_id"].ToInt());
            rdm.SetRoomNumMax(json["max_room_num"].ToInt());

            work = json["room_unit_list"];
            for (int i = 0; i < work.Count; i++) {
                // One RoomData per entry of room_unit_list, built from its room_id and name.
                rdm.SetRoomData(new RoomData(work[i]["room_id"].ToInt(), work[i]["name"].ToString()));
            }

            // A missing key is treated the same as an empty list.
            JsonData likedList = json.Keys.Contains("liked_count_list") ? json["liked_count_list"] : null ;
            RoomWorkData.ClearOtherRoomLikedCount();
            if ( likedList == null || likedList.Count == 0)
            {
                // With no counts, room 1 and key 0 are both given 0, so the list is never left
                // empty.
                RoomWorkData.AddOtherLikedCountList(1, 0);
                RoomWorkData.AddOtherLikedCountList(0, 0);
            }
            else {
                // Key 0 holds the total over all rooms; for example, counts of 3 for room 1 and 5
                // for room 2 add (1,3), (2,5) and then (0,8).
                int likedNum = 0;
                for (int i = 0; i < likedList.Count; i++)
                {
                    RoomWorkData.AddOtherLikedCountList( likedList[i]["room_id"].ToInt(), likedList[i]["all_count"].ToInt() );
                    likedNum += likedList[i]["all_count"].ToInt();
                }
                RoomWorkData.AddOtherLikedCountList(0, likedNum);
            }

            // 新処理か
            RoomWorkData.isSpineNewSystem = json.Keys.Contains("room_spine_load_new_enable") && json["room_spine_load_new_enable"].ToInt() == 1;
            // Both flags are false when their key is missing; only the value 1 turns them on.
            RoomWorkData.isSeNew = json.Keys.Contains("room_se_split_enabled") && json["room_se_split_enabled"].ToInt() == 1;
            
            // Always 1 here, the success value from base.Parse.
            return ErrorCheck;
        }
    }
}

/*
 * Handles the album-load API response. Once the base parse returns 1, it rebuilds the shared album
 * dictionary from the response's card entries.
 */
using UnityEngine;
using System;



namespace Stage
{
    public class AlbumLoadTask : BaseTask
    {
        public AlbumLoadTask()
        {
            type = ApiType.Type.AlbumLoad;
        }

        protected override int  Parse()
        {
            int returnCode = base.Parse();

            if (returnCode != 1)
                return returnCode;


            // The dictionary is cleared first, so the album is replaced rather than merged, and an
            // empty list leaves it empty.
            SingletonMonoBehaviour<WorkDataManager>.instance.albumData.dictionary.Clear();

            LitJson.JsonData data = ResponseData["data"]["album"];
            for (int i = 0; i < data.Count; i++)
            {
                WorkAlbumData.AlbumData albumData = new WorkAlbumData.AlbumData(data[i]["card_id"].ToInt(),
                    data[i]["max_love_flag"].ToInt() == 1, data[i]["love"].ToInt());
                // Add throws if two entries share a card_id.
                SingletonMonoBehaviour<WorkDataManager>.instance.albumData.dictionary.Add((int)albumData.cardId, albumData);
            }

            return returnCode;
        }
    }
}

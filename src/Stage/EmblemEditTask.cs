/*
 * Sets the player's displayed emblem. SetParameter builds the request and also keeps the emblem
 * id, because the response is not read. On success Parse writes that kept id into the user data;
 * on failure the held emblem stays unchanged.
 */
namespace Stage
{
    using LitJson;
    using System;
    using System.Runtime.CompilerServices;

    public class EmblemEditTask : BaseTask
    {
        private int _emblem_id;

        public EmblemEditTask()
        {
            base.type = ApiType.Type.EmblemEdit;
        }

        public void SetParameter(int emblem_id)
        {
            EmblemEditTaskParam param = new EmblemEditTaskParam();
            param.emblem_id = emblem_id;
            // Kept for Parse, which writes it locally only after the server accepts the change.
            _emblem_id = emblem_id;

            Params = param;
        }

        /// <summary>
        /// 手動でWorkデータの更新
        /// </summary>
        protected override int Parse()
        {
            int result = base.Parse();
            if (result == ErrorCode.RESULT_SUCCESS)
            {
                //ゲームのユーザーデータを変更
                WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
                userData.emblemId = _emblem_id;
            }

            return result;
        }
    }

    public class EmblemEditTaskParam : BaseParam
    {
        public int emblem_id; //エンブレムID
    }
}

/*
 * Sends a new profile comment; the response needs no handling beyond the base parse, whose result
 * is returned as is.
 */
using System;

using UnityEngine;

namespace Stage
{
		/// <summary>
		/// プロフィールのテキスト変更タスク.
		/// </summary>
		public class ProfileCommentTask : BaseTask
		{
	        /// <summary>
	        /// プロフィールテキスト変更Task
	        /// </summary>
	        public ProfileCommentTask()
	            : base()
	        {
	            this.type = ApiType.Type.ProfileComment;
	        }


	        /// <summary>
	        /// プロフィールテキスト変更のパラメータ取得
	        /// </summary>
	        public void SetParameter(string comment)
	        {
	            // The comment string is placed in the nested param class and assigned to Params.
	            ProfileCommentTaskParam param = new ProfileCommentTaskParam();
				param.comment = comment;

	            this.Params = param;
	        }


	        /// <summary>
	        /// レスポンス解析
	        /// </summary>
	        /// <returns>結果</returns>
	        protected override int Parse()
	        {
	            // buffer
	            int ret = base.Parse();
	            // Both branches return ret, so success and error are reported the same way.
	            if (ret != Error.NONE)
	            {
	                return ret;
	            }

	            return ret;
	        }

			/// <summary>
			/// プロフィールテキスト変更のパラメータ
			/// </summary>
			public class ProfileCommentTaskParam : BaseParam
			{
				/// <summary>
				/// The profile text carried by the request.
				/// </summary>
				public string	comment;
			}
		}
}

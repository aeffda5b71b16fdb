/*
 * Declares a Region enum nested inside the partial StaticText class.
 */
namespace Stage
{
    public partial class StaticText
    {
        #region アプリケーション初期設定

        public enum Region  //地域設定
        {
            /// <summary>
            /// JP is value 0, so an unset Region defaults to JP.
            /// </summary>
            JP,     //日本
        };
        #endregion
    }
}

/*
 * Requests the dress shop list for a view type set through SetParameter. Parse returns the result
 * of base.Parse in every case and adds no work data updates of its own.
 */
namespace Stage
{
    using System;
    using System.Runtime.CompilerServices;

    public class DressShopListTask : BaseTask
    {
        public DressShopListTask()
        {
            base.type = ApiType.Type.DressShopList;
        }

        //ビューのタイプセット
        public void SetParameter(int viewType)
        {
            DressShopListTaskParam param = new DressShopListTaskParam();
            param.view_type = viewType;

            Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != ErrorCode.RESULT_SUCCESS)
            {
                return result;
            }

            // Both branches return the same value; success adds nothing at this level.
            return result;
        }
        public class DressShopListTaskParam : BaseParam
        {
            public int view_type; //ビュータイプ
        }
    }
}

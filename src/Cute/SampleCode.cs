/*
 * Shows code waiting, one frame at a time, until a manager registers itself in Toolbox, then
 * calling it through Toolbox.
 */
using System.Collections;
using UnityEngine;

namespace Cute
{
	/**
	* SampleCode
	* 使い方のサンプルです。
	* Toolbox.で現在登録されているマネージャーを呼び出すことが出来ます。
	* Toolbox.***Managerにて登録し、***Manage側にて、Toolbox.***Manager = this;にて登録しています。
	* Toolbox.SampleManagerでHello()を起動しています。
	*/
    public class SampleCode
    {
        public IEnumerator Sample()
        {
            //すべてのマネージャーは予めToolboxに登録してありますので、Hierarchy上から消えていない限り、
            //Toolbox経由で使用することが出来ます。

            while (Toolbox.SampleManager == null)
            {
                yield return 0;
            }

            Toolbox.SampleManager.Hello();
        }

    }
}

/*
 * Keeps a name input free of newline characters by stripping them whenever the input's length
 * changes, checked every frame. It also exposes the input and the default-name label to callers.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Stage
{
	public class MemberPopupNameEdit : MonoBehaviour
	{
		[SerializeField] private UIInput _mInput;
		[SerializeField] private UILabel _mName;
		int inputLength;

        void Start()
        {
            // ユニット名を入力する
            _mInput.keyboardType = UIInput.KeyboardType.Default;
            _mInput.validation = UIInput.Validation.None;
        }

        void Update()
        {
            // Comparing lengths is a cheap change check. For example, "ab\n" stores 3 and becomes
            // "ab"; on the next frame the length 2 differs, so the step runs once more with
            // nothing to strip and then settles.
            if(inputLength != _mInput.value.Length)
            {
                inputLength = _mInput.value.Length;
                Regex replaceParam = new Regex("\n");
                _mInput.value = replaceParam.Replace(_mInput.value, string.Empty);
            }
        }
		public UIInput GetInput(){return _mInput;}
		public UILabel GetDefaultName(){return _mName;}
        
      
	}
}

/*
 * When the shared on-screen keyboard closes by cancel, copies its text into the input's value
 * before the base UIInput update runs.
 */
using UnityEngine;

public class StageUIInput : UIInput
{
  protected override void Update()
  {
    if( UIInput.mKeyboard != null){
      if (UIInput.mKeyboard.done || !UIInput.mKeyboard.active) {
        if(UIInput.mKeyboard.wasCanceled)
          value = UIInput.mKeyboard.text;
      }
    }

    base.Update();
  }

  public void InactiveKeyboard()
  {
    if( UIInput.mKeyboard != null){
      UIInput.mKeyboard.active = false;
    }
  }
}

/*
 * Shows or hides the serialized UITexture icon's GameObject; Initialize does nothing.
 */
using UnityEngine;

public class BgAnim : MonoBehaviour
{
    [SerializeField]
    private UITexture _textureIcon;

    public void Initialize()
    {
    }

    public void SetAtiveIcon(bool isActive)
    {
        this._textureIcon.gameObject.SetActive(isActive);
    }
}

// Stand-in for 2D Toolkit's tk2dButton: keeps its camera and handlers; with no touch input it is never pressed.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
    public delegate void ButtonHandlerDelegate(tk2dButton source);

    public Camera viewCamera;

    public event ButtonHandlerDelegate ButtonDownEvent;

    public event ButtonHandlerDelegate ButtonUpEvent;
}

/*
 * Renders a list of cameras into one RenderTexture and copies the pixels into a Texture2D that
 * callers read through the texture property. Init sizes both textures to match and clears the
 * camera list and callback. AddCamera sets the order in which cameras render. StartCapture
 * activates the GameObject and calls the callback with true; the next Update captures, deactivates
 * the object and calls the callback with false, so one request yields one capture. StartCaptureNow
 * captures at once, with no callback.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{

  public class CameraRenderCapture : MonoBehaviour
  {
    #region field

    Texture2D _texture;

    #endregion

    #region property

    public Texture2D texture
    {
      get { return _texture; }
    }

    #endregion


    #region method

    RenderTexture _renderTexture;

    public RenderTexture renderTexture
    {
      get { return _renderTexture; }
    }


    List<Camera> _renaderCameraList = new List<Camera>();
    System.Action<bool> _captureAction;

    /// <summary>
    /// Each camera renders into the shared target in list order, and its own target is restored
    /// afterward; ReadPixels then copies from RenderTexture.active, which stays set to the render
    /// texture.
    /// </summary>
    public static void Capture(List<Camera> cameraList, RenderTexture renderTexture, Texture2D outputTexture)
    {
      for (int i = 0; i < cameraList.Count; ++i)
      {
        Camera camera = cameraList[i];
        RenderTexture oldTargetTexture = camera.targetTexture;
        camera.targetTexture = renderTexture;
        camera.Render();
        camera.targetTexture = oldTargetTexture;
      }
      RenderTexture.active = renderTexture;
      outputTexture.ReadPixels(new UnityEngine.Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
      outputTexture.Apply();
    }

    protected virtual void Awake()
    {
      this.gameObject.SetActive(false);
    }


    public bool IsInit()
    {
      return _renderTexture != null;
    }

    public virtual void Init(int height, TextureFormat texFormat = TextureFormat.RGB24)
    {
      Vector2 screenSize = NGUITools.screenSize;
      float aspect = screenSize.x / screenSize.y;
      // Width follows the screen aspect: height 360 on a 1920x1080 screen gives (int)(360 *
      // 1.777...) = 640.
      int width = (int)(height * aspect);
      Init(width, height, texFormat);
    }

    public virtual void Init(int width, int height, TextureFormat texFormat = TextureFormat.RGB24)
    {
      _texture = new Texture2D(width, height, texFormat, false);
      _renderTexture = new RenderTexture(width, height, 0);
      _renaderCameraList.Clear();
      _captureAction = null;
      this.gameObject.SetActive(false);
    }

    public void AddCamera(Camera camera)
    {
      _renaderCameraList.Add(camera);
    }

    public void StartCapture(System.Action<bool> callback)
    {
      if (_renaderCameraList.Count == 0)
        return;
      // An active object means a capture is already pending, so a second request is ignored.
      if (this.gameObject.activeSelf == true)
        return;
      this.gameObject.SetActive(true);
      _captureAction = callback;
      _captureAction(true);
    }

    public void StartCaptureNow()
    {
      if (_renaderCameraList.Count == 0)
        return;
      if (this.gameObject.activeSelf == true)
        return;

      Capture(_renaderCameraList, _renderTexture, this.texture);
    }

    protected virtual void Update()
    {
      Capture(_renaderCameraList, _renderTexture, this.texture);
      this.gameObject.SetActive(false);
      _captureAction(false);
      _captureAction = null;
    }

    #endregion

  }
}

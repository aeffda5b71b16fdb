/*
 * A jacket carousel for the sound booth detail view, built on LiveSelectJacketManager with five
 * jacket objects, three shown and the centre at index 2. Init(musicCount) stores the song count
 * and runs the full Init. That Init rewires the touch area and each jacket's callbacks to this
 * class's touch handlers. Jackets load their textures by id from ResourcesManager, and the frame
 * over them hides while a drag is in progress.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
public class GallerySoundBoothDetailJacketsScroll : LiveSelectJacketManager
{
    /// <summary>
    /// Passed as jIndex to the base Init; the order starts at centre slot 2 and alternates outward
    /// to slots 0 and 4.
    /// </summary>
    public int[] DEFAULT_JACKET_INDEX0 = new int[5] {
      2,
      1,
      3,
      0,
      4
    };
    public const int CREATE_JACKET_NUM=5;
    public const int DISPLAY_JACKET_NUM=3;
    public const int CENTER_JACKET_INDEX=2;
    
    private const string JACKET_FILE_PATH = "Jacket/{0:0000}/jacket_{0:0000}_m";

    [SerializeField] private GameObject _jacketFrame;

    private int _musicCount;

    public Dictionary<int,Texture2D> textureList 
    {
      get
      {
        return this._textureList;
      }
    }

    public void Init(int musicCount)
    {
      // Set before Init because OnTouchStart reads it to decide whether the frame hides.
      this._musicCount = musicCount;
      this.Init(CREATE_JACKET_NUM, this.DEFAULT_JACKET_INDEX0, DISPLAY_JACKET_NUM, CENTER_JACKET_INDEX, false);
    }

    public override void Init(int createJacketNum,int[] jIndex,int displayJacketNum,int centerJacketIndex,bool isTextureLoadJacket)
    {
      base.Init(createJacketNum, jIndex, displayJacketNum, centerJacketIndex, isTextureLoadJacket);
      this._touchArea._onDragStartCallBack=(() => this.OnTouchStart(-1));
      this._touchArea._onDragEndCallBack=(() => this.OnTouchEnded(-1));
      // Assumes the base created at least CREATE_JACKET_NUM jacket objects.
      for (int index = 0;index < CREATE_JACKET_NUM; ++index)
      {
        this._jacketClasses[index]._clickCallBack=((jacketIndex) => this.OnClickJacket(jacketIndex));
        this._jacketClasses[index]._onDragEndCallBack=((jacketIndex) => this.OnTouchEnded(jacketIndex));
      }
    }

    public override void OnTouchStart(int jacketIndex = -1)
    {
      base.OnTouchStart(jacketIndex);
      // With one song or none, the frame stays visible while dragging.
      if (this._musicCount <= 1)
        return;
      this._jacketFrame.SetActive(false);
    }

    public override void OnTouchEnded(int jacketIndex = -1)
    {
      base.OnTouchEnded(jacketIndex);
      this._jacketFrame.SetActive(true);
    }

    public override void PushArrowRButton()
    {
      base.PushArrowRButton();
    }

    public override void PushArrowLButton()
    {
      base.PushArrowLButton();
    }

    protected override void SetJacketData(LiveSelectJacket jacket,int jacketId)
    {
      // Cleared first so a missing texture leaves the jacket empty instead of showing the previous
      // one; e.g. id 5 loads Jacket/0005/jacket_0005_m.
      jacket.SetData((Texture2D) null);
      Texture2D jacketSres = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(JACKET_FILE_PATH, jacketId), true, false);
      if(jacketSres != null)
      {
        jacket.SetData( jacketSres);
      }
    }

    protected override void SetJacketFlashData(MelvefenPlayer player,string childName,int jacketId)
    {
      // The same clear-then-load as SetJacketData, for a named child of the flash player.
      player.SetTextureWithDefaultParameter(childName, (Texture2D) null);
      Texture2D jacketSres = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(JACKET_FILE_PATH, jacketId), true, false);
      if (jacketSres != null)
      {
        player.SetTextureWithDefaultParameter(childName, jacketSres);
      }
    }
}
}

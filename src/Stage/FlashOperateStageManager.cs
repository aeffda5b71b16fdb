/*
 * Holds a fixed number of FlashOperateStage slots and fills each slot at most once from a prefab.
 * The static LoadPrefab creates an empty NGUI child and can scale and rename it. It then loads the
 * prefab from an asset bundle or from Resources, copies it under that child, and attaches a
 * FlashOperateStage that finds the copied root. Init must run before max, LoadPrefab or
 * GetFlashOperate, because all of them index the array.
 */
using UnityEngine;
using MELVEFEN.Main;

namespace Stage
{
    public class FlashOperateStageManager : MonoBehaviour 
    {
        /// <summary>
        /// Null until Init runs.
        /// </summary>
        FlashOperateStage[] _flashOperates;
        
        public int max
        {
            get
            {
                return _flashOperates.Length;
            }
        }

        public void Init(int max)
        {
            // Later Init calls are ignored, even when they ask for a different size.
            if(_flashOperates != null)
            {
                return;
            }

            _flashOperates = new FlashOperateStage[max];
        }
        
        public void LoadPrefab(int index, string prefabName, string flashOperateObjName, bool assetBundle = false, bool scaneScaneSetting = false)
        {
            // An occupied slot keeps its existing object and the prefab is not loaded again.
            if(_flashOperates[index] != null)
            {
                return;
            }
            _flashOperates[index] =  LoadPrefab(gameObject, prefabName, flashOperateObjName, assetBundle, scaneScaneSetting);
        }
        
        public FlashOperateStage GetFlashOperate(int index)
        {
            return _flashOperates[index];
        }

        public static FlashOperateStage LoadPrefab(GameObject parent, string prefabName, string flashOperateObjName, bool assetBundle = false, bool scaneScaneSetting = false)
        {
            // Calling AddChild with only a parent creates an empty child GameObject that holds the
            // prefab copy and the FlashOperateStage component.
            GameObject loadObj = NGUITools.AddChild(parent);
            
            if(scaneScaneSetting)
            {
                // The holder is scaled, so the prefab copy placed under it inherits that scale.
                loadObj.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();
            }
            
            if(flashOperateObjName != null)
            {
                loadObj.name = flashOperateObjName;
            }
            
            GameObject flashUi = null;

            //アセットバンドルで読み込むか.
            if(assetBundle)
            {
                // The result is cast with as, so a loaded asset that is not a GameObject becomes
                // null.
                flashUi = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(prefabName, true, false) as GameObject;
            }
            else
            {
                flashUi = Resources.Load<GameObject>(prefabName);
            }
            
            NGUITools.AddChild(loadObj, flashUi);
            
            // The component is added after the prefab copy exists, so SetFlash can find its
            // MELVEFEN root among the children.
            FlashOperateStage flashOperate = loadObj.AddComponent<FlashOperateStage>();
            flashOperate.SetFlash(); 
            
            return flashOperate;
        }

    }
}

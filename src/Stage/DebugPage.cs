/*
 * A debug overlay that owns one label object per PageType entry and shows at most one of them.
 * Each frame, Update rebuilds the text of the current page only: a frame rate average with an
 * optional load meter, version, server, device and quality info, Unity memory counters, or a trace
 * log. CreatePage must run before SetVisible, NextPage or Update reaches a page, because those
 * index pages_, which CreatePage fills in PageType order. SetVisible shows the FPS page or hides
 * everything. NextPage steps through FPS, UserConfig, UnityMemory and TraceLog, then back to None.
 * Other code feeds it through the load meter fields and AppendLog.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;

namespace Stage{

	public class DebugPage : MonoBehaviour {

		/// <summary>
		/// Values double as indexes into pages_, and Max is the number of pages created. None also
		/// gets a page object, which keeps the indexes aligned. An entry added before Max gets its
		/// page automatically but needs its own case in Update to show text.
		/// </summary>
		public enum PageType{
			None = 0,

			FPS,

			UserConfig,

			UnityMemory,

			TraceLog,

			Max,
		}

		/// <summary>
		/// None means nothing is shown.
		/// </summary>
		private DebugPage.PageType 						current_page_;
		
		public DebugPage.PageType current_page{
			get{return current_page_;}
		}

		/// <summary>
		/// Empty until CreatePage runs, so indexing it earlier throws ArgumentOutOfRangeException.
		/// </summary>
		private List<GameObject> 						pages_ = new List<GameObject>();

		/// <summary>
		/// Kept in step with current_page_ by SetVisible and NextPage: false exactly when the page
		/// is None.
		/// </summary>
		public bool IsEnable{get;set;}

		// execute
		private void		Awake(){
			IsEnable = false;

			current_page_ = DebugPage.PageType.None;
		}
		private void		Update(){
			// None has no case and falls to default, so a hidden overlay builds no text.
			switch(current_page_){
				case PageType.FPS:
					UpdateFPS();break;
				case PageType.UserConfig:
					UpdateUserConfig();break;
				case PageType.UnityMemory:
					UpdateUnityMemory();break;
				case PageType.TraceLog:
					UpdateTraceLog();break;
				default:
					break;
			}
		}

		// api
		public void SetVisible(bool enable){
			IsEnable = enable;

			// Showing always restarts at the FPS page rather than resuming the last page.
			if(IsEnable){
				current_page_ = DebugPage.PageType.FPS;
			}
			else{
				current_page_ = DebugPage.PageType.None;
			}

			// Activates only the object whose index equals current_page_. When hidden, that is the
			// None page, whose label stays empty.
			for(int i=0;i<(int)DebugPage.PageType.Max;++i){
				pages_[i].SetActive((i == (int)current_page_) ? true : false);
			}
		}
		/// <summary>
		/// Reparents this object under root, then creates one child label per page.
		/// </summary>
		public void CreatePage(GameObject root){
			transform.parent = root.transform;
			transform.localScale = Vector3.one;

			for(int i=0;i<(int)DebugPage.PageType.Max;++i){
				// Each page is named after its enum entry, for example "FPS" or "TraceLog".
				pages_.Add(
					CreateDebugPage(gameObject,((PageType)i).ToString())
				);
			}

			// Reads UIRoot from the new parent, so it must come after the reparenting above.
			Constants.SetEtoESetting(transform.parent.GetComponent<UIRoot>());
		}

		/// <summary>
		/// Advancing past TraceLog gives Max (4 + 1 = 5), which wraps to None and clears IsEnable.
		/// From None the next page is FPS, which sets IsEnable again.
		/// </summary>
		public void NextPage(){
			pages_[(int)current_page_].SetActive(false);
			current_page_ = (DebugPage.PageType)((int)current_page_ + 1);

			IsEnable = true;
			if(current_page_ == DebugPage.PageType.Max){
				current_page_ = DebugPage.PageType.None;
				IsEnable = false;
			}

			// After wrapping, this activates the empty None page, so nothing visible is shown.
			pages_[(int)current_page_].SetActive(true);
		}

		private GameObject				CreateDebugPage(GameObject parent,string name){
			// The loaded prefab must carry UILabel and UIAnchor components, which the lines below
			// read.
			GameObject page = Instantiate( Resources.Load("Debug/DebugLabel") ) as GameObject;
			page.transform.parent = parent.transform;
			page.transform.localScale = Vector3.one;
			page.transform.localPosition = Vector3.zero;
			page.name = name;

			// 初期化
			page.GetComponent<UILabel>().text = string.Empty;
			page.GetComponent<UIAnchor>().relativeOffset.Set(0.05f,-0.07f);

			return page;
		}

		// fps
		private int						fps_count_ = 0;
		/// <summary>
		/// Number of samples per average. It must not exceed the length of f_.
		/// </summary>
		private int						ave_ = 3;
		private float[]					f_ = new float[3]{0.0f,0.0f,0.0f};
		/// <summary>
		/// Shown value, changed only once every ave_ frames. It reads 0 until the first average is
		/// taken.
		/// </summary>
		private float 					fps_ = 0.0f;
		private void					UpdateFPS(){

			// The average is taken before the new sample is stored. Resetting the counter here
			// keeps the write index between 0 and 2. Example: deltaTimes of 0.02, 0.025 and 0.04
			// give samples of 50, 40 and 25, which average 38.33 and display as "38".
			if(fps_count_ == ave_){
				fps_ = 0.0f;
				for(int i=0;i<ave_;++i){fps_ += f_[i];}
				fps_ /= (float)ave_;
				
				fps_count_ = 0;
			}
		
			f_[fps_count_] = 1.0f/Time.deltaTime;
			fps_count_++;

			string debugMessage = string.Empty;
			// Bracketed hex codes are NGUI label colour markup, here yellow.
			debugMessage += string.Format(
				"[ffff00]" +
				"FPS:{0} " +
				"最大FPS:{1}\n",
				fps_.ToString("f0"),
				Application.targetFrameRate.ToString("f0"));
			debugMessage += string.Format(
				"\n");
			// The load meter strings are set by other code and appended only while
			// isEnableLoadMeter is true.
			if(isEnableLoadMeter){
				debugMessage += string.Format(
					"\n");
				debugMessage += "[00ff00]" + groupName + "\n";
				debugMessage += loadMeter + "\n";
				debugMessage += "[00ff00]" + fileName + progress;
			}
		
			pages_[(int)(DebugPage.PageType.FPS)].GetComponent<UILabel>().text = debugMessage;
		}

		// ロードメーター表示用
		[HideInInspector]
		public 	bool					isEnableLoadMeter	  = false;
		/// <summary>
		/// Hidden from the inspector. These are written at runtime by code driving a load.
		/// </summary>
		[HideInInspector]
		public 	string				groupName;
		[HideInInspector]
		public 	string				loadMeter;
		[HideInInspector]
		public 	string				fileName;
		[HideInInspector]
		public 	string				progress;

		// user config
		private void					UpdateUserConfig(){

			// Rebuilt every frame while this page is shown, so every getter below is queried each
			// frame.
			string debugMessage = string.Empty;
			debugMessage += string.Format("{0}{1}\n","AppVer:",StageUtil.GetAppVersionName());
			debugMessage += string.Format("{0}{1}\n","ResVer:",StageUtil.GetResourcesVersionName());
			debugMessage += string.Format("\n");
			debugMessage += string.Format("{0}{1}\n","ViewerID:",Certification.ViewerId);
			debugMessage += string.Format("{0}{1}\n","UDID:",Certification.Udid);
			debugMessage += string.Format("\n");
			debugMessage += string.Format("{0}{1}\n","API Server:",CustomPreference.GetApplicationServerURL());
			debugMessage += string.Format("{0}{1}\n","Resource Server:",CustomPreference.GetResourceServerURL());
			debugMessage += string.Format("{0}{1}\n","Node Server:",CustomPreference.GetNodeServerURL());
			debugMessage += string.Format("\n");
			debugMessage += string.Format("{0}{1}\n","Device:",SystemInfo.deviceName);
			debugMessage += string.Format("{0}{1}\n","GPU:",SystemInfo.graphicsDeviceName);
			debugMessage += string.Format("{0}{1}\n","API:",SystemInfo.graphicsDeviceType);
			debugMessage += string.Format("\n");
			debugMessage += string.Format("{0}{1}\n","GPULevel:",QualityManager.GetGPUQualityLevel().ToString());
			debugMessage += string.Format("{0}{1}\n","MemoryLevel:",QualityManager.GetMemoryQualityLevel().ToString());
			debugMessage += string.Format("{0}{1}\n","AssetBundleLevel:",QualityManager.GetAssetQualityLevel().ToString());
			debugMessage += string.Format("{0}{1}\n","SoundLevel:",QualityManager.GetSoundQualityLevel().ToString());
			debugMessage += string.Format("{0}({1},{2})\n","ScreenResolution:",Screen.width.ToString(),Screen.height.ToString());
			debugMessage += string.Format("\n");
			debugMessage += string.Format("{0}{1}\n","VoiceVolume:",0.8f);
			debugMessage += string.Format("\n");
			debugMessage += string.Format("[ffff00]{0}{1}\n","チュートリアル進行:",SingletonMonoBehaviour<LocalData>.instance.tutorialData.step);
			debugMessage += string.Format("[ffff00]{0}{1}\n",string.Empty,SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle() ? "AssetBundle使用中" : "Resources使用中");
			debugMessage += string.Format(!Cute.Toolbox.AssetManager.isCompressionAssetBundle ? "AssetBundle：圧縮なし\n" : "AssetBundle：圧縮あり\n");
			debugMessage += string.Format("[ffff00]{0}{1}\n","AssetBundleオープン数:",Cute.Toolbox.AssetManager.assetbundleOpenCount().ToString());
			debugMessage += string.Format("[ffff00]{0}{1}\n","AssetBundleロード数:",Cute.Toolbox.AssetManager.assetbundleListCount().ToString());
			
		
			pages_[(int)(DebugPage.PageType.UserConfig)].GetComponent<UILabel>().text = debugMessage;
		}
		private void					UpdateUnityMemory(){

			// Per-type totals from MemoryCalculation, read before GCCalcMemory is called below.
			uint unityTotalObjectSizeMem	 = DebugManager.instance.MemoryCalculation.GetObjectMemory(typeof(UnityEngine.Object));
			uint unityTextureSizeMem		 = DebugManager.instance.MemoryCalculation.GetObjectMemory(typeof(Texture));
			uint unityMeshSizeMem			 = DebugManager.instance.MemoryCalculation.GetObjectMemory(typeof(Mesh));
			uint unityMaterialSizeMem		 = DebugManager.instance.MemoryCalculation.GetObjectMemory(typeof(Material));
			uint unityAinimationSizeMem		 = DebugManager.instance.MemoryCalculation.GetObjectMemory(typeof(AnimationClip));
			uint unityAudioSizeMem			 = DebugManager.instance.MemoryCalculation.GetObjectMemory(typeof(AudioClip));
			uint unityRenderTextureSizeMem	 = DebugManager.instance.MemoryCalculation.GetObjectMemory(typeof(RenderTexture));

			DebugManager.instance.MemoryCalculation.GCCalcMemory();
		
			string debugMessage = string.Empty;

			// アプリメモリ数値バー表示
			float vmRss = NativePluginWrapper.GetUseResidentMemory() / 1024.0f / 1024.0f;
			// One bar tick per full 5 MB of resident memory. Colour markup is added at tick 20
			// (yellow), from 40 (orange) and from 60 (red), which is 100, 200 and 300 MB. Example:
			// 350 MB gives 70 ticks: 20 green, 20 yellow, 20 orange and 10 red. In ticks 60 to 79
			// both orange and red markup are added, and the later red wins. Past tick 119 no
			// markup is added, so the bar stays red.
			int slice = (int)(vmRss / 5.0f);

			debugMessage += string.Format("[00ff00]");
			for(int i=0;i<slice;++i){
				if( (i / 20) == 1 ){
					debugMessage += string.Format("[ffff00]");
				}
				if( (i / 40) == 1 ){
					debugMessage += string.Format("[ff8000]");
				}
				if( (i / 60) == 1 ){
					debugMessage += string.Format("[ff0000]");
				}

				debugMessage += string.Format("{0}","|");
			}
			debugMessage += string.Format("\n");

			debugMessage += string.Format("\n");

			debugMessage += string.Format("[ffff00]{0}{1:F3}\n","アプリ総使用メモリ(mb) : ",vmRss);
			debugMessage += string.Format("[ffff00]{0}{1:F3}\n","VM使用メモリ(mb) : ",NativePluginWrapper.GetVmUseMemory() / 1024.0f / 1024.0f);

			debugMessage += string.Format("[ffffff]\n");// リセット用

			debugMessage += string.Format("--- Unity RunTimeMemory ---\n");
			// The peak size is printed in parentheses after the current total.
			debugMessage += string.Format("{0}{1:F3}({2:F3})\n",
											"Total Use Mem(mb) :",
			                                DebugManager.instance.MemoryCalculation.GetTotalMemorySize()			  / 1024.0f / 1024.0f,
				                            DebugManager.instance.MemoryCalculation.GetPeakMemorySize()               / 1024.0f / 1024.0f);
			debugMessage += string.Format("{0}{1:F3}\n",
											"Total Use Object Mem(mb) :",
				                            unityTotalObjectSizeMem                                                   / 1024.0f / 1024.0f);
			debugMessage += string.Format("\n");
			debugMessage += string.Format("{0}{1:F3}\n","Texture(mb) :",                   
				                             unityTextureSizeMem           / 1024.0f / 1024.0f);
			debugMessage += string.Format("{0}{1:F3}\n","RenderTexture(mb) : ",             
				                             unityRenderTextureSizeMem     / 1024.0f / 1024.0f);
			// Mesh, Material and Animation are divided by 1024 only, so they are shown in
			// kilobytes.
			debugMessage += string.Format("{0}{1:F3}\n","Mesh(kb) :",                       
				                             unityMeshSizeMem              / 1024.0f);
			debugMessage += string.Format("{0}{1:F3}\n","Material(kb) :",                   
				                             unityMaterialSizeMem          / 1024.0f);
			debugMessage += string.Format("{0}{1:F3}\n","Animation(kb) :",                  
				                             unityAinimationSizeMem        / 1024.0f);
			debugMessage += string.Format("{0}{1:F3}\n","Audio(mb) :",                      
				                             unityAudioSizeMem             / 1024.0f / 1024.0f);
			debugMessage += string.Format("\n");
			// Subtracts the texture, mesh, material, animation and audio totals from the total
			// memory size. The RenderTexture total is not part of this subtraction.
			debugMessage += string.Format("{0}{1:F3}\n",
											"Heap(mb) :",
			                                (DebugManager.instance.MemoryCalculation.GetTotalMemorySize() - 
				                     	(unityTextureSizeMem + 
				                     	unityMeshSizeMem +
				                     	unityMaterialSizeMem +
				                     	unityAinimationSizeMem +
				                     	unityAudioSizeMem))			              / 1024.0f / 1024.0f);
			debugMessage += string.Format("{0}{1:F3}\n",
											"Mono heap(mb) :",
				                            DebugManager.instance.MemoryCalculation.GetMonoHeapSize() / 1024.0f / 1024.0f);
			debugMessage += string.Format("{0}{1:F3}\n",
											"Mono used(mb) :",
			                                DebugManager.instance.MemoryCalculation.GetMonoUsedSize() / 1024.0f / 1024.0f);
		
			debugMessage += string.Format(DebugManager.instance.MemoryCalculation.memInfo);
		
			pages_[(int)(DebugPage.PageType.UnityMemory)].GetComponent<UILabel>().text = debugMessage;
		}

		// TraceLog
		private class LogInfo{
			public LogInfo(int i, string s){
				type = i;
				log = s;
			}
			public int type;
			public string log;
		}

		private void UpdateTraceLog(){

			string debugMessage = string.Empty;
			debugMessage += string.Format("[ffff00]{0}\n","Stage.DebugManager.instance.Log()で出力されます");


            // Entries are numbered from 0 in queue order, oldest first.
            int i = 0;
            foreach (LogInfo info in LogQueue)
            {

                debugMessage += (info.type == 0) ? "[ffffff]" : "[ffff00]";

                debugMessage += string.Format("{0}:{1}\n", i, info.log);

                i++;
            }

			pages_[(int)(DebugPage.PageType.TraceLog)].GetComponent<UILabel>().text = debugMessage;
		}
		
		/// <summary>
		/// Holds at most 64 entries, capped by AppendLog.
		/// </summary>
		private Queue<LogInfo> LogQueue = new Queue<LogInfo>();

		public void AppendLog(int type, string log)
		{


            // At 64 entries the oldest is dropped before the new one is added, so the 65th append
            // removes the first.
            if (LogQueue.Count == 64)
            {
                LogQueue.Dequeue();
			}

			LogQueue.Enqueue(new LogInfo(type, log));
		}

        public void ClearLog()
        {
            LogQueue.Clear();
        }

	}
}

/*
 * Downloads asset files on one background thread and hands each finished AssetHandle back to the
 * Unity main thread. Request queues an AsyncDownloadTask under a lock and starts the worker on the
 * first call. The worker takes the front task and runs its blocking WebClient download. It then
 * waits until the single hand-off field temporaryAssetHandle is empty, fills it and removes the
 * task. Update drains that field by starting the handle's post-processing coroutine, so tasks
 * finish one at a time in request order, with errors recorded in the handle's errorMessage instead
 * of thrown.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Threading;
using eAssetType = Cute.AssetHandle.AssetType;

namespace Cute
{
    public class AsyncDownloadTask
    {
        public bool isEnd { get; set; }

        public AssetHandle assetHandle { get; set; }

        public AsyncDownloadTask(AssetHandle handle)
        {
            isEnd = false;
            assetHandle = handle;
        }

        /// <summary>
        /// Only handles flagged isReDownloadAsset are fetched; any other handle returns at once
        /// without touching files. Every failure path stores the exception message and returns
        /// early, and the caller still marks the task as ended either way.
        /// </summary>
        public void Download()
        {
            var webClient = new System.Net.WebClient();

            if (assetHandle.isReDownloadAsset)
            {
                try
                {
                    webClient.DownloadFile(assetHandle.url, assetHandle.localCachePath);
                }
                // 何らかのエラーでダウンロードに失敗した場合はエラーメッセージを残す
                catch (global::System.Exception e)
                {
                    assetHandle.errorMessage = e.Message;
                    webClient.Dispose();
                    return;
                }

                // 正常にダウンロードできている前提で、テキストファイルの場合はキャッシュフォルダに保管せず文字列に直した後削除しています
                if (assetHandle.assetType == eAssetType.TextAsset)
                {
                    try
                    {
                        // For text assets, the content is kept in memory as manifestText and the
                        // downloaded file is deleted, so no text file stays in the cache folder.
                        assetHandle.manifestText = File.ReadAllText(assetHandle.localCachePath);
                        Debug.Log("remove:" + assetHandle.localCachePath);
                        File.Delete(assetHandle.localCachePath);
                    }
                    catch (global::System.Exception e)
                    {
                        assetHandle.errorMessage = e.Message;
                        webClient.Dispose();
                        return;
                    }
                }
                else
                {
                    try
                    {
                        // The whole file is read back to compute its hash, which is stored on both
                        // the handle and its manifest so the two agree.
                        var data = File.ReadAllBytes(assetHandle.localCachePath);
                        // バンドルのデータからハッシュを取る
                        assetHandle.dataHash = Cute.Utility.CreateHash(data).ToString();
                        // マニフェストにもデータのハッシュを書いておく
                        assetHandle.assetManifest.dataHash = assetHandle.dataHash;
                    }
                    catch (global::System.Exception e)
                    {
                        assetHandle.errorMessage = e.Message;
                        webClient.Dispose();
                        return;
                    }
                }
            }
            else
            {
                webClient.Dispose();
                return;
            }

            // リソースの開放
            webClient.Dispose();

        }

    }

    public class DownloadManager : MonoBehaviour, IManager
    {
        /// <summary>
        /// This queue is shared by the main thread, which adds in Request, and the worker, which
        /// reads and removes; the accesses shown take syncObj, and the front item is always
        /// processed first.
        /// </summary>
        List<AsyncDownloadTask> taskList = new List<AsyncDownloadTask>();
        Object syncObj = new Object();

        /// <summary>
        /// Single-slot hand-off: the worker writes it, and Update on the main thread reads it and
        /// clears it.
        /// </summary>
        AssetHandle temporaryAssetHandle;
        Thread downloadThread;

        private void Start()
        {
            // Registers this instance in Toolbox so other code reaches it there; Request itself
            // does not depend on this.
            Toolbox.DownloadManager = this;
        }

        void OnApplicationQuit()
        {

        }

        void OnDestroy()
        {

        }

        void Update()
        {
            // Only one finished handle is held at a time. If the worker finishes a second task
            // before this frame runs, it waits until the earlier handle has been taken here.
            if (temporaryAssetHandle != null)
            {
                // 1フレームで読み込んでも問題がない処理なのでStartCoroutineで十分間に合う
                StartCoroutine(temporaryAssetHandle.DownloadAfterProcess());
                temporaryAssetHandle = null;
            }
        }
        

        void downloadThreadWork()
        {
            while (true)
            {
                // Sleep(0) only yields the rest of the time slice, so the loop keeps polling even
                // while the queue is empty.
                System.Threading.Thread.Sleep(0);

                if (taskList.Count > 0)
                {
                    AsyncDownloadTask task = null;
                    lock (syncObj)
                    {
                        task = taskList[0];
                    }

                    // The task stays at index 0 until it is removed after the hand-off, and isEnd
                    // is set before the wait, so the same task is never downloaded twice.
                    if (!task.isEnd)
                    {
                        // ダウンロードする
                        task.Download();

                        // ダウンロードが終わったらローカルに読み込む処理へ移る
                        task.isEnd = true;

                        // The worker blocks here and does not start the next download until Update
                        // has taken the previous handle.
                        while (temporaryAssetHandle != null)
                        {
                            System.Threading.Thread.Sleep(0);
                        }

                        lock (syncObj)
                        {
                            // 前処理と後処理を行う
                            temporaryAssetHandle = task.assetHandle;
                            taskList.Remove(task);
                            task = null;
                        }
                    }
                }
            }
        }

        public void Request(AssetHandle handle)
        {
            lock (syncObj)
            {
                AsyncDownloadTask task = new AsyncDownloadTask(handle);
                taskList.Add(task);
                // The worker starts with the first request, so no thread runs while nothing is asked.
                if (downloadThread == null)
                {
                    downloadThread = new Thread(downloadThreadWork);
                    // A background thread does not keep the process alive, so the endless loop
                    // does not block application exit.
                    downloadThread.IsBackground = true;
                    downloadThread.Start();
                }
            }
        }

        public void SetForceStop(bool enable)
        {

        }


    }

}

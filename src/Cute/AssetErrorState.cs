using System;
using System.Collections.Generic;
using Stage;

namespace Cute
{
    /// <summary>
    /// アセットのダウンロード・ロードのエラー状態. Jobs that share one state report their
    /// failures into it; the codes gather as bits, so several kinds can be present at once. The
    /// error dialogs record the player's decision in lastDialogDecision before calling back.
    /// </summary>
    public class AssetErrorState
    {
        [Flags]
        public enum Code
        {
            NONE = 0,
            CANCELED = 1 << 0,
            FILE_READ_ERROR = 1 << 1,
            LOCAL_CAPACITY_OVER = 1 << 2,
            SERVER_NOT_FOUND_ERROR = 1 << 3,
            SERVER_TIMEOUT = 1 << 4,
            SERVER_UNDEFINED_ERROR = 1 << 5,
        }

        public enum DialogDecision
        {
            UNDECIDED,
            RETRY,
            TERMINATE,
        }

        private readonly List<string> _errorFilenames = new List<string>();

        /// <summary>
        /// The reported codes as bits of Code.
        /// </summary>
        public int errorFlag { get; private set; }

        /// <summary>
        /// Set once the remaining jobs should give up; they report CANCELED.
        /// </summary>
        public bool canceled { get; private set; }

        public DialogDecision lastDialogDecision { get; private set; }

        public void Report(string filename, Code code)
        {
            lock (_errorFilenames)
            {
                errorFlag |= (int)code;
                _errorFilenames.Add(filename);
            }
        }

        public bool HasError()
        {
            return errorFlag != (int)Code.NONE;
        }

        public bool HasError(Code code)
        {
            return (errorFlag & (int)code) != 0;
        }

        /// <summary>
        /// 失敗したジョブ数 (one per report)
        /// </summary>
        public int ErrorCount()
        {
            lock (_errorFilenames)
            {
                return _errorFilenames.Count;
            }
        }

        /// <summary>
        /// The names that failed, each once, in the order first reported.
        /// </summary>
        public List<string> GatherErrorFilenames()
        {
            var names = new List<string>();
            lock (_errorFilenames)
            {
                for (int i = 0; i < _errorFilenames.Count; i++)
                {
                    if (!names.Contains(_errorFilenames[i]))
                    {
                        names.Add(_errorFilenames[i]);
                    }
                }
            }
            return names;
        }

        public void SetCanceled()
        {
            canceled = true;
        }

        public void Reset()
        {
            lock (_errorFilenames)
            {
                errorFlag = (int)Code.NONE;
                _errorFilenames.Clear();
            }
            canceled = false;
            lastDialogDecision = DialogDecision.UNDECIDED;
        }

        /// <summary>
        /// The error dialog for a code, offering retry or a return to the title.
        /// </summary>
        public void ShowCommonErrorDialogAsync(Code code, Action callback)
        {
            StaticText.TextId title = StaticText.TextId.System0010;
            StaticText.TextId message;
            switch (code)
            {
            case Code.LOCAL_CAPACITY_OVER:
                message = StaticText.TextId.System0013;
                break;
            case Code.SERVER_TIMEOUT:
                message = StaticText.TextId.System0011;
                break;
            case Code.FILE_READ_ERROR:
                title = StaticText.TextId.System0043;
                message = StaticText.TextId.System0040;
                break;
            default:
                message = StaticText.TextId.System0012;
                break;
            }
            ShowErrorDialogAsync(title, message, true, callback);
        }

        /// <summary>
        /// An error dialog with a title button, and a retry button when enableRetry. Retry
        /// decides RETRY; the title button decides TERMINATE and then resets the game to the title.
        /// </summary>
        public void ShowErrorDialogAsync(StaticText.TextId title, StaticText.TextId message, bool enableRetry, Action callback)
        {
            lastDialogDecision = DialogDecision.UNDECIDED;
            MasterDataManager masterDataManager = MasterDataManager.instance;
            Action retry = null;
            if (enableRetry)
            {
                retry = () =>
                {
                    lastDialogDecision = DialogDecision.RETRY;
                    if (callback != null) callback();
                };
            }
            Action terminate = () =>
            {
                lastDialogDecision = DialogDecision.TERMINATE;
                if (callback != null) callback();
                ISoftwareReset.SoftwareReset();
            };
            Stage.SceneManager.instance.OpenErrorPopup(
                masterDataManager.GetStaticText(title),
                masterDataManager.GetStaticText(message),
                enableRetry ? Popup.eButtonType.RETRY_TITLE : Popup.eButtonType.TITLE,
                retry,
                terminate);
        }
    }
}

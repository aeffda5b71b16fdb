/*
 * Fills the labels of a five-page data-combine dialog from master-data static text and shows one
 * page at a time. Start runs once when Unity first enables the object and writes every label.
 * SetPage later switches the five page roots so only the requested one is active. The pages are
 * ordered explain, confirm, combine finished, combined and migration, and they match page numbers
 * 0 to 4.
 */
using UnityEngine;

/// <summary>
/// ポップアップ：結合先データ保存確認(データ別)
/// </summary>
namespace Stage {
public class TitlePopupData : MonoBehaviour
{
    #region UI
    /// <summary>
    /// Each page is a root GameObject with labels beneath it. SetPage switches only the roots, and
    /// Start writes only the labels.
    /// </summary>
    [SerializeField]
    private GameObject _baseExplain;
    [SerializeField]
    private UILabel _baseExplainLabel;
    [SerializeField]
    private UILabel _baseExplainTitle;
    [SerializeField]
    private UILabel _baseExplainText;
    [SerializeField]
    private GameObject _baseConfirm;
    [SerializeField]
    private UILabel _baseConfirmLabel;
    [SerializeField]
    private UILabel _baseConfirmTitle;
    [SerializeField]
    private UILabel _baseConfirmText;
    [SerializeField]
    private GameObject _baseCombineFinished;
    [SerializeField]
    private UILabel _baseCombineFinishedLabel;
    [SerializeField]
    private UILabel _baseCombineFinishedTitle;
    [SerializeField]
    private UILabel _baseCombineFinishedText;
    /// <summary>
    /// This page has no body-text label, so Start sets only its header and title.
    /// </summary>
    [SerializeField]
    private GameObject _baseCombined;
    [SerializeField]
    private UILabel _baseCombinedLabel;
    [SerializeField]
    private UILabel _baseCombinedTitle;
    [SerializeField]
    private GameObject _baseMigration;
    [SerializeField]
    private UILabel _baseMigrationLabel;
    [SerializeField]
    private UILabel _baseMigrationTitle;
    [SerializeField]
    private UILabel _baseMigrationText;
    #endregion

    #region MonoBehaviour
    /// <summary>
    /// Labels are written once here and never refreshed, so MasterDataManager.instance must already
    /// be ready when this object starts.
    /// </summary>
    private void Start() {
        //結合先データの保存説明
        _baseExplainLabel.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0028);
        _baseExplainTitle.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0029);
        _baseExplainText.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0030);
        //結合先データの保存確認
        _baseConfirmLabel.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0028);
        // The confirm, finished and migration titles each append System0038 to their own text, so
        // that suffix appears on all three.
        _baseConfirmTitle.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0031) + MasterDataManager.instance.GetStaticText(StaticText.TextId.System0038);
        // The confirm, finished and migration pages share System0034 as their body text.
        _baseConfirmText.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0034);
        //データを結合しました
        _baseCombineFinishedLabel.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0032);
        _baseCombineFinishedTitle.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0033) + MasterDataManager.instance.GetStaticText(StaticText.TextId.System0038);
        _baseCombineFinishedText.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0034);
        //結合完了説明
        _baseCombinedLabel.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0028);
        _baseCombinedTitle.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0035);
        //結合先に移行説明
        _baseMigrationLabel.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0028);
        _baseMigrationTitle.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0036) + MasterDataManager.instance.GetStaticText(StaticText.TextId.System0038);
        _baseMigrationText.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0034);
    }
    #endregion

    #region Public
    /// <summary>
    /// Maps 0 to explain, 1 to confirm, 2 to finished, 3 to combined and 4 to migration. For
    /// example, SetPage(2) activates only _baseCombineFinished. Any other value matches no branch
    /// and leaves the pages as they were.
    /// </summary>
    public void SetPage(int page) {
        if(page == 0) {
            // Every branch sets all five roots, so the result does not depend on which page was
            // showing before.
            _baseExplain.SetActive(true);
            _baseConfirm.SetActive(false);
            _baseCombineFinished.SetActive(false);
            _baseCombined.SetActive(false);
            _baseMigration.SetActive(false);
        } else if(page == 1) {
            _baseExplain.SetActive(false);
            _baseConfirm.SetActive(true);
            _baseCombineFinished.SetActive(false);
            _baseCombined.SetActive(false);
            _baseMigration.SetActive(false);
        } else if(page == 2) {
            _baseExplain.SetActive(false);
            _baseConfirm.SetActive(false);
            _baseCombineFinished.SetActive(true);
            _baseCombined.SetActive(false);
            _baseMigration.SetActive(false);
        } else if(page == 3) {
            _baseExplain.SetActive(false);
            _baseConfirm.SetActive(false);
            _baseCombineFinished.SetActive(false);
            _baseCombined.SetActive(true);
            _baseMigration.SetActive(false);
        } else if(page == 4) {
            _baseExplain.SetActive(false);
            _baseConfirm.SetActive(false);
            _baseCombineFinished.SetActive(false);
            _baseCombined.SetActive(false);
            _baseMigration.SetActive(true);
        }
    }
    #endregion
}
}

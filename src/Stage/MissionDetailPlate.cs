/*
 * Shows one mission detail: a text line, a now-of-max label and a fill gauge. SetGaugeNum formats
 * the label through Common0080. Unless isSetGauge is false, it also sets the fill to now divided
 * by max in floating point, so 3 of 4 fills 0.75.
 */
namespace Stage
{
    using UnityEngine;

    public class MissionDetailPlate : MonoBehaviour
    {
        [SerializeField]
        private UILabel _detailLabel;
        [SerializeField]
        private UILabel _gaugeLabel;
        [SerializeField]
        private UISprite _maxGauge;

        private void Start()
        {
        }

        public void SetDetailText(string detail)
        {
            this._detailLabel.text = detail;
        }

        public void SetGaugeNum(int now, int max, bool isSetGauge = true)
        {
            this._gaugeLabel.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0080), now, max);
            if (isSetGauge)
            {
                float rate = ((float) now) / ((float) max);
                this.SetGaugeRate(rate);
            }
        }

        public void SetGaugeRate(float rate)
        {
            this._maxGauge.fillAmount = rate;
        }
    }
}

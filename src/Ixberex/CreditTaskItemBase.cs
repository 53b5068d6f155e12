using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    /// <summary>
    /// One task row: title, progress toward the current tier, its points and the claim button.
    /// </summary>
    public class CreditTaskItemBase : MonoBehaviour
    {
        [SerializeField] private Text   m_TxtTitle;
        [SerializeField] private Text   m_TxtProgress;
        [SerializeField] private Text   m_TxtPt;
        [SerializeField] private Button m_BtnGet;
        [SerializeField] private Text   m_TxtGet;

        private CreditTaskRecorder m_Data;

        private void Awake()
        {
            m_BtnGet.onClick.AddListener(OnClickGet);
        }

        public void UpdateItem(AbstractPanel panel, CreditDailyTaskRecorder data, int index)
        {
            m_Data = data;
            UpdateItem(panel, index);
        }

        /// <summary>
        /// Refreshes the row from its task.
        /// </summary>
        public void UpdateItem(AbstractPanel panel, int index)
        {
            if (m_Data == null)
                return;

            m_TxtTitle.text = m_Data.GetDes();
            m_TxtProgress.text = $"{Mathf.Min(m_Data.current, m_Data.goal)}/{m_Data.goal}";
            m_TxtPt.text = $"+{m_Data.GetPtNum()}";
            m_BtnGet.interactable = m_Data.completed && !m_Data.rewarded;
            m_TxtGet.text = m_Data.rewarded ? "已领取" : m_Data.completed ? "领取" : "未完成";
        }

        private void OnClickGet()
        {
            // Disabled until the claim is verified, so one tier cannot be claimed twice.
            m_BtnGet.interactable = false;
            m_Data.RequestReward();
        }
    }
}

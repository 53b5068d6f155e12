using System.Collections.Generic;
using SydaTia.Game;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// The jackpot's "more chances" rows, copied from a hidden template: the first level task not
    /// yet claimed, the ad task and the invite task. The rows register their events through the
    /// panel, which drops them on close, so each reopening of the panel builds them again.
    /// </summary>
    public class CreditJackpotMoreChanceContainer : MonoBehaviour
    {
        [SerializeField] private CreditMoreChanceItemBase m_ItemTemplate;

        private List<CreditMoreChanceItemBase> m_Items = new List<CreditMoreChanceItemBase>();
        private AbstractPanel m_Panel;

        public void Init(AbstractPanel panel)
        {
            m_Panel = panel;
            m_ItemTemplate.gameObject.SetActive(false);
            Setup("phone");
        }

        private void OnEnable()
        {
            if (m_Panel != null)
            {
                Setup("phone");
            }
        }

        /// <summary>
        /// Rebuilds the rows; both draw types share the same tasks.
        /// </summary>
        public void Setup(string drawType)
        {
            m_Items.ForEach(p => Destroy(p.gameObject));
            m_Items.Clear();

            CreditJackpotData data = DataClassHandler<CreditJackpotData>.data;
            List<TDCreditJPTask> levelTasks = TDCreditJPTaskTable.dataList.FindAll(p => p.limitType == 0);
            TDCreditJPTask levelTask = levelTasks.Find(p => !data.GetCreditJPTaskDatas()[p.id].rewarded) ?? levelTasks[levelTasks.Count - 1];

            foreach (int taskId in new[] { levelTask.id, data.m_ADTask.m_Taskid, data.m_CreditInviteList.m_Taskid })
            {
                CreditMoreChanceItemBase item = Instantiate(m_ItemTemplate, transform);
                item.name = "Task" + taskId;
                item.InitData(taskId, m_Panel);
                item.gameObject.SetActive(true);
                m_Items.Add(item);
            }
        }

        /// <summary>
        /// Stops the rows' per-frame countdown refresh until the next Setup.
        /// </summary>
        public void StopTimer()
        {
            m_Items.ForEach(p => p.enabled = false);
        }
    }
}

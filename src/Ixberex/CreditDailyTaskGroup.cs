/*
 * Fills the scroll list with one item for each daily credit task that has a progress target, and
 * rebuilds it when a task reward is verified or a task is checked.
 */
using UnityEngine;

namespace Ixberex
{
    public class CreditDailyTaskGroup : CreditTaskGroupBase
    {

        public override void InitItems(AbstractPanel panel)
        {
            // Registered through the panel, so these update hooks follow the owning panel's event
            // lifetime.
            panel.RegisterEvent(CreditEventID.OnCreditTaskRewardVerified, UpdateItems);
            panel.RegisterEvent(CreditEventID.OnCreditTaskChecked, UpdateItems);

            int index = 0;
            foreach (var data in DataClassHandler<CreditLocalData>.data.taskData.GetDailyMap().Values)
            {
                // Tasks whose allProgress is zero or less get no row.
                if (data.allProgress > 0)
                {
                    GameObject go = GameObject.Instantiate(m_ItemBase.gameObject);
                    go.SetActive(true);
                    go.transform.parent = m_Scroll.content;
                    go.transform.ResetTrans();
                    m_ObjItems.Add(go);
                    go.GetComponent<CreditTaskItemBase>().UpdateItem(panel, data, index);
                    // The index counts only rows actually shown, so it stays gapless when tasks
                    // are skipped.
                    index++;
                }
            }

            base.InitItems(panel);

        }
    }
}

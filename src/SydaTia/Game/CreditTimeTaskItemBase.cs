/*
 * Displays one timed coin task, for the morning or the afternoon, with a claim button. InitItem
 * sets the title and reward and chooses between the real button and a placeholder. A click submits
 * the coins as the daily drop-coin mission, records the half-day prize locally, and swaps the
 * button for the placeholder.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
namespace SydaTia.Game
{
    public class CreditTimeTaskItemBase : MonoBehaviour
    {
        [SerializeField]
        Text m_TxtTitle;//任务文本
        [SerializeField]
        Text m_TxtCoinNum;//任务奖励的金币数量
        [SerializeField]
        Button m_BtnGet;//领取按钮
        [SerializeField]
        GameObject m_GoBtnFake;//已经领取的背景
        [SerializeField]
        Text m_TxtFake; //已经领取背景上面的文本

        bool isAm;//记录这个任务是上午还是下午

        int coinNum;//记录这个任务的奖励金币的数量
        private void Awake()
        {
            m_BtnGet.onClick.AddListener(onClickGet);
        }
        /// <summary>
        /// 初始化任务信息
        /// </summary>
        /// <param name="title">任务的标题</param>
        /// <param name="num">任务的奖励数量</param>
        /// <param name="hasGet">这个任务是否已经领取过了</param>
        /// <param name="am">当前任务是否时上午任务</param>
        /// <param name="canclick">这个任务是否可以领取</param>
        public void InitItem(string title,int num,bool hasGet,bool am,bool canclick)
        {
            m_TxtTitle.text = title;//设置任务标题
            coinNum = num;//记录自己的钱数
            m_TxtCoinNum.text = "+"+num;//设置钱数文本显示
            isAm = am;//设置是不是上午任务
            //处理自己领取过的情况
            if (canclick)
            {
                // When the task can be claimed, the two are mutually exclusive: hasGet true hides
                // the button and shows the placeholder with the claimed label.
                m_BtnGet.gameObject.SetActive(!hasGet);
                m_GoBtnFake.SetActive(hasGet);
                m_TxtFake.text = "已领取";
            }
            else
            {
                // A task that cannot be claimed yet shows only the placeholder, with the claim
                // label, whatever hasGet says.
                m_BtnGet.gameObject.SetActive(false);
                m_GoBtnFake.SetActive(true);
                m_TxtFake.text = "领取";
            }
        }
        /// <summary>
        /// 点击领取按钮的回调
        /// </summary>
        private void onClickGet()
        {
            TSingleton<CreditServerMgr>.S.MissionSubmit("daily_dropcoin", coinNum,
                0, 1);
            DataClassHandler<CreditLocalData>.data.GetTimeTaskPrize(isAm); //请求领取
            // Clicks are possible only on the canclick path, where InitItem already set the
            // placeholder text to the claimed label, so only visibility changes here.
            m_BtnGet.gameObject.SetActive(false);
            m_GoBtnFake.SetActive(true);
        }
    }
}

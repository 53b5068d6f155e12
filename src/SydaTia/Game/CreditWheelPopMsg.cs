using Ixberex;
using UnityEngine;
using UnityEngine.UI;
namespace SydaTia.Game
{
    public class CreditWheelPopMsg : MonoBehaviour
    {
        [SerializeField]
        Text m_ShowMsg;//中奖的消息框
        int m_CancelID;//定时器的ID
        public void ShowMsg(string color,string msg)
        {
            gameObject.SetActive(true);
            // The message hides itself after 1 second; an earlier message's timer is cancelled.
            TMonoSingleton<Timer>.S.Cancel(m_CancelID);
            m_CancelID = TMonoSingleton<Timer>.S.Post2Scale(v =>
            {
                gameObject.SetActive(false);
            }, 1, 1);
            // color is a six-digit RGB hex. The trailing FF adds full alpha.
            m_ShowMsg.text = string.Format("获得<color=#{0}FF>{1}</color>", color, msg);
        }
    }
}

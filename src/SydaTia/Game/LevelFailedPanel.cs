using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// Opened after the run ends (RevivePanel's No, after BallMgr.GameOver emptied the board): its
    /// button starts the next game on the empty board.
    /// </summary>
    public class LevelFailedPanel : AbstractPanel
    {
        [SerializeField] private Button m_BtnRestart;

        protected override void OnUIInit()
        {
            m_BtnRestart.onClick.AddListener(OnClickRestart);
        }

        private void OnClickRestart()
        {
            CloseSelfPanel();
            TMonoSingleton<BallMgr>.S.GameResume();
        }
    }
}

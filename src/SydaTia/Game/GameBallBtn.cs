/*
 * One button type serves either the any-ball or the force-ball tool, as chosen by isAnyBall. It
 * shows the remaining chance count, or an ad marker when the count is zero. It re-reads the count
 * whenever either ball-use event fires. Start registers the listeners and OnDestroy unregisters
 * them. A click spends one chance to load a ball, or plays a rewarded ad that grants one chance.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class GameBallBtn : MonoBehaviour
    {
        [SerializeField]Button m_Btn;
        [SerializeField]Text m_TxtNum;
        [SerializeField]GameObject m_GoAD;

        public bool isAnyBall = true;

        void Start(){
            m_Btn.onClick.AddListener(OnClick);
            TSingleton<EventSystem>.S.Register(EventID.OnUseForceBall, RefreshUI);
            TSingleton<EventSystem>.S.Register(EventID.OnUseAnyBall, RefreshUI);
            RefreshUI();
        }

        void OnDestroy(){
            TSingleton<EventSystem>.S.UnRegister(EventID.OnUseForceBall, RefreshUI);
            TSingleton<EventSystem>.S.UnRegister(EventID.OnUseAnyBall, RefreshUI);
        }

        /// <summary>
        /// The default parameters let this method be called directly and also used as an event
        /// handler.
        /// </summary>
        void RefreshUI(int key = 0, params object[] args)
        {
            var numInt = isAnyBall ? GameData.data.gamingData.anyBallChance : GameData.data.gamingData.forceBallChance;
            if (numInt == 0){
                m_TxtNum.gameObject.SetActive(false);
                m_GoAD.SetActive(true);
            }else{
                m_TxtNum.gameObject.SetActive(true);
                m_GoAD.SetActive(false);
                m_TxtNum.text = numInt.ToString();
            }
        }
        
        public void OnClick(){
            if (isAnyBall){
                // BallMgr must allow the ball before any chance is spent; otherwise a message is
                // shown and nothing changes.
                if (TMonoSingleton<BallMgr>.S.CanShowAnyBall() == false){
                    TSingleton<FloatMessage>.S.ShowMsg("请先使用任意球!");
                    return;
                }
                
                // When the decrement call returns true, the use is logged and the ball loads.
                // Otherwise the ad's callback adds one chance but loads no ball, so the player
                // must click again. In this branch the placement name always resolves to
                // "UseAnyBall"; in the force-ball branch it always resolves to "UseForceBall".
                if (GameData.data.gamingData.AddAnyBallChance(-1)){
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("w_tool_used", "AnyBall");
                    TMonoSingleton<BallMgr>.S.LoadAnyBall();
                }else{
                    CustomExtensions.PlayAd(isAnyBall ? "UseAnyBall" : "UseForceBall", b =>
                    {
                        TSingleton<FloatMessage>.S.ShowMsg("任意球+1");
                        GameData.data.gamingData.AddAnyBallChance(1);
                    }, "Reward0", "MainReward");
                }
            }else{
                if (TMonoSingleton<BallMgr>.S.CanShowForceBall() == false){
                    TSingleton<FloatMessage>.S.ShowMsg("请先使用快活球!");
                    return;
                }
                
                if (GameData.data.gamingData.AddForceBallChance(-1)){
                    TMonoSingleton<BallMgr>.S.LoadForceBall();
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("w_tool_used", "ForceBall");
                }else{
                    CustomExtensions.PlayAd(isAnyBall ? "UseAnyBall" : "UseForceBall", b =>
                    {
                        TSingleton<FloatMessage>.S.ShowMsg("快活球+1");
                        GameData.data.gamingData.AddForceBallChance(1);
                    }, "Reward0", "MainReward");
                }
            }
        }
    }
}

/*
 * Settings screen with music and vibration switches stored through GameData, links to the FAQ,
 * user agreement and privacy pages, a logout entry and the app version. Closing by button or back
 * key goes through CloseSelfPanel, and every close sends OnCreditSettingBack.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class SettingPanel : AbstractPanel
    {
        [SerializeField]
        private Button m_BtnClose;
        [SerializeField]
        private Button m_BtnQA;
        [SerializeField]
        private Button m_BtnUA;
        [SerializeField]
        private Button m_BtnPA;
        [SerializeField]
        private Button m_BtnLogout;
        [SerializeField]
        private Text m_TxtVer;
        [SerializeField]
        private ToggleButton m_ToggleButtonMusic;
        [SerializeField]
        private ToggleButton m_ToggleButtonVibrate;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(OnClickClose);
            m_BtnQA.onClick.AddListener(OnClickQA);
            m_BtnUA.onClick.AddListener(OnClickUA);
            m_BtnPA.onClick.AddListener(OnClickPA);
            m_BtnLogout.onClick.AddListener(OnClickLogout);
            // The toggles take their stored states before this panel's listeners are attached, so
            // this first assignment does not call its change handlers.
            m_ToggleButtonMusic.Toggle.isOn = DataClassHandler<GameData>.data.musicState;
            m_ToggleButtonVibrate.Toggle.isOn = DataClassHandler<GameData>.data.VibrateState;

            m_ToggleButtonMusic.Toggle.onValueChanged.AddListener(OnMusicStateChanged);
            m_ToggleButtonVibrate.Toggle.onValueChanged.AddListener(OnVibrateStateChanged);
        }

        private void OnVibrateStateChanged(bool obj)
        {
            DataClassHandler<GameData>.data.VibrateState = obj;
            // Vibration is also written to PlayerPrefs under BuzzState as 1 or 0; music is stored
            // only on GameData.
            PlayerPrefs.SetInt("BuzzState",DataClassHandler<GameData>.data.VibrateState?1:0);
        }

        private void OnMusicStateChanged(bool obj)
        {
            DataClassHandler<GameData>.data.musicState = obj;
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);

            m_TxtVer.text = Application.version;
        }

        protected override void OnClose()
        {
            base.OnClose();
            // Sent from OnClose, so listeners receive it whichever path closed the panel.
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditSettingBack);
        }

        void OnClickClose()
        {
            CloseSelfPanel();
        }

        void OnClickQA()
        {
            Application.OpenURL(CreditHttpConfig.FAQ);
        }

        void OnClickUA()
        {
            Application.OpenURL(CreditHttpConfig.userAgreement);
        }

        void OnClickPA()
        {
            Application.OpenURL(CreditHttpConfig.privacyAgreement);
        }

        void OnClickLogout()
        {
            TMonoSingleton<UIMgr>.S.OpenTopPanel(CreditUI.CreditLogoutPanel, null);
        }

        public override BackKeyCodeResult OnBackKeyDown()
        {
            // The back key takes the same path as the close button and reports PROCESS_AND_BLOCK.
            OnClickClose();
            return BackKeyCodeResult.PROCESS_AND_BLOCK;
        }
    }
}

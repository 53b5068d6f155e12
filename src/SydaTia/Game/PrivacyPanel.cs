/*
 * Privacy notice panel that shows one of two texts, chosen by the serialized m_PrivacyType, and
 * closes when OK is pressed. The choice is made on every open, so changing the field takes effect
 * the next time the panel opens.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class PrivacyPanel : AbstractPanel {
        
        [SerializeField] private Button m_BtnOk;
        
        [SerializeField] private PrivacyType m_PrivacyType;
        
        [SerializeField]private Text m_TxtGarveren;
        [SerializeField]private Text m_TxtWebeye;
        
        protected override void OnUIInit(){
            base.OnUIInit();
            // The OK button closes the panel directly, with no other handling.
            m_BtnOk.onClick.AddListener(CloseSelfPanel);
        }

        protected override void OnOpen(){
            base.OnOpen();
          
            // Exactly one of the two texts is shown. Any value other than WebEye shows the Garveren
            // text.
            switch (m_PrivacyType)
            {
                case PrivacyType.WebEye:
                    m_TxtWebeye.gameObject.SetActive(true);
                    m_TxtGarveren.gameObject.SetActive(false);
                    break;
                case PrivacyType.Garveren:
                default:
                    m_TxtGarveren.gameObject.SetActive(true);
                    m_TxtWebeye.gameObject.SetActive(false);
                    break;
            }
        }

        protected override void OnClose(){
            base.OnClose();
        }
    }
}

/*
 * Shows one jackpot prize row and lets the player redeem it with collected chips. InitItem must
 * run first: it loads the prize table row and the matching prize data for the id, subscribes to
 * the shared event system, and draws the label and button. A click asks the prize data to request
 * the award and, when that succeeds, deducts the chips locally. A later jackpot-done event
 * carrying this prize's port id calls GetReward on the prize data and redraws. Value-change events
 * only redraw, and OnDestroy unsubscribes both handlers.
 */
namespace SydaTia.Game
{
    using Ixberex;
    using UnityEngine;
    using UnityEngine.UI;

    public class CreditActPrizeItemBase : MonoBehaviour
    {
        [SerializeField] private Image m_Icon;
        [SerializeField] private Text m_Label;
        [SerializeField] private Button m_RequestButton;

        /// <summary>
        /// Null until InitItem runs; OnRequestButtonClick and UpdateUI both return early while it
        /// is null.
        /// </summary>
        private TDCreditPrize m_Prize;
        private CreditJPPrizeData m_Data;

        private void Awake()
        {
            m_RequestButton.onClick.AddListener(OnRequestButtonClick);
        }

        private void OnRequestButtonClick()
        {
            if (m_Prize == null ||
                m_Data == null)
                return;

            // Each prize spends its own pieces: ten, and only when RequestAward succeeds.
            if (m_Prize.id == 1)
            {
                // Id 1 checks the phone-chip total; any other id takes the else branch and checks
                // the coin-chip total.
                if (m_Data.RequestAward(DataClassHandler<CreditJackpotData>.data.m_TotalPhoneChip))
                {
                    DataClassHandler<CreditJackpotData>.data.AddPhoneChips(-10);
                }
            }
            else if (m_Data.RequestAward(DataClassHandler<CreditJackpotData>.data.m_TotalCoinsChip))
            {
                DataClassHandler<CreditJackpotData>.data.AddCoinBagPiece(-10);
            }
        }

        public void InitItem(int id)
        {
            m_Prize = TDCreditPrizeTable.GetData(id);
            // The prize-data collection is indexed directly by the same id, so the id must be a
            // valid key or index there as well as in the prize table.
            m_Data = DataClassHandler<CreditJackpotData>.data.GetCreditJPPrizeDatas()[id];
            // Unregistering before registering keeps repeated InitItem calls from adding the
            // handlers twice.
            TSingleton<EventSystem>.S.UnRegister(CreditEventID.OnJackPotActDone, OnJackpotActDone);
            TSingleton<EventSystem>.S.UnRegister(CreditEventID.OnActValueChanged, OnActValueChanged);
            TSingleton<EventSystem>.S.Register(CreditEventID.OnJackPotActDone, OnJackpotActDone);
            TSingleton<EventSystem>.S.Register(CreditEventID.OnActValueChanged, OnActValueChanged);
            UpdateUI();
        }

        private void OnDestroy()
        {
            // Removes both handlers from the shared event system so it stops calling into this
            // destroyed item.
            TSingleton<EventSystem>.S.UnRegister(CreditEventID.OnJackPotActDone, OnJackpotActDone);
            TSingleton<EventSystem>.S.UnRegister(CreditEventID.OnActValueChanged, OnActValueChanged);
        }

        private void OnActValueChanged(int key, params object[] param)
        {
            UpdateUI();
        }

        private void OnJackpotActDone(int key, params object[] param)
        {
            if (param == null ||
                param.Length == 0)
                return;
            // Every item receives the same broadcast; only the one whose port id equals the first
            // argument claims the reward. A null or empty argument list is ignored.
            if (param[0].ToString() != m_Data.portId) return;
            m_Data.GetReward();
            UpdateUI();
        }

        private void UpdateUI()
        {
            if (m_Prize == null)
                return;
            // Ids other than 1 and 2 draw nothing. A missing label returns before the button state
            // is set. The title is a format string that receives the chip total as a float, and
            // the button unlocks at 10 or more, the amount a redemption deducts: 9 chips leaves it
            // disabled.
            if (m_Prize.id == 1)
            {
                if (m_Label == null)
                    return;

                m_Label.text = string.Format(m_Prize.title, (float)DataClassHandler<CreditJackpotData>.data.m_TotalPhoneChip);
                m_RequestButton.interactable = DataClassHandler<CreditJackpotData>.data.m_TotalPhoneChip >= 10;
            }
            if (m_Prize.id == 2)
            {
                if (m_Label == null)
                    return;

                m_Label.text = string.Format(m_Prize.title, (float)DataClassHandler<CreditJackpotData>.data.m_TotalCoinsChip);
                m_RequestButton.interactable = DataClassHandler<CreditJackpotData>.data.m_TotalCoinsChip >= 10;
            }
        }
    }
}

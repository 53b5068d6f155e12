/*
 * Slot-machine reel logic. SlotMgr allocates one resource loader and hands it to every
 * SlotContainer, and each container fills a sprite and a price per TDSlotTable row. Draw picks a
 * row from stored progress counters and sends every reel to that row's pos, so all reels settle on
 * one result, which curConf then exposes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using Ixberex;

namespace SydaTia.Game
{
    public class SlotContainer : MonoBehaviour
    {
        /// <summary>
        /// Both arrays are indexed by TDSlotTable row, so each needs at least TDSlotTable.count
        /// elements.
        /// </summary>
        [SerializeField]
        private Image[] m_Imgs;
        [SerializeField]
        private Text[] m_TxtPrices;

        private ResLoader m_Loader;
        public void Init(ResLoader loader)
        {
            m_Loader = loader;
            InitItem();
        }

        public void InitItem()
        {
            transform.SetLocalY(Ixberex.RandomHelper.Range(-710, 650));
            for (int i = 0; i < TDSlotTable.count; i++)
            {
                // Type 1 rows get the red-packet sprite and any other type gets the coin sprite.
                // The same type test adds a suffix to the price text.
                m_Imgs[i].sprite = m_Loader.FindSprite("SlotPanelSpritesData", TDSlotTable.GetData(i).type == 1 ? "SlotPanel_Redpacket" : "SlotPanel_coin");
                m_Imgs[i].SetNativeSize();
                m_TxtPrices[i].text = TDSlotTable.GetData(i).value.ToString() + (TDSlotTable.GetData(i).type == 1 ? "元" : "");
            }
        }
        private float startY = 750;
        public int rollCount = 5;
        public float speed1 = 0.8f;
        public float speed = 2f;
        /// <summary>
        /// Kills earlier tweens and runs rollCount linear passes from startY down to -710. Once
        /// those finish, it restarts from startY and eases to tarPos. With the defaults that is 5 ×
        /// 0.8 = 4 s of spinning and then a 2 s stop.
        /// </summary>
        public void Run(float tarPos)
        {
            transform.SetLocalY(startY);
            transform.DOKill();
            transform.DOLocalMoveY(-710, speed1).SetEase(Ease.Linear).SetLoops(rollCount).OnComplete(delegate() {
                transform.SetLocalY(startY);
                transform.DOLocalMoveY(tarPos, speed).SetEase(Ease.OutQuad);
            });
        }

    }
    public class SlotMgr : TMonoSingleton<SlotMgr>
    {
        [SerializeField]
        private List<SlotContainer> m_Slots;

        private TDSlot m_conf;
        public TDSlot curConf
        {
            get { return m_conf; }
        }

        private ResLoader m_Loader;
        public void Init()
        {
            m_Loader = ResLoader.Allocate(this.GetType().ToString());
            m_Slots.ForEach(delegate (SlotContainer slot) { slot.Init(m_Loader); });
        }

        public void Draw(int type)
        {
            int tar =GetTar(type);
            m_conf = TDSlotTable.GetData(tar);
            m_Slots.ForEach(delegate (SlotContainer slot) { slot.Run(m_conf.pos); });
        }
        /// <summary>
        /// Returns the first row whose coin, sign-count and day thresholds are all exceeded and
        /// whose "signdraw_" counter allows another win. A limit of -1 means unlimited. With limit
        /// 3 the row wins three draws and is then passed over. If no row qualifies it falls back to
        /// row 6.
        /// </summary>
        private int GetTar(int type = 2)
        {
            // The install-time preference must hold a parseable date. Days counts whole days
            // elapsed since then.
            int days = (DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("game_first_install_time_9999"))).Days;

            for (int i = 0; i < TDSlotTable.count; i++)
            {
                // Type 2 ignores the rows. It returns row 4 when points exceed 350000 and
                // otherwise falls through to row 6.
                if (type == 2)
                {
                    if (int.Parse(DataClassHandler<CreditLocalData>.data.strPt) > 350000)
                    {
                        return 4;
                    }continue;               
                }
                if (int.Parse(DataClassHandler<CreditLocalData>.data.strPt) > TDSlotTable.GetData(i).tarCoin && DataClassHandler<CreditLocalData>.data.signData.signCount > TDSlotTable.GetData(i).tarDay && days > TDSlotTable.GetData(i).tarDay)
                {
                    if (!PlayerPrefs.HasKey("signdraw_" + i))
                    {
                        PlayerPrefs.SetInt("signdraw_" + i, 1);
                        return i;
                    }
                    if (TDSlotTable.GetData(i).limit == -1)
                    {
                        return i;
                    }
                    if (PlayerPrefs.GetInt("signdraw_" + i) < TDSlotTable.GetData(i).limit)
                    {
                        PlayerPrefs.SetInt("signdraw_" + i, PlayerPrefs.GetInt("signdraw_" + i) + 1);
                        return i;
                    }                   
                }

            }
            return 6;
        }

    }
}

/*
 * Hosts world-space pop coins. On init it publishes itself through the static S and registers the
 * serialized coin as the "PopCoin" pool template. AllocateCoin takes an instance from that pool,
 * parents it beside the template, resets its transform and starts its show animation.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
	public class WorldUIPanel : AbstractPanel 
	{

        [SerializeField] private WorldUI_PopCoin m_Coin;

        public static WorldUIPanel S;
        protected override void OnUIInit()
        {


            S = this;           
           
            GameObjectPoolMgr.S.AddPool("PopCoin", m_Coin.gameObject, -1, 5);
            
        }

        public WorldUI_PopCoin AllocateCoin(Vector3 localPos,int count)
        {
            var go = GameObjectPoolMgr.S.Allocate("PopCoin");
            go.transform.parent = m_Coin.transform.parent;
            go.transform.localScale = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
            go.transform.localPosition = localPos;

            var handler = go.GetComponent<WorldUI_PopCoin>();
            handler.Show(count);

            return handler;
        }

        public void HideCoin(WorldUI_PopCoin handler)
        {
            handler.Hide();
        }

    }

}

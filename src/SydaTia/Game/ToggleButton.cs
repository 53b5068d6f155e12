/*
 * Switch widget that slides a bar to x = 25 when its Toggle is on and to -25 when it is off, and
 * forwards each change through EventHandler.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class ToggleButton : MonoBehaviour
    {
        [SerializeField]
        private Toggle m_Toggle;
        [SerializeField]
        private Transform m_Bar;
        public Toggle Toggle { get => m_Toggle; set => m_Toggle = value; }

        public event Action<bool> EventHandler;
        private void Awake()
        {
            // Awake snaps the bar to the current state with no tween; later changes move it over
            // 0.15 seconds.
            var temp = m_Bar.transform.localPosition;
            temp.x = Toggle.isOn ? 25 : -25;
            m_Bar.transform.localPosition = temp;
            m_Toggle.onValueChanged.AddListener((bool ison) =>
            {
                m_Bar.DOLocalMoveX(ison ? 25 : -25, 0.15f);
                EventHandler?.Invoke(ison);
            });
        }
    }
}

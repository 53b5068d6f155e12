/*
 * Tutorial pointer. The hand, point and line images start hidden. Show reveals them, plays the
 * hand's frame animation and tweens the hand down to y -200, restarting endlessly. Hide kills that
 * tween and puts the hand back where Show found it.
 */
using UnityEngine;
using Ixberex;
using UnityEngine.UI;
using DG.Tweening;

namespace SydaTia.Game
{
    public class GuideHandler : WorldUIBindPos
    {
        [SerializeField] private ImageFrameAnim m_Hand;
        [SerializeField] private Image m_HandImg;
        [SerializeField] private Image m_Point;
        [SerializeField] private Image m_Line;

        private Vector3 m_InitPos;
        private void Awake()
        {
            m_Hand.gameObject.SetActive(false);
            m_Point.gameObject.SetActive(false);
            m_Line.gameObject.SetActive(false);
        }

        public void Show()
        {
            m_Hand.gameObject.SetActive(true);
            // This is captured before the tween starts so Hide can restore it. A Hide with no
            // earlier Show restores the zero vector.
            m_InitPos = m_Hand.transform.localPosition;
            m_Hand.Play(false);

            m_Point.gameObject.SetActive(true);
            m_Line.gameObject.SetActive(true);
            m_Hand.transform.DOLocalMoveY(-200, 1f).SetLoops(-1,LoopType.Restart);
        }

        public void Hide()
        {

            m_Hand.transform.DOKill();
            m_Hand.transform.localPosition = m_InitPos;
            m_Hand.gameObject.SetActive(false);
            m_Point.gameObject.SetActive(false);
            m_Line.gameObject.SetActive(false);
        }

        private void OnHandClick(bool rev)
        {
        }
    }
}

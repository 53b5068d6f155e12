/*
 * In-game HUD showing the current score, best score, chapter numbers, level progress slider and
 * star row. OnUIInit initializes BallMgr. Each open registers the level-up, score and exp events,
 * then fills every field. The star row turns the chapter into stars per thousand chapters and
 * rewrites the level texts as the remainder.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class GamingPanel : AbstractPanel
    {
        [SerializeField] private Button m_BtnRetry;
        [SerializeField] private Text m_TxtCurLevel;
        [SerializeField] private Text m_TxtTarLevel;
        [SerializeField] private Text m_TxtCurScore;
        [SerializeField] private Text m_TxtBestScore;

        [SerializeField] private GameBallBtn m_AnyBallBtn;
        [SerializeField] private GameBallBtn m_ForceBallBtn;

        [SerializeField] private Slider m_SldProgress;

        [SerializeField] Image[] m_ArrImages;

        protected override void OnUIInit()
        {
            base.OnUIInit();

            TMonoSingleton<BallMgr>.S.Init();
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            RegisterEvent(EventID.OnLevelUp, OnLevelUp);
            RegisterEvent(EventID.OnScoreChange, OnScoreChange);
            RegisterEvent(EventID.OnExpChange, OnExpChange);
            
            InitUI();
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        private void OnLevelUp(int key, params object[] args)
        {
            m_TxtCurLevel.text = GameData.data.gamingData.chapter.ToString();
            m_TxtTarLevel.text = (GameData.data.gamingData.chapter + 1).ToString();
            // The slider shows progressScore as a fraction of LEVEL_EXP. For example, it reads 0.5
            // when progressScore is half of LEVEL_EXP.
            m_SldProgress.value = GameData.data.gamingData.progressScore / (float)Define.LEVEL_EXP;

            // UpdateStar overwrites the two level texts that were just set.
            UpdateStar(GameData.data.gamingData.chapter);
            
            // The level pass panel opens only if all of these hold: the game is not over, the
            // channel is not taptap, tasks are not closed, and the top panel is not LevelPassPanel.
            if (TMonoSingleton<BallMgr>.S.isGameOver == false && 
                CustomExtensions.GetSDKChannel().Equals("taptap") == false &&
                TSingleton<CreditRemoteConfMgr>.S.taskCloseHandler.isCloseTask == false &&
                TMonoSingleton<UIMgr>.S.FindTopPanel<int>() != (int)UIID.LevelPassPanel)
            {
                TMonoSingleton<UIMgr>.S.OpenPanel(UIID.LevelPassPanel);
            }
        }

        private void OnScoreChange(int key, params object[] args)
        {
            m_TxtCurScore.text = $"得分: {GameData.data.gamingData.score}";
            m_TxtBestScore.text = $"记录: {GameData.data.gamingData.bestScore}";
        }

        void OnExpChange(int key, params object[] args)
        {
            m_SldProgress.value = GameData.data.gamingData.progressScore / (float)Define.LEVEL_EXP;
        }

        void InitUI()
        {
            m_TxtCurScore.text = $"得分: {GameData.data.gamingData.score}";
            m_TxtBestScore.text = $"记录: {GameData.data.gamingData.bestScore}";
            m_TxtCurLevel.text = GameData.data.gamingData.chapter.ToString();
            m_TxtTarLevel.text = (GameData.data.gamingData.chapter + 1).ToString();
            m_SldProgress.value = GameData.data.gamingData.progressScore / (float)Define.LEVEL_EXP;

            UpdateStar(GameData.data.gamingData.chapter);
        }

        void UpdateStar(int level)
        {
            // One star per full thousand chapters. For chapter 2345, starCount is 2: the texts
            // show 345 and 346, and the first two images get the lit sprite. If starCount exceeds
            // the array length, every image is lit.
            int starCount = (int) (level * 0.001f);

            for (int i = 0; i < m_ArrImages.Length; i++)
            {
                // These texts are rewritten with the same values on each pass. With an empty image
                // array they keep the raw chapter numbers set earlier.
                m_TxtCurLevel.text = (GameData.data.gamingData.chapter - starCount * 1000).ToString();
                m_TxtTarLevel.text = (GameData.data.gamingData.chapter + 1 - starCount * 1000).ToString();
                if (starCount > i)
                {
                    m_ArrImages[i].sprite = FindSprite("MainGame_star_liang");
                }
                else
                {
                    m_ArrImages[i].sprite = FindSprite("MainGame_star_di");
                }
            }
        }
    }
}

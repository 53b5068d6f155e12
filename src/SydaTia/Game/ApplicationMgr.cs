/*
 * Fills the startup hooks of AbstractApplicationMgr. It caps the frame rate and sets up DOTween
 * and the SDK, keeps the screen awake, and then shows a splash ad and starts platform login. The
 * login callback starts the game manager.
 */
using UnityEngine;
using DG.Tweening;
using Ixberex;
using System;

namespace SydaTia.Game
{
    [TMonoSingletonAttribute("[App]/ApplicationMgr")]
    public class ApplicationMgr : AbstractApplicationMgr<ApplicationMgr>
    {
        protected override void InitThirdLibConfig()
        {
            Application.targetFrameRate = 60;
            // vSync is turned off because Unity ignores targetFrameRate while vSync is on.
            QualitySettings.vSyncCount = 0;

            DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
            DOTween.defaultEaseType = Ease.Linear;
            SDKMgr.S.Init();
        }

        protected override void InitAppEnvironment()
        {
            //常亮
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        protected override void StartGame()
        {
            AdsMgr.S.ShowSpalshAD(String.Empty);
          
            // Game setup is deferred until this login callback runs.
            TMonoSingleton<PlatformLoginMgr>.S.InitPlatformLogin(OnPlatformLoginFinish);
        }

        void OnPlatformLoginFinish()
        {
            GameMgr.S.InitGameMgr();
        }
    }
}

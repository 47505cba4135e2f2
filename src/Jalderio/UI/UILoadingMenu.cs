/*
 * Covers a scene load. StartFakeLoading makes the menu visible and queues an action that the next
 * Update runs once. When LevelManager's pending scene load reports done, a timer of
 * fakeLoadingDuration starts and the canvas fades out; the menu then deactivates itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GameBasic;
using GameBasic.UI;

namespace Jalderio.UI
{
    public class UILoadingMenu : Menu
    {
        public const float startLoadingValve = 0.2f;

        [Header("UILoadingMenu")]
        public Text loadingText;
        public float fakeLoadingDuration = 1f;

        private TimeCounter fakeLoadintTimer =new TimeCounter();

        private Action loadingProcess;

        private LevelManager _LevelManager;
        private float _CurrentAlpha;
        private bool isDone;
        private void OnEnable()
        {
            GameResInfo.instance.LocalizeImpl();
            AudioManager.instance.PlayUILoading();
            _LevelManager = LevelManager.instance;
            // Cleared on each enable so that a timer left at its target from an earlier load
            // cannot hide the menu before a new fade has run.
            isDone  = false;
        }
    
        protected override void Update()
        {
            base.Update();

            if (fakeLoadintTimer.HasTarget() && !fakeLoadintTimer.ReachTarget())
            {
                fakeLoadintTimer.Update();
                // Alpha falls as the timer completes: a Completion of 0.25 gives an alpha of 0.75.
                _CurrentAlpha = 1f - fakeLoadintTimer.Completion;
                canvasGroup.alpha = _CurrentAlpha;
                isDone = true;
            }
            if (fakeLoadintTimer.ReachTarget()  && isDone)
            {
                    gameObject.SetActive(false);
            }
            if (loadingProcess != null)
            {
                loadingProcess();
                loadingProcess = null;
            }
            
            if (_LevelManager.sceneLoadOperation != null)
            {
                UIMain.instance.uiFPS.debugText = "LoadLeveName: " + this.name + "\n载入是否完成:" + _LevelManager.sceneLoadOperation.isDone;

                if (_LevelManager.sceneLoadOperation.isDone)
                {
                    // Clearing the operation makes the fade start only once per load.
                    _LevelManager.sceneLoadOperation = null;
                    fakeLoadintTimer.SetTarget(fakeLoadingDuration);
                    fakeLoadintTimer.Start();
                }
            }
        }

        public void StartFakeLoading(Action loadingProcess)
        {
            this.loadingProcess = loadingProcess;
            SetVisible(true);
        }
    }
}

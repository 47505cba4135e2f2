/*
 * Offers the normal or challenge choice without any level details. Awake wires each button to its
 * callback field, which is read at click time, so callbacks set later still fire and unassigned
 * ones are skipped. ShowNormal and ShowChallenge both hide or show the button's whole GameObject.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GameBasic;
using GameBasic.UI;

namespace Jalderio.UI
{
    public class UILevelDifficultyPopup : Menu
    {
        [Header("Object Reference")]
        public Button btnNormal;
        public Button btnChallenge;

        // 事件 : 點選開始正常難度
        public Action onNormalClick;
        // 事件 : 點選開始挑戰難度
        public Action onChallengeClick;

        protected override void Awake()
        {
            base.Awake();

            
            btnNormal.onClick.AddListener(() => Call(onNormalClick));
            btnChallenge.onClick.AddListener(() => Call(onChallengeClick));
        }

        // 執行 arg : 事件 action
        private void Call(Action act)
        {
            if (act != null)
            {
                act();
            }
        }

        // 顯示/隱藏 arg : 按鈕 btn ; 顯示/隱藏 show
        public void ShowButton(Button btn, bool show)
        {
            btn.gameObject.SetActive(show);
        }

        // 顯示普通難度按鈕
        public void ShowNormal(bool show)
        {
            ShowButton(btnNormal, show);
        }

        // 顯示挑戰難度按鈕
        public void ShowChallenge(bool show)
        {
            // Unlike UILevelDifficulty.ShowChallenge, false removes the button instead of greying
            // it.
            ShowButton(btnChallenge, show);
        }
    }
}

/*
 * Each frame, pressing the X key pops up the quit-game menu prefab through the root menu manager.
 */
using UnityEngine;
using Jalderio.UI;
using GameBasic.UI;

public class MonitorAndroidEsc : MonoBehaviour
{

    public UIQuitGame _PFUIQuitGameMenu;

    void Update()
    {
        //按下X键时弹出退出游戏菜单
        if (Input.GetKeyDown(KeyCode.X))
        {
            MenuManager.Root.Popup<UIQuitGame>(_PFUIQuitGameMenu);
        }
    }
}

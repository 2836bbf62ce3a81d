/*
 * Polls keys whenever its owner calls Update. The arrow keys double or halve Time.timeScale
 * without bounds, Escape clears the loading panel and asks Lua for quit confirmation, and F7 logs
 * in again.
 */
using UnityEngine;

public class InputCtrler
{
    public InputCtrler()
    {
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            Time.timeScale *= 2;
        }

        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            Time.timeScale *= 0.5f;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CommonUi.DestroyWaitLoadingPanel();
            LuaCall.CallFunc("ApplicationQuitConfirm.Show");
        }

        if (Input.GetKeyDown(KeyCode.F7))
        {
            LoginMgr.instance.Relogin();
        }
    }
}

/*
 * Runs the death screen. On Start it backs up the current difficulty into ResMgr.diffBak unless a
 * backup already exists, fades in over two seconds, then waits for a click or key. After that it
 * closes the boss health bar. When ResMgr.autoLoadIndex is set, it asks whether to load the latest
 * save; a refusal, or no save at all, destroys the screen and loads the Login scene. A static
 * counter kept across deaths offers a lower difficulty on every third accepted load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIF_Die : MonoBehaviour
{
    static int _deathCount = 0;
    void Start()
    {
        // Only the first death since the backup was cleared records it, so the difficulty in force
        // before any lowering is kept.
        if (ResMgr.diffBak == DC.InValid)
        {
            ResMgr.diffBak = ResMgr.difficulty;
        }
        gameObject.AddComponent<UIF_Fade>().FadeIn(Const.WhiteHya, 2f);
        StartCoroutine(WaitInput());
    }

    IEnumerator WaitInput()
    {
        // Real-time wait, so it runs even if Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(2f);
        yield return new WaitUntil(() =>
        {
            return Input.GetMouseButtonDown(0) || Input.anyKey;
        });
        ResMgr.UI_BossHpBar.Close();
        if (ResMgr.autoLoadIndex >= 0)
        {
            ResMgr.MsgBox("是否读取最近的存档？", AutoLoad, () =>
            {
                Destroy(gameObject);
                SceneManager.LoadScene("Login");
            });
        }
        else
        {
            Destroy(gameObject);
            SceneManager.LoadScene("Login");
        }
    }

    void AutoLoad()
    {
        // Counts 1, 2, 3; the third accepted load prompts for lower difficulty and resets to 0.
        // Declining the prompt still loads normally.
        _deathCount++;
        if (_deathCount > 2)
        {
            ResMgr.MsgBox("当前难度似乎太高了，\n是否降低难度挑战？", DecDCLevelLoad, NormalLoad);
            _deathCount = 0; 
        }
        else
        {
            NormalLoad();
        }
    }

    void NormalLoad()
    {
        ResMgr.UI_Cartain.TakeOn(() =>
        {
            Destroy(gameObject);
            Record.View vv = Record.LoadView();
            Record.Load(ResMgr.autoLoadIndex, vv.m_Nodes[ResMgr.autoLoadIndex]);
            ResMgr.difficulty = ResMgr.diffBak;
        });
    }

    void DecDCLevelLoad()
    {
        ResMgr.UI_Cartain.TakeOn(() =>
        {
            Destroy(gameObject);
            Record.View vv = Record.LoadView();
            Record.Load(ResMgr.autoLoadIndex, vv.m_Nodes[ResMgr.autoLoadIndex]);
            ResMgr.difficulty = ResMgr.diffBak;
            // Lowers from the restored level, then stores the lowered level as the new backup, so
            // later loads keep it.
            ResMgr.DecDCLevel();
            ResMgr.diffBak = ResMgr.difficulty;
        });
    }
}

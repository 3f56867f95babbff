/*
 * Runs the difficulty-selection panel, where four child buttons named Easy, Normal, Hard and
 * Inferno each start a new game at the matching DC value. A game starts either from a click or
 * from the OK or interact button on the current selection. Starting input is ignored until
 * DelayActive sets _bMenuShow, and NewGame clears the flag again, so each shown menu starts at
 * most one game. Starting fades the panel to white over 1.2 s, then calls ResMgr.OnNewGame and
 * loads scene build index 1, while cancel returns to the login panel instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIF_DCLevel : MonoBehaviour
{
    private Button _infernoBtn;
    /// <summary>
    /// True only while the menu accepts a start; it gates NewGame and the confirm and navigation
    /// input in Update.
    /// </summary>
    private bool _bMenuShow;

    private void Start()
    {
        Transform t = transform;
        Button easy = t.Find("Easy").GetComponent<Button>();
        easy.onClick.AddListener(Easy);
        t.Find("Normal").GetComponent<Button>().onClick.AddListener(PuTong);
        t.Find("Hard").GetComponent<Button>().onClick.AddListener(Hard);
        _infernoBtn = t.Find("Inferno").GetComponent<Button>();
        _infernoBtn.onClick.AddListener(Inferno);
        _bMenuShow = false;
        StartCoroutine(DelayActive(easy.gameObject));
    }

    /// <summary>
    /// Clears the selection, then waits one frame, then waits until the button is active in the
    /// hierarchy, then waits 0.24 s more in scaled time before selecting it and enabling input.
    /// </summary>
    IEnumerator DelayActive( GameObject go)
    {
        BaseFun.SetActiveGO(null);
        yield return null;
        yield return new WaitUntil(() =>
        {
            return go.activeInHierarchy;
        });
        BaseFun.SetActiveGO(null);
        yield return new WaitForSeconds(0.24f);
        BaseFun.SetActiveGO(go);
        _bMenuShow = true;
    }

    public void Show()
    {
        ResMgr.UI_Cartain.TakeOff();
    }

    void Easy()
    {
        NewGame(DC.Easy);
    }

    void PuTong()
    {
        NewGame(DC.Normal);
    }

    void Hard()
    {
        NewGame(DC.Hard);
    }

    void Inferno()
    {
        NewGame(DC.Inferno);
    }

    void ReturnLogin()
    {
        ResMgr.UI_Cartain.TakeOn(() =>
        {
            Destroy(gameObject);
            UIF_Login login = null;
            ResMgr.InitPanel(ResPath.UI_PanelPath_Login, ref login);
            login.SelItem(0);
        });
    }

    void NewGame(DC dc)
    {
        if (_bMenuShow)
        {
            GameObject selectedGameObject = BaseFun.GetActiveGO();
            if (selectedGameObject)
            {
                selectedGameObject.GetComponent<Animator>().SetBool("Clicked", true);
                selectedGameObject.GetComponent<Animator>().SetTrigger("Pressed");
            }
            // This fade hides the panel before its callback sets up the new game and loads the
            // scene.
            gameObject.AddComponent<UIF_Fade>().FadeOut(Color.white, 1.2f, () =>
            {
                ResMgr.OnNewGame(dc);
                SceneManager.LoadScene(1);
            });
            _bMenuShow = false;
        }
    }

    private void Update()
    {
        GameObject go = BaseFun.GetActiveGO();
        // This check runs before the _bMenuShow gate, so even during the startup delay any
        // selection outside the four buttons is reset to Easy.
        if (go == null ||
            (go.name != "Easy" && go.name != "Normal" && go.name != "Hard" && go.name != "Inferno"))
        {
            BaseFun.SetActiveGO(transform.Find("Easy").gameObject);
        }
        // Cancel is also checked before the gate, so it works while the menu is still locked.
        if (Input.GetButtonDown("UI返回") || Input.GetButtonDown("Cancel"))
        {
            ReturnLogin();
        }

        if (!_bMenuShow)
        {
            return;
        }
        if (Input.GetButtonDown("OK") || Input.GetButtonDown("交互"))
        {
            go = BaseFun.GetActiveGO();
            string n = go.name;
            if (n == "Easy")
            {
                NewGame(DC.Easy);
            }
            else if (n == "Normal")
            {
                NewGame(DC.Normal);
            }
            else if (n == "Hard")
            {
                NewGame(DC.Hard);
            }
            else if (n == "Inferno")
            {
                NewGame(DC.Inferno);
            }
        }
        else if (JoyHelper.AxisPosClicked("UI纵向选择") || Input.GetKeyDown(KeyCode.UpArrow))
        {
            BaseFun.NavUp();
        }
        else if (JoyHelper.AxisNegClicked("UI纵向选择") || Input.GetKeyDown(KeyCode.DownArrow))
        {
            BaseFun.NavDown();
        }
    }
}

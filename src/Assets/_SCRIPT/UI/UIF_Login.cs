/*
 * Drives a four-button login menu (new, load, settings, quit) by mouse or by OK/interact and
 * up/down input, keeping _sel in step with the event system's active object. New Game fades the
 * curtain on, then destroys the panel and shows the difficulty panel. Load and Settings destroy
 * the panel at once; on return, Reopen rebuilds it with their own item selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIF_Login : MonoBehaviour
{
    private Button[] _items;
    private int _sel;
    private bool _bBusy;

    private void Awake()
    {
        Transform t = transform;
        _items = new Button[]
        {
            t.Find("Menu/New").GetComponent<Button>(),
            t.Find("Menu/Load").GetComponent<Button>(),
            t.Find("Menu/Setting").GetComponent<Button>(),
            t.Find("Menu/Quit").GetComponent<Button>()
        };
        _items[0].onClick.AddListener(NewGame);
        _items[1].onClick.AddListener(LoadGame);
        _items[2].onClick.AddListener(Setting);
        _items[3].onClick.AddListener(Quit);
    }

    private void Start()
    {
        //从其他界面返回时幕布还是黑的
        UIF_Curtain curtain = ResMgr.UI_Cartain;
        if (curtain.curColor.a > 0)
        {
            curtain.TakeOff(null);
        }
        SelItem(_sel);
    }

    public void SelItem(int idx)
    {
        _sel = Mathf.Clamp(idx, 0, _items.Length - 1);
        BaseFun.SetActiveGO(_items[_sel].gameObject);
    }

    void NewGame()
    {
        if (_bBusy)
        {
            return;
        }
        // _bBusy blocks every other action and Update's input while the curtain closes, so a
        // second press can't start the fade again.
        _bBusy = true;
        ResMgr.UI_Cartain.TakeOn(() =>
        {
            Destroy(gameObject);
            ResMgr.UI_DCLevel.Show();
        });
    }

    void LoadGame()
    {
        if (_bBusy)
        {
            return;
        }
        Destroy(gameObject);
        ResMgr.UI_Record.Load(0, () => { Reopen(1); });
    }

    void Setting()
    {
        if (_bBusy)
        {
            return;
        }
        Destroy(gameObject);
        ResMgr.UI_MainSys.OnLoginShow(() => { Reopen(2); });
    }

    void Quit()
    {
        if (_bBusy)
        {
            return;
        }
        Application.Quit();
    }

    static void Reopen(int sel)
    {
        UIF_Login login = null;
        // The panel is rebuilt from its resource path because the old one was destroyed; InitPanel
        // fills login through ref.
        ResMgr.InitPanel(ResPath.UI_PanelPath_Login, ref login);
        login.SelItem(sel);
    }

    private void Update()
    {
        if (_bBusy)
        {
            return;
        }

        GameObject go = BaseFun.GetActiveGO();
        int idx = System.Array.FindIndex(_items, b => b.gameObject == go);
        // When the active object is not one of the four buttons, focus is put back on the last
        // selected item.
        if (idx < 0)
        {
            SelItem(_sel);
        }
        else
        {
            _sel = idx;
        }

        if (Input.GetButtonDown("OK") || Input.GetButtonDown("交互"))
        {
            _items[_sel].onClick.Invoke();
        }
        else if (JoyHelper.AxisPosClicked("UI纵向选择") || Input.GetKeyDown(KeyCode.UpArrow))
        {
            // Adding the length before the modulo wraps upward from 0 to 3 rather than giving -1.
            SelItem((_sel + _items.Length - 1) % _items.Length);
        }
        else if (JoyHelper.AxisNegClicked("UI纵向选择") || Input.GetKeyDown(KeyCode.DownArrow))
        {
            SelItem((_sel + 1) % _items.Length);
        }
    }
}

/*
 * Lists the save slots and lets the player load or save one, depending on whether Load or Save was
 * called. Both entry points set the mode and call Init, which builds one row per slot up to
 * Record.View.MAX from Record.LoadView, wraps each row in an ItemButton carrying a Param, and
 * selects a starting row. Selecting a row (OnItemSelected) stores its Param in _param, which
 * OnSubmit then acts on. While _mb holds a live message box, line movement, submit and going back
 * are all ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIF_Record : EscCloseBase{
    System.Action _closeFun;
    Transform _refTop;
    Transform _refBottom;
    Transform _template;
    UIF_MsgBox _mb;
    ScrollRect _sr;
    bool _isLoad;

    int _sel;
    List<ItemButton> _btns = new List<ItemButton>();
    Param _param;
    public class Param {
        public int index;
        public Record.VNode data;
    }

    /// <summary>
    /// A positive fadeDur lifts the curtain first; closeFun is kept and run later by OnClose.
    /// </summary>
    public void Load(float fadeDur = 0, System.Action closeFun = null) {
        _isLoad = true;
        if(fadeDur > 0) {
            ResMgr.UI_Cartain.TakeOff();
        }
        _closeFun = closeFun;
        Init(true,0);
    }

    public void Save() {
        _isLoad = false;
        Init(false,0);
    }

    protected override void OnClose() {
        if (null != _closeFun) {
            _closeFun.Invoke();
        }
        base.OnClose();
    }

    void Init(bool bLoad, int sel) {
        var tr = transform;
        _isLoad = bLoad;
        var title = bLoad? "读取" : "存储";
        tr.Find("Title").GetComponentInChildren<Text>().text = title;
        tr.Find("OPTips").GetComponent<AutoTips>().SetTip(1,title);
        _sr = tr.Find("Scroll View").GetComponent<ScrollRect>();
        _refTop = _sr.viewport.transform.Find("RefTop");
        _refBottom = _sr.viewport.transform.Find("RefBottom");
        var content = _sr.content.transform;
        // The content's third child is taken once as the row template. It is moved out of content
        // and hidden, so it is not counted as a slot and can be cloned.
        if(null == _template) {
            _template = content.GetChild(2);
            _template.SetParent(content.parent);
            _template.gameObject.SetActive(false);
        }

        var records = Record.LoadView();
        for (int index = 0; index < Record.View.MAX; ++index) {
            Transform item = null;
            // Rows that already exist are reused. New clones are placed 150 units apart, so index
            // 5 sits at y = -750.
            if (index < content.childCount) {
                item = content.GetChild(index);
            } else {
                item = Instantiate(_template,content,false);
                item.localPosition = new Vector3(0,index*-150,0);
                item.name = "Item"+index;
                item.gameObject.SetActive(true);
            }
            Record.VNode node = null;
            if(null != records) {
                // Slot nodes are read by the same index as the row; if LoadView returned null,
                // every row shows as empty.
                node = records.m_Nodes[index];
            }
            InitItemByData(index,item,node);

            var button = item.GetComponent<Button>();
            // The Param links the button to its slot index and node, and OnItemSelected reads it
            // back through btn.data.
            var btn = ItemButton.Get(button, new Param { index = index, data = node });
            _btns.Add(btn);
        }
        Show();
        _sel = sel;
        _btns[sel].OnSelect(true);
    }

    void InitItemByData(int index, Transform panel, Record.VNode data) {
        // D3 pads the slot number to three digits, so 7 becomes "007".
        panel.Find("Title").GetComponent<Text>().text = string.Format("{0:D3}",index);
        // A slot counts as filled only when its node exists and is flagged valid.
        var haveData = (null != data) && data.valid;
        if (haveData) {
            // The stored image bytes are decoded into a texture the size of a capture, and the
            // sprite covers the whole texture.
            var texture = new Texture2D(Const.CAPTURE_WIDTH, Const.CAPTURE_HEIGHT, TextureFormat.RGB24, false);
            texture.LoadImage(data.imageData);
            var coords = new Rect(0f, 0f, Const.CAPTURE_WIDTH, Const.CAPTURE_HEIGHT);
            panel.Find("Image").GetComponent<Image>().sprite = Sprite.Create(texture,coords, Vector2.zero);
            panel.Find("Title/Difficulty").GetComponent<Text>().text = BaseFun.DifficultyRichString(data.m_dc);
        }else {
            panel.Find("Title/Difficulty").GetComponent<Text>().text = string.Empty;
        }
        var info = haveData ? string.Format("{0}  <color=#FFD849>【{1}】</color>", BaseFun.RecordTime(data.m_SaveTime), data.m_SceneName) : string.Empty;
        panel.Find("Info").GetComponent<Text>().text = info;

        var Money = haveData ? data.m_Money : 0;
        panel.Find("Money").GetComponentInChildren<Text>().text = string.Format("{0}", Money);

        // The four children of Info are the party head slots, filled in order from actors 1 to 4.
        ShowHead(panel.Find("Info").GetChild(0), haveData, haveData ? data.m_Actor1ShowID : 0, haveData ? data.m_Actor1Level : 0);
        ShowHead(panel.Find("Info").GetChild(1), haveData, haveData ? data.m_Actor2ShowID : 0, haveData ? data.m_Actor2Level : 0);
        ShowHead(panel.Find("Info").GetChild(2), haveData, haveData ? data.m_Actor3ShowID : 0, haveData ? data.m_Actor3Level : 0);
        ShowHead(panel.Find("Info").GetChild(3), haveData, haveData ? data.m_Actor4ShowID : 0, haveData ? data.m_Actor4Level : 0);
    }

    void ShowHead(Transform tr, bool bShow, int id, int level) {
        // A head is hidden when there is no data or the id is not positive. If QueryPlayerShow
        // finds nothing, the head stays active and keeps its earlier sprite and text.
        if (bShow && id > 0) {
            tr.gameObject.SetActive(true);
            var gobj = ResMgr.QueryPlayerShow(id);
            if (gobj) {
                var role = gobj.GetComponent<Role>();
                tr.GetComponent<Image>().sprite = role.data.smallHead;
                tr.GetChild(0).GetComponent<Text>().text = "等级:"+level.ToString();
            }
        } else {
            tr.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Writes the selected slot, pops one entry from ResMgr.escStack, then rebuilds the list in the
    /// same mode with the saved slot selected.
    /// </summary>
    void SaveRecord() {
        Record.Save(_param.index);
        ResMgr.escStack.Pop();
        Init(_isLoad, _param.index);
    }

    void OnItemSelected(ItemButton btn) {
        // Until a row has been selected, _param is null and OnSubmit does nothing.
        _param = btn.data as Param;
        _sel = _param.index;
        if (_refTop && _refBottom) {
            BaseFun.ScrollPanelBySelect(_sr.content, btn.gameObject.transform, _refTop, _refBottom);
        }
    }

    public override void OnLineUp() {
        if (_mb) {
            return;
        }
        // Clamped, not wrapped: at slot 0, moving up stays on 0.
        var newIdx = Mathf.Clamp(_sel - 1, 0, Record.View.MAX - 1);
        _btns[_sel].OnDeselect(_btns[newIdx], true);
        _sel = newIdx;
        _btns[newIdx].OnSelect(true);
    }

    public override void OnLineDown() {
        if (_mb) {
            return;
        }
        var newIdx = Mathf.Clamp(_sel + 1, 0, Record.View.MAX - 1);
        _btns[_sel].OnDeselect(_btns[newIdx], true);
        _sel = newIdx;
        _btns[newIdx].OnSelect(true);
    }

    public override void OnSubmit() {
        if (_mb) {
            return;
        }
        // Loading is allowed only for a valid slot. The panel is hidden, and the load runs once
        // the curtain has closed.
        if (_isLoad) {
            if (null != _param && null != _param.data && _param.data.valid) {
                gameObject.SetActive(false);
                ResMgr.UI_Cartain.TakeOn(()=> {
                    ResMgr.diffBak = DC.InValid;
                    Record.Load(_param.index,_param.data);
                    // Calling the base OnClose skips this class's override, so _closeFun is not
                    // run on this path.
                    base.OnClose();
                });
            }
        } else {
            if (null != _param) {
                // Saving over a valid slot asks for confirmation first, and SaveRecord runs only
                // if the box is accepted; an empty slot is saved at once.
                if (null != _param.data && _param.data.valid) {
                    _mb = ResMgr.MsgBox("是否要覆盖现有存档？",SaveRecord);
                } else {
                    SaveRecord();
                }
            }
        }
    }

    public override void GoBack() {
        if (_mb) {
            return;
        }
        base.GoBack();
    }
}

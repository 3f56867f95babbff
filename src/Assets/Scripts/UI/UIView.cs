/*
 * Unity UI components for item tooltips, a trade list and role comparison panel, draw-order setup,
 * screen overlays pinned to world objects, short-lived feedback widgets (value popups, boss HP
 * bars, bubbles, a gathering bar, a combo counter), a confirm box and a full-screen fade curtain.
 * Most components cache named child transforms in Init or Awake and are then driven by SetData or
 * Show. TradeBagView defers its rebuild: Refrash only marks it dirty, Update rebuilds at most once
 * per frame, and the ListView pulls slot contents back through TradeBagRequireData. Trade, money,
 * combo and gathering state is shared through Team.Get and ResMgr. Timed widgets end their own
 * lifetime through coroutines and UIF_Fade completion callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Item tooltip view. Init must run before SetData because SetData writes into the cached child
/// components.
/// </summary>
public class TipView : IView
{
    #region IView
    Transform _type;
    Image _itemIcon;
    Text _itemContent;
    Text _itemTip;
    Text _itemNum;
    Text _money;
    Role _role;

    /// <summary>
    /// Supplies the stock count for the Num line. It is called for every non-null item, so it must
    /// be assigned before the first SetData(ItemData).
    /// </summary>
    public Func<ItemData, int> funGetItemCount { get; set; }
    public void Init(Transform tr)
    {
        // The Money child is optional: when it is missing, _money stays null and RefrashMoney does
        // nothing. The Type child is optional in the same way and is checked before each use.
        _money = tr.Find("Money/Qian")?.GetComponent<Text>();
        _type = tr.Find("Type");
        _itemIcon = tr.Find("Icon").GetComponent<Image>();
        _itemContent = tr.Find("Content").GetComponent<Text>();
        _itemTip = tr.Find("Tip").GetComponent<Text>();
        _itemNum = tr.Find("Num").GetComponent<Text>();
    }
    /// <summary>
    /// Only stores the role and redraws nothing, so set it before SetData(ItemData) if the dev
    /// skill tip should reflect that role.
    /// </summary>
    public void SetData(Role r)
    {
        _role = r;
    }
    public void SetData(ItemData item)
    {
        // Money is refreshed on every call, including the null-item branch that clears the
        // tooltip.
        RefrashMoney();

        if (item)
        {
            _itemIcon.gameObject.SetActive(true);
            _itemIcon.sprite = item.Icon;
            if (_type)
            {
                _type.gameObject.SetActive(true);
                _type.GetComponentInChildren<Text>().text = item.GetTypeString();
            }
            var info = item.GetDevSkillTip(_role);
            var str = item.GetContent();
            // The dev skill tip and its newline appear only when that tip is non-empty, so an
            // empty tip leaves just the content text.
            _itemContent.text = info.Length > 0 ? info + "\n" + str : str;
            _itemTip.text = item.GetTip("\n");
            // For example, a count of 3 and an m_MaxPlex of 99 produce "库存: 3/99".
            _itemNum.text = "库存: " + funGetItemCount(item) + "/" + item.m_MaxPlex;
        }
        else
        {
            _itemIcon.gameObject.SetActive(false);
            if (_type)
            {
                _type.gameObject.SetActive(false);
            }
            _itemContent.text = string.Empty;
            _itemTip.text = string.Empty;
            _itemNum.text = string.Empty;
        }
    }
    public void RefrashMoney()
    {
        if (_money)
        {
            _money.text = Team.Get.bag.money.ToString();
        }
    }
    #endregion
}

/// <summary>
/// Equipment detail panel. It keeps the last equipment it showed so that a later role change can
/// redraw it.
/// </summary>
public class FullTipView : IView
{
    Image _icon;
    Text _info;
    Role _role;
    GameObject _myGO;
    ItemEquipData _equip;

    public FullTipView() { }
    public void Init(Transform tr, bool bShow)
    {
        // Init(tr) always makes the panel visible, so Show(bShow) afterwards applies the requested
        // visibility.
        Init(tr);
        Show(bShow);
    }

    #region IView
    public void Init(Transform tr)
    {
        // _myGO must be assigned before Show is called, because Show toggles it.
        _myGO = tr.gameObject; Show(true);
        _icon = tr.Find("Icon").GetComponent<Image>();
        _info = tr.Find("Info").GetComponent<Text>();
    }
    /// <summary>
    /// Changing the role redraws the stored equipment, so its dev lines are rebuilt for the new
    /// role.
    /// </summary>
    public void SetData(Role r)
    {
        _role = r;
        if (_equip)
        {
            SetData(_equip);
        }
    }
    public void Refrash()
    {


    }
    /// <summary>
    /// The text is built in a fixed order: the tip, then up to three dev lines, then a blank line
    /// and the content.
    /// </summary>
    public void SetData(ItemEquipData p)
    {
        _equip = p;
        if (p)
        {
            _icon.gameObject.SetActive(true);
            _icon.sprite = p.Icon;
            _info.text = p.GetTip(" ");
            // Dev lines are added only when a role is set and the equipment can be developed. Each
            // line is appended only when it is non-empty, so no blank lines appear.
            if (_role!=null&&p.m_DevelopMax>0)
            {
                var devTip = p.GetDevTip(_role);
                if (devTip.Length>0)
                {
                    _info.text += "\n" + devTip;
                }
                var devAttr = p.GetDevAttrTip(_role);
                if (devAttr.Length > 0)
                {
                    _info.text += "\n" + devAttr;
                }
                var devSkill = p.GetDevSkillTip(_role);
                if (devSkill.Length > 0)
                {
                    _info.text += "\n" + devSkill;
                }
            }
            _info.text += "\n\n" + p.GetContent();
        }
        else
        {
            // With no equipment, the sprite is cleared as well as hidden and the info reads "无".
            _icon.gameObject.SetActive(false);
            _icon.sprite = null;
	        _info.text = "无";
        }
    }
    public void Show(bool bSet)
    {
        _myGO.SetActive(bSet);
    }
    #endregion
}

public class TradeBagView : UIBehaviour
{
    #region IView
    public BaseType.VoidDelegate onInitList;
    /// <summary>
    /// Item IDs to list. In TradeType.出售 mode, RefrashShow removes from this same list every ID the
    /// bag no longer holds.
    /// </summary>
    public List<int> itemset { get; set; }
    /// <summary>
    /// Allowed main types, compared as ints. Null disables this filter, and subfilter works the
    /// same way for subType.
    /// </summary>
    public HashSet<int> filter { get; set; }
    public HashSet<int> subfilter { get; set; }

    /// <summary>
    /// Multiplier applied to every price in Price. It is 0 until assigned.
    /// </summary>
    public float discount { get; set; }
    public int tradenumber { get; set; }

    List<ItemData> _items = new List<ItemData>();
    TradeType _tt;
    /// <summary>
    /// Setting _refrashCount one above _refrashCountBak makes the next Update perform the first
    /// rebuild.
    /// </summary>
    public void Init(Transform tr, TradeType tt)
    {
        _tt = tt;
        _itemView = tr.Find("Items").GetComponent<ListView>();
        _itemView.Init(TradeBagRequireData);
        _refrashCount = _refrashCountBak + 1;
    }
    /// <summary>
    /// Only marks the list dirty, so several calls in one frame cause a single rebuild in the next
    /// Update.
    /// </summary>
    public void Refrash()
    {
        _refrashCount++;
    }
    #endregion
    public void OnLineUp()
    {
        _itemView.OnLineUp();
    }
    public void OnLineDown()
    {
        _itemView.OnLineDown();
    }
    public void ScrollDuration(float dur)
    {
        _itemView.m_MoveDuration = dur;
    }
    public void OnOK()
    {
        _itemView.OnOK();
    }

    private int _refrashCount;
    private int _refrashCountBak;
    private ListView _itemView;
    private int _sel;
    void Update()
    {
        if (_refrashCount != _refrashCountBak)
        {
            RefrashShow();
            _refrashCountBak = _refrashCount;
        }
    }
    /// <summary>
    /// Rebuilds _items from itemset and redraws the list, trying to keep the current selection
    /// index.
    /// </summary>
    void RefrashShow()
    {
        _sel = _itemView.GetCurSel();
        Team.Get.bag.ClearEmpty();
        if (_tt==TradeType.出售)
        {
		    // Walks backwards so that removing an entry does not shift entries not yet visited.
		    for (var i=itemset.Count-1;i >= 0;i--)
		    {
		        if (Team.Get.bag.ItemCount(itemset[i], Bag.BagType.全部) == 0)
		        {
		            itemset.Remove(itemset[i]);
		        }
		    }
        }

        _items.Clear();
        itemset.ForEach(id => {
            var item = ResMgr.QueryItem(id);
            if(null != item)
            {
                bool fit = item.MainType != ItemData.iType.货币类;//货币类似乎不该出现
                // A null filter or subfilter lets every type pass. A non-null one must contain the
                // item's type for the item to be listed.
                fit = fit && (filter == null || filter.Contains((int)item.MainType));
                fit = fit && (subfilter == null || subfilter.Contains(item.subType));
                if(fit)
                {
                    _items.Add(item);
                }
            }
        });

        // Sorts by ascending ID, so the order does not depend on the order of itemset.
        _items.Sort((ItemData a, ItemData b) => {
            return a.ID - b.ID;
        });
        // An empty result gets one null entry, so the list still shows a single "无" row and the
        // selection index stays valid.
        if (_items.Count == 0)
        {
            _items.Add(null);
        }
        // The old selection is clamped to the new size. For example, selection 5 with 3 items
        // becomes 2.
        _sel = Mathf.Clamp(_sel, 0, _items.Count - 1);
        _itemView.RefrashShow(_sel);
    }
    /// <summary>
    /// ListView callback that makes the slot list match _items. Surplus slots are destroyed and
    /// removed, missing ones are allocated, and every slot is then filled.
    /// </summary>
    void TradeBagRequireData(object param)
    {
        ListView.QDataParam dp = param as ListView.QDataParam;
        int newCount = _items.Count;
        int curCount = dp.show.Count;
        if (curCount > newCount)
        {
            // Example: 5 shown slots and 3 items destroy slots 3 and 4, then RemoveRange(3, 2)
            // drops them from the list.
            for (int i = newCount; i < curCount; i++)
            {
                dp.show[i].slot.Destroy();
            }
            dp.show.RemoveRange(newCount, curCount - _items.Count);
        }
        else if (curCount < newCount)
        {
            for (int i = curCount; i < newCount; i++)
            {
                dp.show.Add(dp.me.AllocNode(i));
            }
        }
        for (int i = 0; i < newCount; i++)
        {
            var slot = dp.show[i];
            var item = _items[i];
            // Each slot button must have a child "Text" that in turn has a child "Price".
            var txt = slot.button.transform.Find("Text").GetComponent<Text>();
            var price = slot.button.transform.Find("Text/Price").GetComponent<Text>();
            if (item)
            {
                txt.text = _items[i].Name;
                price.text = Price(item.m_Price).ToString();
            }
            else
            {
                txt.text = "无";
                price.text = "0";
            }
            // The placeholder row binds null as its data.
            slot.slot.BindData(_items[i]);
        }
    }
    /// <summary>
    /// Selling halves the base price, then the discount applies and adding 0.5 before truncation
    /// rounds to the nearest integer. Example: price 15 and discount 1 when selling gives 7.5 +
    /// 0.5, so 8. Buying with discount 0.8 gives 12 + 0.5, so 12.
    /// </summary>
    int Price(float p)
    {
        return (int)((_tt == TradeType.出售 ? p / 2 : p) * discount + 0.5f);
    }
    void OnItemSelected(ItemButton ibtn)
    {
        // Relays the selection to an OnSelItemButton handler on this object or its ancestors.
        SendMessageUpwards("OnSelItemButton", ibtn);
    }
    /// <summary>
    /// A click trades one unit. Only the bag's item count changes here; the price travels upward in
    /// the OnSailItem or OnBuyItem message.
    /// </summary>
    void OnItemButtonClicked(ItemButton ibtn)
    {
        ItemData item = ibtn.data as ItemData;
        if (null != item)
        {
            int price = Price(item.m_Price);
            if (_tt==TradeType.出售)
            {
                // Selling requires at least one unit in the bag across all bag types.
                if (Team.Get.bag.ItemCount(item.ID, Bag.BagType.全部) > 0)
                {
                    Team.Get.bag.Remove(item.ID, 1);
                    SendMessageUpwards("OnSailItem", price);
                }
		        else
		        {
                    ResMgr.ShowCenterTip("无法出售！", 2.4f, true, false, TextAnchor.MiddleCenter, 0.6f);
		        }
            }
            else
            {
                // Buying requires the bag's money to cover the discounted price.
                if (Team.Get.bag.money >= price)
                {
                    Team.Get.bag.Add(item,1,Bag.Resean.购买);
                    SendMessageUpwards("OnBuyItem", price);
                }
                else
                {
                    ResMgr.ShowCenterTip("铜钱不足，无法购买！", 2.4f, true, false, TextAnchor.MiddleCenter, 0.6f);
                }
            }
        }
    }
    /// <summary>
    /// Returns the existing component when there is one. Init runs only when the component is first
    /// added, so a later call with another TradeType does not change it.
    /// </summary>
    public static TradeBagView Get(Transform go,TradeType tt)
    {
        var t = go.GetComponent<TradeBagView>();
        if (!t)
        {
            t = go.gameObject.AddComponent<TradeBagView>();
            t.Init(go, tt);
        }
        return t;
    }
}

/// <summary>
/// Shows up to four active roles and, for a selected item, how each one's attributes would change.
/// </summary>
public class TradeRoleView : UIBehaviour 
{
    List<Node> m_Nodes = new List<Node>();

    public void Init()
    {
        var roles = Team.Get.QueryAllActiveRoles();
        // Roles are ordered by ascending data ID so slot order is stable.
        roles.Sort((Role a, Role b) => {
            if(a.data.ID > b.data.ID){ return 1; }
            else if(a.data.ID < b.data.ID){ return -1;}
            else{return 0;}
        });
        m_Nodes.Clear();
        var tr = base.transform;
        // Uses exactly the first four children. Slots without a role are hidden, and roles beyond
        // the fourth are not shown.
        for(int i = 0; i < 4; i++){
            var ctr = tr.GetChild(i);
            if(i < roles.Count)
            {
                m_Nodes.Add(new Node(ctr, roles[i]));
            }
            else{
                ctr.gameObject.SetActive(false);
            }
        }

        // Starts with no item, so every shown head is grayed and has no attribute text.
        SetSelItem(null);
    }

    public void SetSelItem(ItemData item)
    {
        m_Nodes.ForEach(n =>{
            n.Update(item);
        });
    }

    class Node{
        Role   _role;
        Image  _headSprite;
        Text   _attr;
        public Node(Transform tr, Role r)
        {
            _role = r;
            _headSprite = tr.Find("Head").GetComponent<Image>();

            if(r) {_headSprite.sprite = r.data.smallHead;}

            _attr = tr.Find("AttrRoll/Text").GetComponent<Text>();
            _attr.text = string.Empty;
            // A node built with a null role hides its slot.
            tr.gameObject.SetActive(r != null);
        }

        /// <summary>
        /// A role the item suits, according to CheckStatus, gets a white head and attribute lines.
        /// A null or unsuitable item grays the head and clears the text.
        /// </summary>
        public void Update(ItemData item)
        {
            bool suit = item ? item.CheckStatus(_role) : false;
            if(suit){
                _headSprite.color = Color.white;
                string[] currs = null, changes = null;
                // Fills parallel arrays of current and changed attribute strings. Only indices
                // with a non-empty change are printed, each as the current value followed by its
                // change.
                _role.m_Equip.VarietyString(item as ItemEquipData, out currs, out changes, BaseFun.GetAttrTitle);
                _attr.text = string.Empty;
                for(int i = 0; i < changes.Length; i++)
                {
                    if(changes[i].Length > 0){
                        _attr.text += currs[i] + changes[i] + "\n";
                    }
                }
            }
            else{
                _headSprite.color = Color.gray;
                _attr.text = string.Empty;
            }
        }
    }
}
/// <summary>
/// Applies order once in Start. UI objects get a Canvas, added if missing, with override sorting;
/// other objects set it on every child Renderer. Changing order after Start has no effect.
/// </summary>
public class UIDepth : MonoBehaviour
{
    public int order;
    public bool isUI = true;
    void Start()
    {
        if (isUI)
        {
            Canvas canvas = this.GetComponent<Canvas>();
            if (canvas == null)
            {
                canvas = this.gameObject.AddComponent<Canvas>();
            }
            canvas.overrideSorting = true;
            canvas.sortingOrder = order;
        }
        else
        {
            Renderer[] ps = this.GetComponentsInChildren<Renderer>();
            foreach (var render in ps)
            {
                render.sortingOrder = order;
            }
        }
    }

}

/// <summary>
/// Keeps an overlay positioned over a bound world transform and destroys the overlay once that
/// transform is inactive in the hierarchy.
/// </summary>
public class UIBase_Scene : MonoBehaviour
{
    /// <summary>
    /// Runs after all Update calls, so the target's final position for the frame is used.
    /// </summary>
    void LateUpdate()
    {
        if(_bindTr)
        {
            if(!_bindTr.gameObject.activeInHierarchy)
            {
                Destroy(base.gameObject);
            }else{
                UpdatePos();
            }
        }
    }

    private Transform _bindTr;
    protected Transform _myTr;
    /// <summary>
    /// _myTr is assigned only here, so Bind must be called before the overlay can be positioned.
    /// </summary>
    public void Bind(Transform tr)
    {
        _myTr = base.transform;
        _bindTr = tr;
        UpdatePos();
    }
    void UpdatePos()
    {
        if (Camera.main && _bindTr)
        {
            // Projects the target through the main camera, then unprojects that screen point
            // through ResMgr.SceneUICam, so the overlay sits over the target on screen.
            var p = Camera.main.WorldToScreenPoint(_bindTr.position);
            p.z /= 5.0f;
            p = ResMgr.SceneUICam.ScreenToWorldPoint(p);
            _myTr.position = p;
        }
    }
}

/// <summary>
/// 数值变化提示
/// </summary>
public class UIF_AttrRollTip : MonoBehaviour
{
    Text _increase;
    Text _decrease;
    void Awake()
    {
        _increase = transform.Find("Increase").GetComponent<Text>();
        _decrease = transform.Find("Decrease").GetComponent<Text>();
    }
    /// <summary>
    /// Example: content "Atk" and num 5 give "Atk&lt;size=24&gt;+5&lt;/size&gt;" in Increase. A num
    /// of 0 or below shows in Decrease and gets no plus sign.
    /// </summary>
    public void ShowText(string content, int num)
    {
        var finalStr = string.Format("{0}<size=24>{1}{2}</size>", content, num>0?"+":string.Empty, num);
        _increase.text = finalStr;
        _increase.gameObject.SetActive(num > 0);

        _decrease.text = finalStr;
        _decrease.gameObject.SetActive(num <= 0);
        StartCoroutine(FadeOut());
    }

    /// <summary>
    /// Float variant without the size tag. bFloat shows two decimals; otherwise the value is
    /// formatted with no decimals.
    /// </summary>
    public void ShowText(string content, float num, bool bFloat)
    {
        var finalStr = bFloat?
            string.Format("{0}{1}{2:0.00}", content, num > 0 ? "+" : string.Empty, num):
            string.Format("{0}{1}{2:0}", content, num > 0 ? "+" : string.Empty, num);
        _increase.text = finalStr;
        _increase.gameObject.SetActive(num > 0);

        _decrease.text = finalStr;
        _decrease.gameObject.SetActive(num <= 0);
        StartCoroutine(FadeOut());
    }
    /// <summary>
    /// Waits one real-time second, unaffected by the time scale, then fades over one second and
    /// destroys the popup.
    /// </summary>
    IEnumerator FadeOut()
    {
        yield return new WaitForSecondsRealtime(1);

        gameObject.AddComponent<UIF_Fade>().FadeOut(Color.white, 1.0f, (() => {
            Destroy(gameObject);
        }));
    }
}
/// <summary>
/// Boss HP shown as up to three stacked bars, each covering one equal slice of the HP fraction. The
/// bars are linked like a list, and _pCur holds the bar currently displaying HP.
/// </summary>
public class UIF_BossHpBar : MonoBehaviour
{
    const int HpLayerCount = 3;
    Text _name;
    BarNode[] _bars;
    UIF_Fade _fade;
    BarNode _pCur;
    void Awake()
    {
        var tr = transform;
        _name = tr.Find("Name").GetComponent<Text>();
        _bars = new BarNode[HpLayerCount];
        for(var i = 0; i < HpLayerCount; i++){
            _bars[i] = new BarNode(i, tr);
        }
        _fade = gameObject.AddComponent<UIF_Fade>();
    }

    /// <summary>
    /// layerCount must be between 1 and HpLayerCount because _bars[layerCount - 1] is indexed. With
    /// 3 layers the slices are [0, 1/3], [1/3, 2/3] and [2/3, 1], and each used bar is linked to
    /// its neighbours.
    /// </summary>
    public void Show(Actor a, string aName, int layerCount = 1)
    {
        _fade.FadeIn(Const.WhiteHya, 0.618f);
        _name.text = aName;
        for(int i = 0; i < HpLayerCount; i++){
            BarNode node = _bars[i];
            // Bars beyond layerCount get no actor, so their Show returns null.
            node.SetActor(i < layerCount ? a : null);
            node.SetFactor(i, layerCount);
            if( i < layerCount - 1){
                BarNode pre = i > 0 ? _bars[i - 1] : null;
                BarNode next = _bars[i + 1];
                node.Link(pre, next);
            }
            else if(i > 0 && i < layerCount){
                node.Link(_bars[i - 1], null);
            }
            else{
                node.Link(null, null);
            }
        }
        // Display starts at the top bar, which covers full HP.
        _pCur = _bars[layerCount - 1];
        _pCur.Show();
    }
    public void Hide()
    {
        _pCur = null;
        _fade.FadeOut(Color.white, 0.618f, () => {
            Close();
        });
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each frame moves _pCur to whichever bar now holds the HP fraction. It becomes null once HP
    /// reaches 0, which stops the updates.
    /// </summary>
    void Update()
    {
        if(_pCur != null){
            _pCur = _pCur.Show();
        }
    }
    class BarNode{
        float _minFactor;
        float _maxFactor;
        Image _hpBar;
        Image _x;

        BarNode _pre;
        BarNode _next;
        Actor _a;

        public BarNode(int idx, Transform tr)
        {
            string str = string.Format("HpSliderX{0}", idx + 1);
            _hpBar = tr.Find(str).GetComponent<Image>();
            str = string.Format("X{0}", idx + 1);
            _x = tr.Find(str).GetComponent<Image>();
            ImageActive(false);
        }
        /// <summary>
        /// A bar with no neighbours starts with its fill hidden; Show turns it on when that bar
        /// holds the HP.
        /// </summary>
        public void Link(BarNode pre, BarNode next)
        {
            HpActive(pre != null || next != null);
            _pre = pre; _next = next;
        }
        public void SetActor(Actor a)
        {
            _a = a;
        }
        public void SetFactor(int idx, int count)
        {
            _minFactor = (float)idx / count;
            _maxFactor = (float)(idx + 1) / count;
        }

        /// <summary>
        /// Returns the bar that ends up displaying HP, passing the request down or up the links.
        /// Example: 500 of 1000 HP with 3 layers is below the top bar's 2/3 minimum, so the middle
        /// bar fills (0.5 - 1/3) / (1/3) = 0.5.
        /// </summary>
        public BarNode Show()
        {
            if(_a)
            {
                if(_a.curHP > 0)
                {
                    float curCount = (float)_a.curHP / _a.maxHP;
                    if(curCount < _minFactor){
                        ImageActive(false);
                        return _pre != null ? _pre.Show() : null;
                    }
                    else if(curCount > _maxFactor){
                        ImageActive(false);
                        return _next != null ? _next.Show() : null;
                    }
                    else{
                        ImageActive(true);
                        _hpBar.fillAmount = (curCount - _minFactor) / (_maxFactor - _minFactor);
                        return this;
                    }
                }
                // At zero HP the bar hides and returns null.
                ImageActive(false);
                return null;
            }
            return null;
        }
        /// <summary>
        /// Toggles the fill and its X marker together. HpActive touches only the fill.
        /// </summary>
        void ImageActive(bool bActive)
        {
            _hpBar.gameObject.SetActive(bActive);
            _hpBar.fillAmount = bActive ? 1 : 0;
            _x.gameObject.SetActive(bActive);
        }

        void HpActive(bool bActive)
        {
            _hpBar.gameObject.SetActive(bActive);
            _hpBar.fillAmount = bActive ? 1 : 0;
        }
    }
}

/// <summary>
/// Text or item bubble that follows a world target. The text variant destroys itself after its
/// duration; the item variant has no timer.
/// </summary>
public class UIF_Bubble : UIBase_Scene
{
    bool _bAlwaysTop;
    Transform _tr;
    public void Show(string info, float duration, bool bAlwaysTop = false)
    {
        _bAlwaysTop = bAlwaysTop;
        // Stops any earlier timer so that showing the bubble again restarts its duration.
        StopAllCoroutines();
        _tr = transform;
        var ts = GetComponentsInChildren<Text>();
        foreach (var t in ts)
        {
            t.text = info;
        }
        StartCoroutine(Wait(duration));
    }
    public void Show(ItemData item)
    {
        _tr = transform;
        var t = GetComponentInChildren<Text>();
        t.text = item.Name;
        var img = transform.Find("Icon").GetComponent<Image>();
        img.gameObject.SetActive(true);
        img.sprite = item.Icon;
    }
    /// <summary>
    /// Counts scaled time. With _bAlwaysTop, the bubble moves to the last sibling every frame so it
    /// draws above siblings added later.
    /// </summary>
    IEnumerator Wait(float dur)
    {
        float t = 0;
        while (t < dur)
        {
            if (_bAlwaysTop)
            {
                _tr.SetAsLastSibling();
            }
            yield return null;
            t += Time.deltaTime;
        }
        Destroy(gameObject);
    }
}
/// <summary>
/// Gathering timing bar. The slider fills over three seconds, a "交互" press stops it, and a score
/// based on where it stopped goes to the callback.
/// </summary>
public class UIF_CaiJiBar : MonoBehaviour
{
    UIF_Fade _fade;
    Slider _slider;
    GameObject _tip;
    System.Action<float> _funCallBack;
    System.Action _hideCallBack;
    public void Init(ItemData item)
    {
        var tr = transform;
        tr.Find("Text").GetComponent<Text>().text = "采集：" + item.Name;
        tr.Find("bgIcon/Icon").GetComponent<Image>().sprite = item.Icon;
        _tip = tr.Find("OPTips").gameObject;
        _slider = tr.Find("Slider").GetComponent<Slider>();
        _fade = gameObject.AddComponent<UIF_Fade>();
        _fade.FadeIn(Const.WhiteHya, 0.618f);
        StartCoroutine(WaitInput());
    }
    public void CallBack(System.Action<float> pFun){
        _funCallBack = pFun;
    }
    public void HideCallBack(System.Action pfun){
        _hideCallBack = pfun;
    }
    /// <summary>
    /// ResMgr.caijiBar is true while the bar runs. The first yield delays the start of filling and
    /// input checks by one frame.
    /// </summary>
    IEnumerator WaitInput()
    {
        ResMgr.caijiBar = true;
        yield return null;
        _slider.value = 0;
        while (_slider.value < _slider.maxValue)
        {
            // Adds maxValue / 3 per second of scaled time, so a full fill takes three seconds.
            _slider.value += _slider.maxValue * Time.deltaTime / 3.0f;
            if (Input.GetButtonDown("交互"))
            {
                _tip.SetActive(false);
                break;
            }
            yield return null;
        }
        if(_funCallBack != null)
        {
            // Example: stopping at 80 scores 100 - |100 - 80| = 80.
            _funCallBack(100f - Mathf.Abs(100f - _slider.value));
        }
        yield return null;
        Hide();
        ResMgr.caijiBar = false;
    }
    /// <summary>
    /// Runs the hide callback first, then fades out and destroys the bar.
    /// </summary>
    void Hide()
    {
        if(_hideCallBack != null)
        {
            _hideCallBack();
        }
        _fade.FadeOut(Color.white, 0.618f, () => {
            Destroy(gameObject);
        });
    }
}

/// <summary>
/// Combo counter that fades in on the first hit. After 1.2 seconds without a new hit it fades out
/// and resets the team combo.
/// </summary>
public class UIF_Combo : MonoBehaviour
{
    Text _numText;
    Animator _ani;
    UIF_Fade _fade;
    void Awake()
    {
        var tr = transform;
        _numText = tr.Find("Num").GetComponent<Text>();
        _ani = _numText.gameObject.GetComponent<Animator>();
        _fade = gameObject.AddComponent<UIF_Fade>();
        // Starts hidden, so the first Combo activates it and fades it in.
        gameObject.SetActive(false);
    }
    public void Combo(int num)
    {
        // Cancels a pending fade-out, so each hit restarts the 1.2 second wait.
        StopAllCoroutines();
        if(!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
            _fade.FadeIn(Const.WhiteHya, 0.12f);
        }
        _numText.text = string.Format("{0}", num);
        // Replays the shake animation from its start on every hit.
        _ani.Play("ShakeNum", -1, 0);
        StartCoroutine(FadeOut());
    }
    IEnumerator FadeOut()
    {
        yield return new WaitForSeconds(1.2f);
        _fade.FadeOut(Color.white, 0.5f, () => {
            Team.Get.combo.Reset();
        });
    }
}
/// <summary>
/// OK runs onOk; Cancel and FrmButton both run onCancle. Any of the three destroys the box
/// afterwards.
/// </summary>
public class UIF_ConfirmBox : MonoBehaviour
{
    public void Show(string ok, string cancel, Action onOk, Action onCancle = null)
    {
        var okBtn = this.transform.Find("OK").GetComponent<Button>();
        okBtn.GetComponentInChildren<Text>().text = ok;
        okBtn.onClick.AddListener(() =>
        {
            if (onOk != null)
            {
                onOk();
            }
            Destroy(this.gameObject);
        });
        var cancelBtn = this.transform.Find("Cancel").GetComponent<Button>();
        cancelBtn.GetComponentInChildren<Text>().text = cancel;
        cancelBtn.onClick.AddListener(() =>{
            if (onCancle != null)
            {
                onCancle();
            }
            Destroy(this.gameObject);
        });

        var frameCloseBtn = this.transform.Find("FrmButton").GetComponent<Button>();
        frameCloseBtn.onClick.AddListener(() =>
        {
            if (onCancle != null)
            {
                onCancle();
            }
            Destroy(this.gameObject);
        });
    }
}
/// <summary>
/// Full-screen colour curtain. sortingOrder 100 draws it over the UI and -100 draws it under.
/// </summary>
public class UIF_Curtain : MonoBehaviour
{
    public Color curColor { get; set; }
    public void BringTop()
    {
        gameObject.SetActive(true);
        GetComponent<Canvas>().sortingOrder = 100;
    }
    public void PressBottom()
    {
        gameObject.SetActive(true);
        GetComponent<Canvas>().sortingOrder = -100;
    }
    /// <summary>
    /// Fades from black to clear and then deactivates. TakeOn instead fades from clear to black and
    /// stays active.
    /// </summary>
    public void TakeOff(Action onFinish = null)
    {
        BringTop();
        FadeOut(0.6f, Color.black, Color.clear, onFinish);
    }

    public void TakeOn(Action onFinish)
    {
        BringTop();
        FadeIn(0.6f, Color.clear, Color.black, onFinish);
    }


    public void FadeIn(float duration, Color from, Color to, Action onFinish)
    {
        // The object is activated first because a coroutine cannot be started on an inactive
        // GameObject.
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(_FadeIn(duration, from, to, onFinish));
    }
    /// <summary>
    /// curColor holds the target from the start of the fade. Unscaled time lets the fade run while
    /// the game is paused.
    /// </summary>
    IEnumerator _FadeIn(float dur, Color from, Color to, Action dofun)
    {
        curColor = to;
        var bkImage = transform.GetComponent<Image>();
        var delta = 0f;
        while (delta < dur)
        {
            bkImage.color = Color.Lerp(from, to, delta / dur);
            delta += Time.unscaledDeltaTime;
            yield return null;
        }
        // The loop stops before the interpolation reaches 1, so the final colour is set
        // explicitly.
        bkImage.color = to;
        if(dofun != null)
        {
            dofun();
        }
    }

    public void FadeOut(float duration, Color from, Color to, Action onFinish = null)
    {
        StopAllCoroutines();
        StartCoroutine(_FadeOut(duration,from, to, onFinish));
    }

    IEnumerator _FadeOut(float dur, Color from, Color to, Action dofun)
    {
        curColor = to;
        var bkImage = transform.GetComponent<Image>();
        var delta = 0f;
        while (delta < dur)
        {
            bkImage.color = Color.Lerp(from, to, delta /dur);
            delta += Time.unscaledDeltaTime;
            yield return null;
        }
        bkImage.color = to;
        if (dofun != null)
        {
            dofun();
        }

        // Each fade-out ends by deactivating the curtain.
        gameObject.SetActive(false);
    }
}

/*
 * Runs the buy or sell trade window together with the trader's speech bubble. UIF_Trade.Show
 * configures the bag view with the item set and discount, wires the tip view's item-count lookup
 * to the whole bag, and starts the trader talking. OnSailItem and OnBuyItem change the team's
 * money, animate the change and refresh both views. On close, the caller's callback runs and then
 * empty bag entries are cleared. Navigation and submit input are forwarded to the bag view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// A plain class, so it runs its coroutine on the text effect component.
/// </summary>
public class TraderTalk {
	TextEffectBase _te;
	Transform _myTr;

	public void Init(Transform tr) {
		_myTr = tr;
		_te = tr.Find("Text").GetComponent<TextEffectBase>();
        _te.realTime = true;
	}

	public void TalkAbout(string content, float delay) {
		_myTr.gameObject.SetActive(true);

		string cc = BaseFun.ClsRichColor(content);
		// Reveal time is the content length with rich color tags removed, divided by
		// Const.TALKWORD_PER_SECOND.
		float rollOut = cc.Length / Const.TALKWORD_PER_SECOND;
		_te.Show(content, 0f, rollOut);

		_te.StartCoroutine(WaitFinish(delay));
	}

	System.Collections.IEnumerator WaitFinish(float delay) {
		// The bubble hides only after the text finishes revealing and then stays for delay more
		// real-time seconds.
		yield return new WaitWhile(() => { return _te.isPlaying; });
		yield return new WaitForSecondsRealtime(delay);
		_myTr.gameObject.SetActive(false);
	}
}

public class UIF_Trade : EscCloseBase {
    System.Action _onClose;
	TradeRoleView _roleView;
    TradeBagView _bagView;
    TipView _tipView = new TipView();
    TraderTalk _trader = new TraderTalk();

    public void Show(TradeType tt, List<int> items, float discount, System.Action onClose, string talk, float delay) {
        base.Show();
        _onClose = onClose;

        Transform trans = transform;
        trans.Find("Title").GetComponent<Text>().text = TradeTip.tip(tt);
		
		_roleView = trans.Find("Roles").GetComponent<TradeRoleView>();
		_roleView.Init();
        _bagView = TradeBagView.Get(trans.Find("BagView"), tt);
        _bagView.discount = discount;
        _bagView.tradenumber = 1;
        _bagView.itemset = items;
        _bagView.subfilter = null;
        _bagView.filter = null;

		_tipView.Init(trans.Find("Info"));
		_tipView.funGetItemCount = GetAllItemCount;

		_trader.Init(trans.Find("Trader/Talk"));
		_trader.TalkAbout(talk, delay);

		var optips = trans.Find("OPTips").GetComponent<AutoTips>();
		// Sets the label of operation tip 2 to sell or buy to match the trade type.
		optips.SetTip(2, (tt == TradeType.出售) ? "出售" : "购买");
	}

	int GetAllItemCount(ItemData item) {
		return Singleton<Team>.Get.bag.ItemCount(item.ID, Bag.BagType.全部);
	}

    void OnSelItemButton(ItemButton ibtn) {
		ItemData item = ibtn.data as ItemData;
        _tipView.SetData(item);
		_roleView.SetSelItem(item);
    }

	void OnSailItem(int money) {
		// For example, with 500 money, selling for 120 sets money to 620 and rolls the display
		// from 500 by +120.
		int oldMoney = Singleton<Team>.Get.bag.money;
		Singleton<Team>.Get.bag.money += money;

		ResMgr.UI_MoneyRoll.Roll(oldMoney, money);

        _tipView.RefrashMoney();
		_bagView.Refrash();
	}

	void OnBuyItem(int money) {
		int oldMoney = Singleton<Team>.Get.bag.money;
		// The amount is subtracted without a check here, and the roll gets the negated amount.
		Singleton<Team>.Get.bag.money -= money;

		ResMgr.UI_MoneyRoll.Roll(oldMoney, -money);

        _tipView.RefrashMoney();
		_bagView.Refrash();
	}
	
	protected override void OnClose() {
		base.OnClose();

        if(_onClose != null) {
            _onClose();
        }

		// Empty bag entries are cleared only after the caller's callback has run.
		Singleton<Team>.Get.bag.ClearEmpty();
	}

	public override void OnSubmit() {
		_bagView.OnOK();
	}

	public override void OnLineUp() {
		_bagView.OnLineUp();
	}

	public override void OnLineDown() {
		_bagView.OnLineDown();
	}
	
	public override void OnScorllDuration(float d) {
        _bagView.ScrollDuration(d);
	}
}

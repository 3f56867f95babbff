/*
 * Shows tutorial and notice popups through five child panels, each given its behaviour class in
 * Awake. These are a drug shortcut bar, an info tip, a teammate tip with a portrait, an item tip
 * (also used for talents and important notices) and a control hint. Callers use the public
 * methods, and several of them play the guide sound before forwarding to one panel. Each panel's
 * Show stops its running coroutine and starts a fresh timed fade, so a repeated call restarts the
 * timer instead of stacking. The timer ends in a fade-out; the four tip panels also deactivate
 * themselves then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIF_Guide : MonoBehaviour
{
    /// <summary>
    /// Each value except 无 has a matching hint child in OpTipPanel; 无 falls to the error branch
    /// there.
    /// </summary>
    public enum OpType
    {
        无,
        移动,
        普攻,
        闪避,
        放技能,

        交谈,
        调查,
        踢罐子,
        开箱子,
        采集,

        捡起,
        摄像机,
        打坐,
        快捷吃药
    }

    /// <summary>
    /// 药品飞入 spawns a flying effect and waits for it; 快捷吃药 plays the slot's Pressed state instead of
    /// Highlighted.
    /// </summary>
    public enum DrugResean
    {
        药品飞入,
        快捷吃药
    }

    public enum GuideType
    {
        操作指引,
        吃药,
        获得物品,
        天赋指引,
        一般信息,
        重要信息,
        队友信息,
    }

    private DrugPanel _drug;
    private InfoTipPanel _infoTip;
    private FriendTipPanel _friTip;
    private ItemTipPanel _itemTip;
    private OpTipPanel _opTip;

    void Awake()
    {
        Transform t = transform;
        // AddComponent only runs a component's Awake at once on an active GameObject, and the
        // panels' own Awake does their child lookups and initial hiding.
        BaseFun.ActiveAllChild(t);
        _drug = t.Find("DrugPanel").gameObject.AddComponent<DrugPanel>();
        _infoTip = t.Find("InfoTipPanel").gameObject.AddComponent<InfoTipPanel>();
        _friTip = t.Find("FriendTipPanel").gameObject.AddComponent<FriendTipPanel>();
        _itemTip = t.Find("ItemTipPanel").gameObject.AddComponent<ItemTipPanel>();
        // The child is named "OpTipPanle" in the hierarchy, so the lookup must use that spelling.
        _opTip = t.Find("OpTipPanle").gameObject.AddComponent<OpTipPanel>();

    }

    public void OprateGuide(OpType opt, float duration = 4.8f)
    {
        _opTip.Show(opt, duration);
    }

    public void OprateGuideClose()
    {
        _opTip.Hide();
    }
    public void DrugGuide(DrugResean r, ItemData item)
    {
        _drug.Show(r, item);
    }
    public void ItemGuide(ItemData item)
    {
        BaseFun.PlayClipAtPoint(ResMgr.solidData.guideItem, Vector3.zero, ResMgr.soundMgr.seMixer);
        // The item's type string and its name, tinted blue, fill the text; the tip disappears
        // after 4.8 seconds like every item tip.
        string info = string.Format("获得新{0}<color=#3f9ebd>{1}</color>\n按    键打开[物品]界面查看", item.GetTypeString(), item.Name);
        _itemTip.Show(item.Icon, info);

    }
    public void TalentGuide(SkillNodeBase sk)
    {
        BaseFun.PlayClipAtPoint(ResMgr.solidData.guideItem, Vector3.zero, ResMgr.soundMgr.seMixer);
        // Reuses the item tip panel, so a talent notice replaces any item notice showing.
        string info = string.Format("可升级技能<color=#EECC4E>{0}</color>\n按    键打开[技能]界面查看", sk.Name);
        _itemTip.Show(sk.Icon, info);
    }
    public void InfoGuide(string info)
    {
        _infoTip.Show(info);

    }
    public void FriendGuide(Sprite head, string info)
    {
        BaseFun.PlayClipAtPoint(ResMgr.solidData.guideItem, Vector3.zero, ResMgr.soundMgr.seMixer);
        _friTip.Show(head, info);

    }
    public void ImportantGuide(Sprite icon, string info)
    {
        BaseFun.PlayClipAtPoint(ResMgr.solidData.guideItem, Vector3.zero, ResMgr.soundMgr.seMixer);
        _itemTip.Show(icon, info);
    }

    /// <summary>
    /// Only the drug bar responds; the other panels manage their own visibility.
    /// </summary>
    public void Show(bool bShow)
    {
        _drug.Show(bShow);
    }
    private class DrugPanel : MonoBehaviour
    {
        /// <summary>
        /// One of four shortcut slots, wrapping the icon, count text and animator under one slot
        /// child.
        /// </summary>
        private class DrugSlot
        {
            private Image _icon;
            private Text _num;
            private Animator _ani;

            public void Init(Transform tr)
            {
                _icon = tr.Find("Icon").GetComponent<Image>();
                _num = tr.Find("Num/Text").GetComponent<Text>();
                _ani = tr.GetComponent<Animator>();
            }
            public void Show(ItemData item)
            {
                // ItemData is tested with Unity's object truth check, so an empty or destroyed
                // shortcut takes the else branch and hides the icon.
                if (item)
                {
                    // The count covers every bag type; at 0 the icon stays visible but greys out.
                    int itemCount = Singleton<Team>.Get.bag.ItemCount(item.ID, Bag.BagType.全部);
                    _icon.gameObject.SetActive(true);
                    _icon.sprite = item.Icon;
                    _icon.color = itemCount > 0 ? Color.white : Color.grey;
                    _num.text = itemCount.ToString();
                }
                else
                {
                    _icon.gameObject.SetActive(false);
                    _icon.sprite = null;
                    _num.text = string.Empty;
                }
            }

            public void Beat(DrugResean r)
            {
                if (r == DrugResean.快捷吃药)
                {
                    // Layer -1 with time 0 restarts the state from its start, so a second use in a
                    // row replays the beat.
                    _ani.Play("Pressed", -1, 0);
                }
                else
                {
                    _ani.Play("Highlighted", -1, 0);
                }
            }

        }

        private Transform _myTr;

        private UIF_Fade _fade;
        private DrugSlot[] _drugSlots = new DrugSlot[4];
        /// <summary>
        /// True while the bar is held open by a _Fade run; it lets back-to-back calls skip the
        /// fade-in.
        /// </summary>
        private bool _isKeeping;


        void Awake()
        {
            _myTr = transform;
            _fade = gameObject.AddComponent<UIF_Fade>();
            _isKeeping = false;
            for (int i = 0; i < _drugSlots.Length; i++)
            {
                // Children are ShortCut1 to ShortCut4, matching array indices 0 to 3.
                string n = "ShortCut" + (i + 1);
                _drugSlots[i] = new DrugSlot();
                _drugSlots[i].Init(_myTr.Find(n));
            }
            Show(true);
        }

        public void Show(bool bShow)
        {
            // Without any shortcut set, the bar is deactivated even when asked to show.
            if (bShow && Singleton<Team>.Get.drug.HasSetSortCut())
            {
                Refrash();
                _fade.FadeOutEx(Color.white, 0.5f, 0);
            }
            else
            {
                _myTr.gameObject.SetActive(false);
            }
        }

        public void Show(DrugResean st, ItemData item)
        {
            if (st == DrugResean.药品飞入)
            {
                // The effect is parented to the UI root at its origin and is not destroyed here.
                Transform flyObj = Instantiate(ResMgr.solidData.drug_fly).transform;
                flyObj.SetParent(ResMgr.UIRoot);
                flyObj.localPosition = Vector3.zero;
                flyObj.localRotation = Quaternion.identity;
            }
            _myTr.gameObject.SetActive(true);
            // Moving it last among siblings draws it above the other UI under the same parent.
            _myTr.SetAsLastSibling();
            // Stopping the earlier run keeps it from fading the bar out partway through the new
            // one.
            StopAllCoroutines();
            StartCoroutine(_Fade(st, item));
        }
        IEnumerator _Fade(DrugResean st, ItemData item)
        {
            Refrash();
            // An interrupted run never resets this flag, so a call that arrives while the bar is
            // showing skips the 0.24 s fade-in.
            if (!_isKeeping)
            {
                _isKeeping = true;
                _fade.FadeIn(Const.WhiteHya, 0.24f);
            }
            if (st == DrugResean.药品飞入)
            {
                // Gives the flying effect 1.26 s before the slot reacts; quick use reacts at once.
                yield return new WaitForSeconds(1.26f);
            }
            // The index goes straight into the four-slot array, so it must be 0 to 3.
            int idx = Singleton<Team>.Get.drug.GetSlotIndex(item);
            _drugSlots[idx].Beat(st);

            // Refreshed again after the beat so the counts and grey state reflect the bag at that
            // moment.
            Refrash();
            // The bar stays 1.22 s after the beat, about 2.5 s in total for a flying drug, then
            // fades with a 0.618 delay argument.
            yield return new WaitForSeconds(1.22f);
            _isKeeping = false;
            _fade.FadeOutEx(Color.white, 0.5f, 0.618f);
        }

        private void Refrash()
        {
            for (int i = 0; i < _drugSlots.Length; i++)
            {
                ItemData item = Singleton<Team>.Get.drug.GetShortCut(i);
                _drugSlots[i].Show(item);
            }
        }
    }

    private class InfoTipPanel : MonoBehaviour
    {
        private Transform _myTr;

        private UIF_Fade _fade;
        private Text _info;

        void Awake()
        {
            _myTr = transform;
            _fade = gameObject.AddComponent<UIF_Fade>();
            _info = _myTr.Find("Info").GetComponent<Text>();
            _info.text = string.Empty;
            // Starts hidden; Show is the only way it appears.
            _myTr.gameObject.SetActive(false);
        }

        public void Show( string info)
        {
            _info.text = info;
            _myTr.gameObject.SetActive(true);
            // Restarts the 8 s timer on every new message, replacing the old text at once.
            StopAllCoroutines();
            StartCoroutine(_Fade());
        }

        IEnumerator _Fade()
        {
            yield return new WaitForSeconds(8f);
            _fade.FadeOut(Color.white, 0.618f, () =>
            {
                gameObject.SetActive(false);
            });
        }
    }

    private class FriendTipPanel : MonoBehaviour
    {
        private Transform _myTr;

        private UIF_Fade _fade;
        private Text _info;
        private Image _head;

        void Awake()
        {
            _myTr = transform;
            _fade = gameObject.AddComponent<UIF_Fade>();
            _head = _myTr.Find("Head").GetComponent<Image>();
            _info = _myTr.Find("Info").GetComponent<Text>();
            _info.text = string.Empty;
            _myTr.gameObject.SetActive(false);
        }

        public void Show(Sprite headImage, string info)
        {
            _head.sprite = headImage;
            _info.text = info;
            _myTr.gameObject.SetActive(true);
            // Same timing as the info tip: 8 s visible, then a 0.618 s fade-out and deactivation.
            StopAllCoroutines();
            StartCoroutine(_Fade());
        }

        IEnumerator _Fade()
        {
            yield return new WaitForSeconds(8f);
            _fade.FadeOut(Color.white, 0.618f, () =>
            {
                gameObject.SetActive(false);
            });
        }
    }
    private class ItemTipPanel : MonoBehaviour
    {
        private Transform _myTr;

        private UIF_Fade _fade;
        private Image _icon;
        private Text _info;

        void Awake()
        {
            _myTr = transform;
            _fade = gameObject.AddComponent<UIF_Fade>();
            _icon = _myTr.Find("Icon").GetComponent<Image>();
            _info = _myTr.Find("Info").GetComponent<Text>();
            _info.text = string.Empty;
            _myTr.gameObject.SetActive(false);
        }

        public void Show(Sprite icon, string info)
        {
            _icon.sprite = icon;
            _info.text = info;
            _myTr.gameObject.SetActive(true);
            StopAllCoroutines();
            StartCoroutine(_Fade());
        }

        IEnumerator _Fade()
        {
            // Shorter than the other tips: 4.8 s before fading.
            yield return new WaitForSeconds(4.8f);
            _fade.FadeOut(Color.white, 0.618f, () =>
            {
                gameObject.SetActive(false);
            });
        }
    }
    private class OpTipPanel : MonoBehaviour
    {
        private UIF_Fade _fade;
        private Transform _myTr;
        GameObject _moving;
        GameObject _pugong;
        GameObject _roll;
        GameObject _pomo;

        GameObject _talk;
        GameObject _diaocha;
        GameObject _kick;
        GameObject _boxopen;
        GameObject _pickup;

        GameObject _jianqi;
        GameObject _cam;
        GameObject _dazuo;
        GameObject _drug;
        void Awake()
        {
            _myTr = transform;
            // Children are activated before the lookups, then the whole panel hides until its
            // first Show.
            BaseFun.ActiveAllChild(_myTr);
            _fade = gameObject.AddComponent<UIF_Fade>();
            _moving = _myTr.Find("Moving").gameObject;
            _pugong = _myTr.Find("PuGong").gameObject;
            _roll = _myTr.Find("Roll").gameObject;
            _pomo = _myTr.Find("PoMoJianJue").gameObject;

            _talk = _myTr.Find("TalkAbout").gameObject;
            _diaocha = _myTr.Find("DiaoCha").gameObject;
            _kick = _myTr.Find("Kick").gameObject;
            _boxopen = _myTr.Find("BoxOpen").gameObject;
            _pickup = _myTr.Find("PickUp").gameObject;

            _jianqi = _myTr.Find("JianQi").gameObject;
            _cam = _myTr.Find("Cam").gameObject;
            _dazuo = _myTr.Find("DaZuo").gameObject;
            _drug = _myTr.Find("Drug").gameObject;
            _myTr.gameObject.SetActive(false);
        }
        public void Show(OpType opt, float duration = 4.8f)
        {
            _myTr.gameObject.SetActive(true);
            _myTr.SetAsLastSibling();
            // Clears every hint child so only the one picked below is visible.
            BaseFun.ActiveAllChild(_myTr, false);

            switch (opt)
            {
                case OpType.交谈: _talk.SetActive(true); break;
                case OpType.开箱子: _boxopen.SetActive(true); break;
                case OpType.普攻: _pugong.SetActive(true); break;
                case OpType.闪避: _roll.SetActive(true); break;
                case OpType.放技能: _pomo.SetActive(true); break;
                case OpType.移动: _moving.SetActive(true); break;
                case OpType.调查: _diaocha.SetActive(true); break;
                case OpType.踢罐子: _kick.SetActive(true); break;
                case OpType.采集: _pickup.SetActive(true); break;
                case OpType.捡起: _jianqi.SetActive(true); break;
                case OpType.摄像机: _cam.SetActive(true); break;
                case OpType.打坐: _dazuo.SetActive(true); break;
                case OpType.快捷吃药: _drug.SetActive(true); break;
                // 无 and any value without a case lands here with no hint shown, though the panel
                // still fades in.
                default: Debug.LogError("没处理的操作指引" + opt); break;
            }
            StopAllCoroutines();
            StartCoroutine(_Fade(duration));
        }
        public void Hide()
        {
            // Hides at once with no fade; deactivating the GameObject also stops the running
            // _Fade.
            gameObject.SetActive(false);
        }
        IEnumerator _Fade(float duration)
        {
            _fade.FadeIn(Const.WhiteHya, 0.24f);
            // A duration of 0 or less waits on a condition that never turns false, so the hint
            // stays until Hide or another Show.
            if (duration > 0)
                yield return new WaitForSeconds(duration);
            else
            {
                yield return new WaitWhile(()=> { return true; });
            }
            _fade.FadeOut(Color.white, 0.618f, () =>
            {
                gameObject.SetActive(false);
            });
        }
    }
}

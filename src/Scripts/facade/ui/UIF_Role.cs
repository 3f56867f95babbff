/*
 * Drives the combat HUD for the player and an optional friend. Every frame it reads HP, SP,
 * vitality and spirituality from the Team singleton, draws them as fill bars and grid scrollbars,
 * refreshes skill button state and cooldowns, and lists visible buffs. Input comes from on-screen
 * buttons (LPressButton onClickDown) and from JoyHelper polling in HotKeyDetect, and both paths go
 * through OnKeyDown and the key-to-action table built in Awake. Which buttons are visible depends
 * on recorded game events and is rebuilt in Awake, in Show, and whenever the player's skill set
 * reports a change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using UnityEngine.UI;
using UnityEngine.EventSystems;

using Buffs;

public class UIF_Role : MonoBehaviour
{
	Transform m_SiXiangYi;
	Image m_HpBar;
	Image m_SpBar;
	Animator m_SPAni;
	Scrollbar m_VpBar;
	Image m_VpGrid;
	Scrollbar m_SpiBar;
	Image m_SpiGrid;
    Button m_PuGong, m_Roll, m_Skill1, m_Skill2, m_FaBao;

    //友方
    Transform m_Frd;
    Text m_FrdName;
	Image m_FrdHpBar, m_FrdMaxHpBar;
	Scrollbar m_LingLiBar;
	Image m_LingLiGrid;
	Button m_XieZhan;
	GameObject m_fxFrdDanger;
	GameObject m_fxFrdHPDrug;
	
	UIF_Fade m_Fade;
	
	/// <summary>
	/// While this holds anything other than KeyCode.None, OnKeyDown drops every key, so touches and
	/// hotkeys are both blocked. Interr sets it, and passing KeyCode.None re-enables input.
	/// </summary>
	KeyCode _interrKey = 0;
	/// <summary>
	/// Seconds left before another shortcut item may be used. OnShortCut sets it to 0.24 and Update
	/// subtracts deltaTime, so it can dip below zero, which still counts as ready.
	/// </summary>
	float _cyCounter = 0;
	
	BuffStateView _bsView = new BuffStateView();
	
	/// <summary>
	/// Filled once in Awake. Dictionary.Add throws on a duplicate key, so each key can be
	/// registered only once.
	/// </summary>
	Dictionary<JoyHelper.Key, Action> _key2Fun = new Dictionary<JoyHelper.Key, Action>();
	
	private void Awake()
	{
		Transform tr = transform;
		// Added at runtime because Show fades through this component.
		m_Fade = gameObject.AddComponent<UIF_Fade>();
        
		//页面内容
		m_SiXiangYi = tr.Find("SiXiangYi/Dir");
		m_HpBar = tr.Find("HpBar/Slider").GetComponent<Image>();
		m_SpBar = tr.Find("SpBar/Slider").GetComponent<Image>();
		
		m_VpBar = tr.Find("VpBar").GetComponent<Scrollbar>();
		m_VpGrid = tr.Find("VpBar/GridMask").GetComponent<Image>();
		m_SpiBar = tr.Find("FaBao/Slider").GetComponent<Scrollbar>();
		m_SpiGrid = tr.Find("FaBao/Slider/GridMask").GetComponent<Image>();
		
		m_SPAni = tr.Find("SpBar").GetComponent<Animator>();
		
		m_PuGong = tr.Find("PuGong/Button").GetComponent<Button>();
        // Button presses go through OnKeyDown instead of calling the player directly, so the
        // interrupt gate also applies to touch input.
        LPressButton.Get(m_PuGong).onClickDown += _ => { OnKeyDown(JoyHelper.Key.普攻); };
        // The lambdas look up the player when the key fires, not when Awake runs, so a player that
        // is replaced later is still reached.
        _key2Fun.Add(JoyHelper.Key.普攻, () => { Singleton<Team>.Get.player.OnPuGongDown(); });
        m_Roll = tr.Find("Roll/Button").GetComponent<Button>();
		LPressButton.Get(m_Roll).onClickDown += _ => { OnKeyDown(JoyHelper.Key.翻滚); };
		_key2Fun.Add(JoyHelper.Key.翻滚, () => { Singleton<Team>.Get.player.OnRoll(); });
		
		m_Skill1 = tr.Find("Skill1/Button").GetComponent<Button>();
		LPressButton.Get(m_Skill1).onClickDown += _ => { OnKeyDown(JoyHelper.Key.技能1); };
		_key2Fun.Add(JoyHelper.Key.技能1, () => { Singleton<Team>.Get.player.OnSkill1Down(); });

		m_Skill2 = tr.Find("Skill2/Button").GetComponent<Button>();
		LPressButton.Get(m_Skill2).onClickDown += _ => { OnKeyDown(JoyHelper.Key.技能2); };
		_key2Fun.Add(JoyHelper.Key.技能2, () => { Singleton<Team>.Get.player.OnSkill2Down(); });
		
		m_FaBao = tr.Find("FaBao/Button").GetComponent<Button>();
		LPressButton.Get(m_FaBao).onClickDown += _ => { OnKeyDown(JoyHelper.Key.法宝技); };
		_key2Fun.Add(JoyHelper.Key.法宝技, () => { Singleton<Team>.Get.player.OnFaBaoDown(); });
		
		_key2Fun.Add(JoyHelper.Key.地图, () => { ResMgr.UI_Map.Show(); });
		
		_bsView.Init(tr.Find("Buffs"));
        
		//友方
		m_Frd = tr.Find("FriendPanel");
		m_FrdHpBar = m_Frd.Find("FriendHpBar/Slider").GetComponent<Image>();
		m_FrdMaxHpBar = m_Frd.Find("FriendHpBar/MaxSlider").GetComponent<Image>();
		
		m_LingLiBar = m_Frd.Find("FriendSpiBar").GetComponent<Scrollbar>();
		m_LingLiGrid = m_Frd.Find("FriendSpiBar/GridMask").GetComponent<Image>();
		
		m_FrdName = m_Frd.Find("FriendName").GetComponent<Text>();
		
		m_XieZhan = m_Frd.Find("FriendSkill/Button").GetComponent<Button>();
		LPressButton.Get(m_XieZhan).onClickDown += _ => { OnKeyDown(JoyHelper.Key.协战技); };
		// The friend may be absent, so the assist action checks for it before calling.
		_key2Fun.Add(JoyHelper.Key.协战技, () => { if (Singleton<Team>.Get.friend) Singleton<Team>.Get.friend.OnSkillXZ(); });
		
		// Both friend effects start hidden. Update toggles the danger effect and SmartUseDrug
		// replays the HP-drug effect.
		m_fxFrdDanger = m_FrdHpBar.transform.Find("FX_UI_FriendDanger").gameObject;
		m_fxFrdDanger.SetActive(false);
		m_fxFrdHPDrug = m_FrdHpBar.transform.Find("FX_UI_FriendHPDrug").gameObject;
		m_fxFrdHPDrug.SetActive(false);
		
		// UpdatePanel reads the player's skills without a null check, so the Team player must
		// already exist when Awake runs.
		UpdatePanel();
	}
	
	void OnClick()
	{
		ResMgr.UI_MAIN.Show(0);
	}
	
	void OnKeyDown( JoyHelper.Key key )
	{
		// Keys with no registered action are ignored silently.
		if ( KeyCode.None != _interrKey ) return;
		if ( _key2Fun.ContainsKey(key) )
		{
			_key2Fun[key]();
		}
	}
	
	//供剧情调用
	public Vector3 GetSPPos() { return m_SpBar.transform.position; }
	
	//用于剧情界面的打断控制
	public void Interr( KeyCode key )
	{
		_interrKey = key;
	}
	
	/// <summary>
	/// Showing activates the object before the fade-in and rebuilds the panel. Hiding here only
	/// starts the fade-out.
	/// </summary>
	public void Show( bool bShow, float fadeDur )
	{
		if ( bShow )
		{
            gameObject.SetActive(true);
            m_Fade.FadeIn(Const.WhiteHya, fadeDur, null);
			UpdatePanel();
		}
		else
		{
            m_Fade.FadeOut(Color.white, fadeDur, null);
		}
	}
	
	void SetBar( Image bar, float cur, float max )
	{
		// The divisor is floored at 1. For cur 30 and max 120 the fill is 0.25; for max 0, Clamp
		// returns 1, so cur 0 gives 0 fill.
		bar.fillAmount = cur/Mathf.Clamp(max, 1f, max);
	}
	
	public void UpdatePanel()
	{
        // Basic attack is always visible, the next three depend on unlocked game events, and the
        // fabao button depends on the player having a fabao skill.
        m_PuGong.transform.parent.gameObject.SetActive(true);
		m_Roll.transform.parent.gameObject.SetActive(ResMgr.gevent.Contains(TaskEvent.EventID.小翻滚锤击));
		m_Skill1.transform.parent.gameObject.SetActive(ResMgr.gevent.Contains(TaskEvent.EventID.小巧招));
		m_Skill2.transform.parent.gameObject.SetActive(ResMgr.gevent.Contains(TaskEvent.EventID.小护身));
		
		m_FaBao.transform.parent.gameObject.SetActive(Singleton<Team>.Get.player.skill.fabaoSkill);
		
		UpdateSkillIcons();
	}
	
	public void SPFlash()
	{
		m_SPAni.Play("Highlighted", -1, 0f);
	}
	
	public void SPSpread()
	{
		m_SPAni.Play("Disabled", -1, 0f);
	}
	
	void UpdateSkillIcons()
	{
        if ( Singleton<Team>.Get.player )
        {
            SkillIcon(m_PuGong, Singleton<Team>.Get.player.skill.pugong);
		    CDSkillIcon(m_Roll, Singleton<Team>.Get.player.skill.roll);
	        CDSkillIcon(m_Skill1, Singleton<Team>.Get.player.skill.skill1);
	        CDSkillIcon(m_Skill2, Singleton<Team>.Get.player.skill.skill2);
		    CDSkillIcon(m_FaBao, Singleton<Team>.Get.player.skill.fabaoSkill);
        }
		if ( Singleton<Team>.Get.friend ) CDSkillIcon(m_XieZhan, Singleton<Team>.Get.friend.Skill.xzSkill);
	}
	
	bool CDSkillIcon(Button bt, SkillNode sk)
	{
        bt.interactable = true;

		// A missing skill makes the icon fully transparent rather than deactivating it, so the
		// button stays in its layout slot.
		Image icon = bt.transform.Find("Icon").GetComponent<Image>();
		icon.sprite = ( null != sk ) ? sk.m_Icon : null;
		icon.color = icon.color.SetAlpha(( null != sk ) ? 1 : 0 );

		// The CD overlay gets the same sprite as the icon, with the same alpha rule.
		Image cd = bt.transform.Find("CD").GetComponent<Image>();
		cd.sprite = ( null != sk ) ? sk.m_Icon : null;
		cd.color = cd.color.SetAlpha(( null != sk ) ? 1 : 0 );
        return bt.IsActive();
	}

	bool SkillIcon(Button bt, SkillNode sk)
	{
        bt.interactable = true;
        bt.image.sprite = (null != sk) ? sk.m_Icon : null;
        bt.image.color = bt.image.color.SetAlpha((null != sk) ? 1 : 0);
        return bt.IsActive();
	}
	
	bool ItemIcon(Button bt, ItemData item)
	{
		bt.image.sprite = ( null != item ) ? item.Icon : null;
		bt.image.color = bt.image.color.SetAlpha(( null != item ) ? 1 : 0 );
        return bt.IsActive();
	}
	
	/// <summary>
	/// Runs only under manual control, and the skill inputs are skipped while caijiBar is set. An
	/// interaction press that OnJiaoHu accepts takes the frame. Otherwise the else-if chain fires
	/// at most one action, in this priority: meditate, attack, roll, skill1, skill2, assist, fabao.
	/// </summary>
	void HotKeyDetect()
	{
        if ( ResMgr.manulCtrl )
        {
			if (!ResMgr.caijiBar)
			{
				if ( !(Input.GetButtonDown("交互") && Singleton<Team>.Get.player.OnJiaoHu()) )
				{
	                // 系统选择大坐
	                if (Singleton<Team>.Get.player.funOnDaZuo != null && JoyHelper.GetDaZuo())
	                {
	                    Singleton<Team>.Get.player.funOnDaZuo(Singleton<Team>.Get.player);
	                }
					else if ( JoyHelper.GetButtonDown(JoyHelper.Key.普攻))
	                {
						OnKeyDown(JoyHelper.Key.普攻);
					}
					else if ( JoyHelper.GetButtonDown(JoyHelper.Key.翻滚) )
					{
						// When the button is not interactable, a red tip appears only if the cost
						// check fails. A press blocked for any other reason is ignored silently.
						if ( m_Roll.interactable ) 
	                        OnKeyDown(JoyHelper.Key.翻滚);
	                    else if (!IsXPSPEnough(Singleton<Team>.Get.player.skill.roll))
	                    {
	                        ResMgr.ShowCenterTip("<color=red>体力不足</color>");
	                    }
					}
					else if ( JoyHelper.GetButtonDown(JoyHelper.Key.技能1) )
					{
						if ( m_Skill1.interactable ) 
	                        OnKeyDown(JoyHelper.Key.技能1);
	                    else if (!IsXPSPEnough(Singleton<Team>.Get.player.skill.skill1))
	                    {
	                        ResMgr.ShowCenterTip("<color=red>剑意不足</color>");
	                    }
					}
	                else if ( JoyHelper.GetButtonDown(JoyHelper.Key.技能2) && m_Skill2.interactable )
					{
						OnKeyDown(JoyHelper.Key.技能2);
					}
	                else if (JoyHelper.GetButtonDown(JoyHelper.Key.协战技) && m_XieZhan.interactable)
	                {
	                    OnKeyDown(JoyHelper.Key.协战技);
	                }
	                else if ( JoyHelper.GetButtonDown(JoyHelper.Key.法宝技) && m_FaBao.gameObject.activeInHierarchy )
					{
						if ( m_FaBao.interactable ) 
	                        OnKeyDown(JoyHelper.Key.法宝技);
	                    else if (!IsXPSPEnough(Singleton<Team>.Get.player.skill.fabaoSkill))
	                    {
	                        ResMgr.ShowCenterTip("<color=red>灵力不足</color>");
	                    }
					}
				}
			}
			
            // The map and item shortcuts are still polled while caijiBar is set, but only under
            // manual control.
            if (JoyHelper.GetAxisDown(JoyHelper.Key.地图, 1f))
			{
				OnKeyDown(JoyHelper.Key.地图);
			}
			
			// Only the first matching shortcut axis is handled each frame.
			if ( JoyHelper.GetAxisDown(JoyHelper.Key.物品1, 1) ) OnShortCut(0);
			else if ( JoyHelper.GetAxisDown(JoyHelper.Key.物品2, -1) ) OnShortCut(1);
			else if ( JoyHelper.GetAxisDown(JoyHelper.Key.物品3, 1) ) OnShortCut(2);
			else if ( JoyHelper.GetAxisDown(JoyHelper.Key.物品4, -1) ) OnShortCut(3);
        }
	}
	
	void OnShortCut( int idx )
	{
		// The counter restarts even when the slot is empty or the bag has none of the item, so any
		// shortcut press starts the 0.24 s lockout.
		if ( _cyCounter <= 0 ) //使用冷却
		{
			_cyCounter = 0.24f; //冷却期
			
			ItemData data = Singleton<Team>.Get.drug.GetShortCut(idx);
			// The item counts if it is held in any bag type. Drug items are sent to SmartUseDrug
			// to choose a target, and other items are used on the player.
			if ( null != data && Singleton<Team>.Get.bag.ItemCount(data.ID, Bag.BagType.全部) > 0 )
			{
				if ( data is ItemDrugData ) SmartUseDrug( (data as ItemDrugData));
				else data.OnUse(Singleton<Team>.Get.player);
				
				ResMgr.UI_GUIDE.DrugGuide(UIF_Guide.DrugResean.快捷吃药, data);
			}
		}
	}
	
	void SmartUseDrug( ItemDrugData drug )
	{
		// For subtype 1, the HP ratios are compared, and a friend that is missing or dead scores
		// 10, above any normal ratio, so the player gets the drug. Example: player 50/100 = 0.5
		// and friend 30/100 = 0.3, so pp < fp is false and the friend is healed. Ties also go to
		// the friend.
		switch(drug.subType)
		{
		case 1: //体力
			float pp = (float)Singleton<Team>.Get.player.curHP / Singleton<Team>.Get.player.maxHP;
			
			Friend f = Singleton<Team>.Get.friend;
			float fp = f ? (f.IsDead() ? 10f : (float)f.curHP / f.maxHP) : 10f;

			if ( pp < fp ) drug.OnUse(Singleton<Team>.Get.player);
			else
			{
				// Turning the effect off then on restarts it, so it replays on back-to-back uses.
				m_fxFrdHPDrug.SetActive(false);
				m_fxFrdHPDrug.SetActive(true);
				drug.OnUse(Singleton<Team>.Get.friend);
			}
			break;
		case 2: // 修行
			// The player is preferred if the drug matches them, then the friend, and the player is
			// the fallback when neither matches.
			if ( drug.Match(Singleton<Team>.Get.player) ) drug.OnUse(Singleton<Team>.Get.player);
			else if ( drug.Match(Singleton<Team>.Get.friend) ) drug.OnUse(Singleton<Team>.Get.friend);
			else drug.OnUse(Singleton<Team>.Get.player);
			break;
		default:
			drug.OnUse(Singleton<Team>.Get.player);
			break;
		}
	}
	
	/// <summary>
	/// The seal state always comes from the player's buffer. A null skill leaves the button
	/// unchanged.
	/// </summary>
	void _RefrashSkillBtn( LPressButton bt, SkillNode sk )
	{
		bool bFengYin = Singleton<Team>.Get.player.m_Buffer.ContainSState(DBuffState.封印);
		if ( sk )
		{
			bt.SetState(bFengYin, IsXPSPEnough(sk));
			bt.SetCD(sk.GetCD());
		}
	}

	/// <summary>
	/// Each cost is checked only when it is positive, and SP is compared against FixedSP(sk) rather
	/// than the raw m_CostSP. Example: vitality cost 2 with curVitality 1.5 returns false. A null
	/// skill returns false.
	/// </summary>
	bool IsXPSPEnough( SkillNode sk )
	{
		if ( sk )
		{
			Player p = Singleton<Team>.Get.player;
			bool bEnough = true;
			if (sk.m_CostSP > 0) 
				bEnough = bEnough && (p.m_JYTalent.SP >= p.m_JYTalent.FixedSP(sk));
			if (sk.m_CostVitality > 0)
				bEnough = bEnough && (p.m_CurAttr.curVitality >= sk.m_CostVitality);
			if (sk.m_CostSpirituality > 0)
				bEnough = bEnough && (p.m_CurAttr.curSpirituality >= sk.m_CostSpirituality);
			return bEnough;
		}
		else return false;
	}
	
	/// <summary>
	/// The bar is max * gridSize wide and filled to cur/max, while the grid mask covers whole units
	/// only. Example: max 5 and gridSize 60 give width 300. With cur 3.7, size is 0.74 and the mask
	/// is 3 * 60 = 180 wide.
	/// </summary>
	void SetGridBar( Scrollbar sbar, Image grid, float cur, float max, float gridSize )
	{
		RectTransform rt = sbar.transform as RectTransform;
		Vector2 sz = rt.sizeDelta;
		rt.sizeDelta = new Vector2(max * gridSize, sz.y);
		sbar.size = cur/max;
		
		int curI = (int)cur;
		sz = grid.rectTransform.sizeDelta;
		grid.rectTransform.sizeDelta = new Vector2(curI * gridSize, sz.y);
	}
	
	void Update()
	{
		//角色属性
		if (_cyCounter>0) _cyCounter -= Time.deltaTime;
		Player p = Singleton<Team>.Get.player;
		if ( p )
		{
	        //罗盘显示
			m_SiXiangYi.transform.parent.gameObject.SetActive(ResMgr.gevent.Contains(TaskEvent.EventID.小罗盘显示));
			// The compass turns about z by the camera's yaw plus the angleLuoPan offset.
			m_SiXiangYi.eulerAngles = new Vector3(0, 0, Camera.main.transform.rotation.eulerAngles.y + ResMgr.angleLuoPan);
            // Clearing the flag after the rebuild makes each skill change trigger exactly one
            // UpdatePanel.
            if (p.m_Skill.hasModified)
            {
                UpdatePanel();
                p.m_Skill.hasModified = false;
            }
            
			//体力
			SetBar(m_HpBar, p.curHP, p.maxHP);
			
			//剑意
			SetBar(m_SpBar, p.m_JYTalent.SP, p.m_JYTalent.SPMax);
			
			//气血
			SetGridBar(m_VpBar, m_VpGrid, p.m_CurAttr.curVitality, p.m_CurAttr.maxVitality, 60);
			//灵力
			SetGridBar(m_SpiBar, m_SpiGrid, p.m_CurAttr.curSpirituality, p.m_CurAttr.maxSpirituality, 12); 
			
			_RefrashSkillBtn(LPressButton.Get(m_Roll), p.m_Skill.roll);
			_RefrashSkillBtn(LPressButton.Get(m_Skill1), p.m_Skill.skill1);
			_RefrashSkillBtn(LPressButton.Get(m_Skill2), p.m_Skill.skill2);
			_RefrashSkillBtn(LPressButton.Get(m_FaBao), p.m_Skill.fabaoSkill);
			
			// The SP bar animation tracks whether skill1 is currently affordable.
			m_SPAni.SetBool("IsSPEnough", IsXPSPEnough(p.m_Skill.skill1));
			
			_bsView.Process(p);
			
			//友方
			Friend f = Singleton<Team>.Get.friend;
			m_Frd.gameObject.SetActive(null != f);
			if ( f ) 
			{
				m_FrdName.text = f.data.Name;
				
				SetBar(m_FrdHpBar, f.curHP, f.maxHP);
				// The second bar shows lostMaxHP as a fraction of maxHP.
				SetBar(m_FrdMaxHpBar, f.lostMaxHP, f.maxHP);
				
				if ( f.Skill.xzSkill ) 
				{
					// Like bFengYin in _RefrashSkillBtn, this flag is true when the friend is
					// sealed, and it is passed as SetState's first argument. The cost argument is
					// always true for the assist skill.
					bool canXieZhan = f.m_Buffer.ContainSState(DBuffState.封印);
					var lpb = LPressButton.Get(m_XieZhan);
					lpb.SetState(canXieZhan, true);
					lpb.SetCD(f.Skill.xzSkill.GetCD());
				}
				
				// The spirituality bar is shown only for the actor with ID ACTORID_LINGER, but its
				// size is updated every frame regardless.
				m_LingLiBar.gameObject.SetActive(f.data.ID == Const.ACTORID_LINGER);
				SetGridBar(m_LingLiBar, m_LingLiGrid, f.m_CurAttr.curSpirituality, f.m_CurAttr.maxSpirituality, 12);
				
				// The danger effect shows below a fifth of max HP. With maxHP 100 it appears at 19
				// HP and below.
				m_fxFrdDanger.SetActive(f.curHP < f.maxHP/5);
			}
		}
		// Input is polled after the HUD refresh every frame, whether or not a player exists.
		HotKeyDetect();
	}
	
	/// <summary>
	/// Keeps one Node per child of the Buffs transform. Each Process hides them all, then fills
	/// them in order from the buffer's runtime list, skipping buffs that have isShowIcon off. Buffs
	/// beyond the node count are not shown.
	/// </summary>
	class BuffStateView : IView
	{
		public BuffStateView(){}
		
		Node[] m_Nodes = null;
		public void Init( Transform tr )
		{
			m_Nodes = new Node[tr.childCount];
			for ( int i = 0; i < tr.childCount; ++i )
			{
				Node n = new Node(tr.GetChild(i));
				n.Hide();
				m_Nodes[i] = n;
			}
		}
		public void SetData( Role r ) {}
		public void Process( Role r )
		{
			foreach( var n in m_Nodes ) n.Hide();

            var list = r.m_Buffer.GetRTData();
            int index = 0;
			foreach( var d in list )
			{
				if ( d.data.isShowIcon )
				{
					m_Nodes[index].SetData(d.data);
					++index;
					// Stops once every node slot is used, so the index never runs past the array.
					if ( index >= m_Nodes.Length ) break;
				}
			}
		}
		
		class Node
		{
			Image icon;
			Transform _tr;
			public Node( Transform tr )
			{
				_tr = tr;
				icon = _tr.GetComponent<Image>();
				// Nodes start hidden, and SetData reactivates them when a buff is assigned.
				Hide();
			}
			public void SetData(IBuffData bd)
			{
				icon.sprite = bd.m_Icon;
				_tr.gameObject.SetActive(true);
			}
			public void Hide() { _tr.gameObject.SetActive(false); }
		}
	}
}

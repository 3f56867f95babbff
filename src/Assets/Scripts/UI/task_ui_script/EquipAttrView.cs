/*
 * Shows seven attribute rows for a role, each with a value text and a change text. Refrash asks
 * the role's equipment for two string arrays indexed by AttrType and gives each row its entry.
 * Before Init, or without a role, all rows are cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipAttrView : IView
{
	public enum AttrType
	{
		生命,
		武术,
		防御,
		会心,
		会效,
		吉运,
		灵力,
		Count,
	}

	private bool bInit;
	private Role _role;
	private ItemEquipData _item;

	public class Node
	{
		private AttrType type;
		private Text value;
		private Text variety;

		public Node(AttrType type, Transform tr)
		{
			this.type = type;
			this.value = tr.Find("Text").GetComponent<Text>();
			this.variety = tr.Find("Variety").GetComponent<Text>();
		}

		public void Show(string[] ori, string[] vstr)
		{
			value.text = ori[(int)type];
			variety.text = vstr[(int)type];
		}

		public void Clear()
		{
			value.text = string.Empty;
			variety.text = string.Empty;
		}
	}

	/// <summary>
	/// Sized by the Count member, so each AttrType before it gets one slot.
	/// </summary>
	private Node[] m_Nodes = new Node[(int)AttrType.Count];

	public void Init(Transform tr)
	{
		m_Nodes[0] = new Node(AttrType.生命, tr.Find("HP"));
		m_Nodes[1] = new Node(AttrType.武术, tr.Find("STR"));
		m_Nodes[2] = new Node(AttrType.防御, tr.Find("DEF"));
		m_Nodes[3] = new Node(AttrType.会心, tr.Find("HuiXin"));
		m_Nodes[4] = new Node(AttrType.会效, tr.Find("HuiXiao"));
		m_Nodes[5] = new Node(AttrType.吉运, tr.Find("Lucky"));
		m_Nodes[6] = new Node(AttrType.灵力, tr.Find("Spirituality"));
		bInit = true;
	}

	public void SetData(Role r)
	{
		_role = r;
		Refrash();
	}

	public void SetData(ItemEquipData equip)
	{
		_item = equip;
		Refrash();
	}

	public void Refrash()
	{
		if (bInit && _role)
		{
			string[] ori, vstr;
			// Both arrays need at least seven entries, because each row indexes them by its
			// AttrType.
			_role.m_Equip.VarietyString(_item, out ori, out vstr, BaseFun.GetModifiedString);
			foreach (var n in m_Nodes)
			{
				if (n != null)
				{
					n.Show(ori, vstr);
				}
			}
		}
		else
		{
			foreach (var n in m_Nodes)
			{
				if (n != null)
				{
					n.Clear();
				}
			}
		}
	}
}

/*
 * Lists the team's main or side quests in a ListView and shows the chosen quest's title and text.
 * Choosing a page copies storyLine or storySide into _quests and asks the list view to redraw from
 * 0. The list view then calls QuestListRequireData, which makes the node count match _quests and
 * binds each node to its quest. An empty list is stood in for by one null entry, which shows as 无.
 * Selecting that entry clears the info texts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 任务：主线、支线两页，列出队伍接到的任务，选中后显示任务内容
/// </summary>
public class UIF_MainQuestPanel : MainBase
{
    public Transform m_Quests;
    public Transform m_Info;

    SlidPageGroup _pages;
    ListView _listView;
    Text _title;
    Text _content;

    List<Quest.Node> _quests = new List<Quest.Node>();

    enum PageIdx
    {
        主线,
        支线
    }

    void Awake()
    {
        var tr = transform;

        // m_Info must have children named "Title" and "Content" with Text components.
        _title = m_Info.Find("Title").GetComponent<Text>();
        _content = m_Info.Find("Content").GetComponent<Text>();

        _listView = m_Quests.GetComponent<ListView>();
        _listView.Init(QuestListRequireData);

        _pages = tr.Find("Pages").GetComponent<SlidPageGroup>();
        _pages.Init(0);
    }

    public override void Show()
    {
        // 4 is the position of 任务 in the main menu's PageIdx.
        backparam = 4;
        base.Show();
    }

    void OnPageSelected(PageButton p)
    {
        var quest = Team.Get.quest;
        // A new list is built from the team's list, so adding the null entry below leaves the
        // team's quest data untouched.
        _quests = new List<Quest.Node>(p.GetIndex() == (int)PageIdx.主线 ? quest.storyLine : quest.storySide);
        if (_quests.Count == 0)
        {
            // The single null entry gives the list one row, drawn as 无, instead of none.
            _quests.Add(null);
        }
        _listView.RefrashShow(0);
    }

    void QuestListRequireData(object param)
    {
        var holder = param as ListView.QDataParam;
        int questCount = _quests.Count;
        int showCount = holder.show.Count;
        // Extra nodes are destroyed and removed; e.g. 5 shown nodes with 2 quests destroys slots 2
        // to 4 and removes 3 entries starting at index 2.
        if (showCount > questCount)
        {
            for (int i = questCount; i < showCount; ++i)
            {
                holder.show[i].slot.Destroy();
            }
            holder.show.RemoveRange(questCount, showCount - questCount);
        }
        else if (showCount < questCount)
        {
            for (int i = showCount; i < questCount; ++i)
            {
                // Missing nodes are allocated by index, so after this the node count equals
                // questCount.
                holder.show.Add(holder.me.AllocNode(i));
            }
        }
        for (int i = 0; i < questCount; ++i)
        {
            var node = holder.show[i];
            var q = _quests[i];
            var txt = node.button.GetComponentInChildren<Text>();
            if (q != null)
            {
                // Finished quests get the (已完成) suffix and gray text.
                txt.text = q.finished ? q.title + "(已完成)" : q.title;
                txt.color = q.finished ? Color.gray : Color.white;
            }
            else
            {
                txt.text = "无";
                txt.color = Color.white;
            }
            // The null entry is bound too, so selecting it hands null data to OnItemSelected.
            node.slot.BindData(q);
        }
    }

    void OnItemSelected(ItemButton ibtn)
    {
        var q = ibtn.data as Quest.Node;
        if (q != null)
        {
            _title.text = q.title;
            // The dir text is appended after a blank line only when it is not empty.
            _content.text = string.IsNullOrEmpty(q.dir) ? q.content : q.content + "\n\n" + q.dir;
        }
        else
        {
            _title.text = string.Empty;
            _content.text = string.Empty;
        }
    }

    public override void OnPageUp()
    {
        _pages.OnPageUp();
    }

    public override void OnPageDown()
    {
        _pages.OnPageDown();
    }

    public override void OnLineUp()
    {
        _listView.OnLineUp();
    }

    public override void OnLineDown()
    {
        _listView.OnLineDown();
    }

    public override void OnScorllDuration(float d)
    {
        // The scroll duration is written straight into the list view's field.
        _listView.m_MoveDuration = d;
    }
}

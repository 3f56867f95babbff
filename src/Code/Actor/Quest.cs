/*
 * Quest log that keeps accepted quests as Node records in two lists, main-line (主线任务) and every
 * other type, plus a running finishCount. AddQuest appends, AddHistory marks a node finished, and
 * RemoveQuest takes a node out. SetData and the Get*Data methods exchange the lists for saving and
 * loading.
 */
using System.Collections.Generic;
using UnityEngine;

///<summary>
/// 任务
///</summary>
public class Quest
{
    List<Quest.Node> _qStoryLine = new List<Quest.Node>();
    List<Quest.Node> _qStorySide = new List<Quest.Node>();

    public Quest()
    {

    }
    ///<summary>
    /// 完成一个任务加1
    ///</summary>
    public int finishCount { get; set; }

    /// <summary>
    /// Return the live lists, not copies, so callers can change the log through them.
    /// </summary>
    public List<Node> storyLine { get { return _qStoryLine; } }
    public List<Node> storySide { get { return _qStorySide; } }

    public void Clear()
    {
        _qStoryLine.Clear();
        _qStorySide.Clear();
    }
    ///<summary>
    /// 接任务
    ///</summary>
    public void AddQuest(QuestType qType, int id, string dir, string title, string content)
    {
        // Any type other than 主线任务 goes to the side list. A repeated ID within the chosen list
        // logs an error and is ignored, though one ID can still sit in both lists.
        if (qType == QuestType.主线任务)
        {
            if (!_qStoryLine.Exists(n => n.ID == id))
            {
                _qStoryLine.Add(new Node() { type = qType, ID = id, dir = dir, title = title, content = content });
            }
            else
            {
                Debug.LogError(string.Format("任务已存在[{0}]{1}", id, content));
            }
        }
        else
        {
            if (!_qStorySide.Exists(n => n.ID == id))
            {
                _qStorySide.Add(new Node() { type = qType, ID = id, dir = dir, title = title, content = content });
            }
            else
            {
                Debug.LogError(string.Format("任务已存在[{0}]{1}", id, content));
            }
        }
    }
    ///<summary>
    /// 标记完成
    ///</summary>
    public void AddHistory(QuestType qType, int id, string content)
    {
        // finishCount rises even when no node with this ID is found.
        ++this.finishCount;

        if (qType == QuestType.主线任务)
        {
            int index = _qStoryLine.FindIndex(n => n.ID == id);
            if (index >= 0)
            {
                _qStoryLine[index].finished = true;
                // Empty content keeps the text given at AddQuest; a null content throws once a
                // node is found.
                if (content.Length > 0)
                {
                    _qStoryLine[index].content = content;
                }
            }
        }
        else
        {
            var index = _qStorySide.FindIndex(n => n.ID == id);
            if (index >= 0)
            {
                _qStorySide[index].finished = true;
                if (content.Length > 0)
                {
                    _qStorySide[index].content = content;
                }
            }
        }
    }
    ///<summary>
    /// 移除
    ///</summary>
    public Node RemoveQuest(QuestType qType, int id)
    {
        // finishCount rises on every call, whether a node is found or not. The search ignores
        // qType: the main line is checked first, then the side list, and null is returned when
        // neither holds the ID.
        ++this.finishCount;

        Node rtn = null;
        int index = _qStoryLine.FindIndex(n => n.ID == id);
        if (index >= 0)
        {
            rtn = _qStoryLine[index];
            _qStoryLine.RemoveAt(index);
        }
        else
        {
            index = _qStorySide.FindIndex(n => n.ID == id);
            if (index >= 0)
            {
                rtn = _qStorySide[index];
                _qStorySide.RemoveAt(index);
            }
        }

        return rtn;
    }

    ///<summary>
    /// 复制数据
    ///</summary>
    public void SetData(int finishCount, List<Node> qsLine, List<Node> qsSide)
    {
        this.finishCount = finishCount;
        // The passed lists are adopted by reference, so later changes made through either side are
        // shared.
        this._qStoryLine = qsLine;
        this._qStorySide = qsSide;
    }
    public List<Node> GetStoryLineData()
    {
        return _qStoryLine;
    }
    public List<Node> GetStorySideData()
    {
        return _qStorySide;
    }
    ///<summary>
    /// 任务节点
    ///</summary>
    [System.Serializable]
    public class Node
    {
        //记录类型
        public QuestType type;

        public int ID;
        public bool finished;
        public string dir;
        public string title;
        public string content;
        public Node()
        {

        }
        public string GetQuestTitle()
        {
            return this.title;
        }
        public string GetQuestTip()
        {
            // Example: content "X" gives the type tip, a full-width colon, a newline, two
            // full-width spaces and "X".
            return string.Format("{0}：\n　　{1}", QuestTypeTip.tip(type), this.content);
        }
    }
}

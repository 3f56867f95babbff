/*
 * Types text into the Text on the same object. Show splits the content into steps, one per counted
 * character, and skips whole color, size, b and i tags so that none is counted or cut. Update
 * advances the clock, and Refrash shows the prefix ending at the step now due. Typed closes any
 * tags still open in that prefix. Finish shows the whole content and stops playing.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 打字机效果：延迟 delay 秒后，在 rollOut 秒内把内容逐字打到同节点的 Text 上
/// 富文本标签整体输出，未闭合的标签在末尾补齐
/// </summary>
public class TextEffectBase : MonoBehaviour
{
    //使用不受 timeScale 影响的时间
    public bool realTime;
    //空字符不计算时间，随下一个字一起出现
    public bool clsNullChar = true;

    public bool isPlaying { get { return _playing; } }

    static readonly string[] RichTags = { "color", "size", "b", "i" };

    Text _text;
    string _content = string.Empty;
    List<int> _steps = new List<int>();
    float _delay;
    float _rollOut;
    float _time;
    bool _playing;

    public void Show(string content, float delay, float rollOut)
    {
        _text = GetComponent<Text>();
        _content = content;
        _delay = delay;
        _rollOut = rollOut;
        _time = 0f;

        _steps.Clear();
        int i = 0;
        while (i < content.Length)
        {
            int end = TagEnd(content, i);
            if (end > i)
            {
                i = end;
                continue;
            }
            ++i;
            // Each step is the length of the prefix ending just after a character. For "a b" with
            // clsNullChar, the steps are 1 and 3, so the space appears together with b.
            if (!(clsNullChar && char.IsWhiteSpace(content[i - 1])))
            {
                _steps.Add(i);
            }
        }

        _playing = true;
        _text.text = string.Empty;
        // Refrashing at once lets a zero delay with a zero rollOut finish in the same call.
        Refrash();
    }

    public void Finish()
    {
        _playing = false;
        _text.text = _content;
    }

    void Update()
    {
        if (_playing)
        {
            _time += realTime ? Time.unscaledDeltaTime : Time.deltaTime;
            Refrash();
        }
    }

    void Refrash()
    {
        float t = _time - _delay;
        if (t < 0f)
        {
            return;
        }
        // Worked example: with 10 steps, rollOut 2 and t 0.5, count is 2, so the prefix up to
        // _steps[1] shows. Once t reaches rollOut, count reaches the step total and Refrash calls
        // Finish.
        int count = _rollOut > 0f ? (int)(_steps.Count * t / _rollOut) : _steps.Count;
        if (count >= _steps.Count)
        {
            Finish();
        }
        else
        {
            // A count of 0 shows nothing yet.
            _text.text = count > 0 ? Typed(_steps[count - 1]) : string.Empty;
        }
    }

    //内容的前 len 个字符，补上未闭合的富文本标签
    string Typed(int len)
    {
        var sb = new StringBuilder(_content, 0, len, len + 16);
        var open = new Stack<string>();
        int i = 0;
        while (i < len)
        {
            int end = TagEnd(_content, i);
            if (end > i)
            {
                // The body is the tag without its angle brackets, such as color=red or /color.
                string body = _content.Substring(i + 1, end - i - 2);
                if (body.StartsWith("/"))
                {
                    // A closing tag pops the most recently opened tag whatever its name, and a
                    // closing tag with nothing open is ignored.
                    if (open.Count > 0) open.Pop();
                }
                else
                {
                    open.Push(TagName(body));
                }
                i = end;
            }
            else
            {
                ++i;
            }
        }
        while (open.Count > 0)
        {
            // Worked example: with "<color=red>ab</color>" and len 12, the result is
            // "<color=red>a</color>".
            sb.Append("</").Append(open.Pop()).Append(">");
        }
        return sb.ToString();
    }

    //i 处是富文本标签时返回标签后的位置，否则返回 i
    static int TagEnd(string s, int i)
    {
        if (s[i] != '<')
        {
            return i;
        }
        int j = s.IndexOf('>', i);
        // A < that is never followed by > is plain text.
        if (j < 0)
        {
            return i;
        }
        string name = TagName(s.Substring(i + 1, j - i - 1).TrimStart('/'));
        // A tag with any other name, such as <x>, is treated as plain characters and is typed one
        // by one.
        return System.Array.IndexOf(RichTags, name) >= 0 ? j + 1 : i;
    }

    static string TagName(string body)
    {
        int eq = body.IndexOf('=');
        // "color=red" gives "color", and "b" stays "b".
        return eq >= 0 ? body.Substring(0, eq) : body;
    }
}

/*
 * Static helpers used across the game. They cover PlayMaker FSM variable access, transform and
 * hierarchy utilities, combat rolls and damage math, rich-text strings for the UI, screenshots,
 * audio and display settings, UI navigation and target search. Most methods keep no state of their
 * own. The exceptions are the counter behind IncCounter and the queue of recent samples, which
 * ClsLoop empties and AddLoop fills and tests, so ClsLoop should run before a new sequence of
 * AddLoop samples. Several methods build on each other: GetBP resolves a name and searches with
 * FindChild, BufferApply rolls through ExtraRate and CheckByLuck, RoleSmartTarget gathers
 * candidates with FindGameObjectsWithTag and scores paths with PathDistanceSqurt, and the Nav
 * methods move selection through GetActiveGO and SetActiveGO.
 */
using HutongGames.PlayMaker;  //PlayMakerFSM
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using XInputDotNetPure;   //joystick震动
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using UnityEngine.EventSystems;
using Cinemachine;
using UnityEngine.AI;

//对业务无关的基础功能函数类
public static class BaseFun
{
    //自动游戏判定，对任意两次摇摆晃动判定ok, 单倍速 2.8秒判定, 双倍速 1.5秒判定
    private const int LoopLen = 24;
    /// <summary>
    /// Shared by every IncCounter call for the lifetime of the program; it is never reset, so each
    /// returned string is distinct until the int wraps.
    /// </summary>
    private static int _counter = 0;
    /// <summary>
    /// Sliding window of the most recent AddLoop samples, capped at LoopLen entries; ClsLoop
    /// empties it.
    /// </summary>
    private static Queue<int> _loopQ = new Queue<int>();

    public static string IncCounter()
    {
        // Post-increment, so the first call returns "_+0", the next "_+1", and so on.
        return "_+" + _counter++;
    }

    public static void ClsLoop()
    {
        _loopQ.Clear();
    }

    //过程判定
    public static bool AddLoop(int v)
    {
        // Until 24 samples have arrived the answer is always false; after that, each new sample
        // pushes the oldest one out, so the window holds exactly the last 24 values.
        _loopQ.Enqueue(v);
        if (_loopQ.Count < LoopLen)
            return false;

        if (_loopQ.Count > LoopLen)
            _loopQ.Dequeue();

        // Copied into a list so the samples can be indexed by position. The first half is checked
        // as three groups of four (indices 0-3, 4-7, 8-11) that must each step forward, and the
        // second half as groups 12-15, 16-19 and 20-23 that must each step backward. Steps between
        // groups are not checked.
        List<int> l = new List<int>(_loopQ);
        for (int j = 0; j < 3; j++)
        {
            //顺时针
            for (int i = j * 4; i < j * 4 + 3; i++)
            {
                // A forward step is +1, or -3 when wrapping around, so values cycling through four
                // states such as 2,3,0,1 pass: 3-2=1, 0-3=-3, 1-0=1.
                int v2 = l[i + 1] - l[i];
                if (v2 != 1 && v2 != -3)
                    return false;
            }

            // (j+3)*24/6 evaluates to 12, 16 and 20 for j = 0, 1, 2, the start of each group in
            // the second half.
            for (int i = (j + 3) * LoopLen / 6; i < (j + 3) * LoopLen / 6 + 3; i++)
            {
                // A backward step is -1, or +3 when wrapping, so a sequence like 1,0,3,2 passes.
                int v2 = l[i + 1] - l[i];
                if (v2 != -1 && v2 != 3)
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Only direct children are switched; their own descendants keep their flags. Children whose
    /// names appear in exclude are left as they are.
    /// </summary>
    public static void ActiveAllChild(Transform tr, bool bActive = true, string[] exclude = null)
    {
        for (int i = 0; i < tr.childCount; i++)
        {
            if (exclude != null && exclude.Contains(tr.GetChild(i).name))
                continue;
            tr.GetChild(i).gameObject.SetActive(bActive);
        }
    }

    public static void DestroyAllChild(this Transform tr, bool imm = false, List<Transform> exclude = null)
    {
        // A destroyed or missing transform is accepted and ignored.
        if (null == tr)
            return;

        if (exclude != null)
        {
            // Excluded transforms are moved up to tr's parent so the destroy loops below do not
            // reach them, then moved back under tr at the end.
            exclude.ForEach(n => n.SetParent(tr.parent));
        }

        if (imm)
        {
            // DestroyImmediate detaches the child at once, so index 0 always refers to the next
            // remaining child and the loop ends when none are left.
            while (tr.childCount > 0)
            {
                UnityEngine.Object.DestroyImmediate(tr.GetChild(0).gameObject);
            }
        }
        else
        {
            // Destroy is deferred to the end of the frame, so childCount does not shrink during
            // the loop and every index is visited; the children still exist until then.
            for (int i = 0; i < tr.childCount; i++)
            {
                UnityEngine.Object.Destroy(tr.GetChild(i).gameObject);
            }
        }

        if (exclude != null)
        {
            exclude.ForEach(n => n.SetParent(tr));
        }
    }

    //求反
    public static float GetInitialVelocityByDistance(float dis, float acc)
    {
        // From v² = 2·a·d: the speed needed to cover dis while decelerating at acc until stopping,
        // e.g. dis 2 and acc 9 give sqrt(36) = 6.
        return Mathf.Sqrt(2 * dis * acc);
    }

    //按名字查找
    public static Transform GetBP(this Transform parent, string name, bool nofindSetParent = true)
    {
        // Returns the named descendant if found. Otherwise it returns the parent itself when
        // nofindSetParent is true, or null when it is false.
        Transform bp = FindChild(parent, name);
        return bp ? bp : (nofindSetParent ? parent : null);
    }

    public static Transform GetBP(this Transform parent, BindPoint bp, bool nofindSetParent = true)
    {
        // BP_Pos means the object's own origin, so no child search is done.
        if (bp == BindPoint.BP_Pos)
        {
            return parent;
        }

        string BP_name;
        switch (bp)          //暂时手动匹配
        {
            case BindPoint.BP_AITarget: return null;
            case BindPoint.BP_Head: BP_name = "Bip001 Head"; break;
            case BindPoint.BP_R_Weapon: BP_name = "Bip001 Prop1"; break;
            case BindPoint.BP_R_Weapon2: BP_name = "Bip001 Prop2"; break;
            case BindPoint.BP_R_Hand: BP_name = "Bip001 R Hand"; break;
            case BindPoint.BP_L_Hand: BP_name = "Bip001 L Hand"; break;
            case BindPoint.BP_R_Foot: BP_name = "Bip001 R Foot"; break;
            case BindPoint.BP_L_Foot: BP_name = "Bip001 L Foot"; break;
            case BindPoint.BP_Spine: BP_name = "Bip001 Spine1"; break;
            case BindPoint.BP_Spine2: BP_name = "Bip001 Spine2"; break;
            default:
                // Bind points without a hand-mapped bone name are searched by the enum member's
                // own name.
                BP_name = Enum.GetName(typeof(BindPoint), bp); break;
        }

        // BP_AITarget returns null above without searching, regardless of nofindSetParent.
        return GetBP(parent, BP_name, nofindSetParent);
    }
    //递归深度遍历查找名字
    public static Transform FindChild(Transform parent, string name)
    {
        // Depth-first, pre-order search: each child is compared before its own subtree is
        // searched, so the first match in hierarchy order wins, not the shallowest one. A null or
        // destroyed parent yields null.
        if (parent)
        {
            foreach (Transform tr in parent)
            {
                if (tr.name == name)
                {
                    return tr;
                }

                Transform foundTr = FindChild(tr, name);
                if (foundTr != null)
                {
                    return foundTr;
                }
            }
        }
        return null;
    }

    //用a量与b量的点积阈值判定夹角，-0.87判定 150-210
    public static bool IsBackFace(IActor wounded, IActor killer)
    {
        // The direction to the killer is flattened to the horizontal plane so height differences
        // do not affect the test. If both stand at the same spot the vector normalizes to zero,
        // the dot product is 0 and the result is false.
        Vector3 a = killer.myTr.position - wounded.myTr.position;
        a.y = 0;
        a.Normalize();
        float cosf = Vector3.Dot(wounded.myTr.forward, a);
        // cos 150° ≈ -0.866, so true means the killer lies more than about 150° away from the
        // wounded actor's forward direction, i.e. behind it.
        return (cosf < -0.87f);
    }

    public static void SetGlobalGameObject(string varName, GameObject go)
    {
        // Looks up a PlayMaker global GameObject variable by name; a missing name is only logged
        // and nothing is set.
        var v = FsmVariables.GlobalVariables.GetFsmGameObject(varName);
        if (null != v)
        {
            v.Value = go;
        }
        else
            UnityEngine.Debug.LogError(go.name + " 变量不存在:" + varName);
    }

    public static GameObject GetGlobalGameObject(string varName)
    {
        // Returns null both when the global holds null and when it does not exist; only the latter
        // logs.
        var v = FsmVariables.GlobalVariables.GetFsmGameObject(varName);
        if (null != v)
        {
            return v.Value;
        }
        UnityEngine.Debug.LogError("变量不存在:" + varName);
        return null;
    }

    public static void SetLocalGameObject(PlayMakerFSM fsm, string varName, GameObject go, bool ignoreError = false)
    {
        // The as-cast turns a variable of another type into null, so a wrong type is reported as
        // missing and is silenced by ignoreError like a missing name.
        var v = fsm.FsmVariables.GetVariable(varName) as FsmGameObject;
        if (null != v)
        {
            v.Value = go;
        }
        else if (!ignoreError)
            UnityEngine.Debug.LogError(fsm.FsmName + " 变量不存在:" + varName, fsm);
    }

    public static GameObject GetLocalGameObject(PlayMakerFSM fsm, string varName, bool ignoreError = false)
    {
        // Unlike the setters that cast directly, a wrong type is logged separately and is always
        // logged, even with ignoreError. ignoreError only silences a missing name. Both failures
        // return null.
        var v = fsm.FsmVariables.GetVariable(varName);
        if (null != v)
        {
            FsmGameObject go = v as FsmGameObject;
            if (null != go)
            {
                return go.Value;
            }
            else
                UnityEngine.Debug.LogError(fsm.FsmName + " 变量类型不符:" + varName, fsm);
        }
        else if (!ignoreError)
            UnityEngine.Debug.LogError(fsm.FsmName + " 变量不存在:" + varName, fsm);
        return null;
    }

    public static void SetLocalVector3(PlayMakerFSM fsm, string varName, Vector3 v, bool ignoreError = false)
    {
        // As with SetLocalGameObject, a variable that is not an FsmVector3 counts as missing.
        var r = fsm.FsmVariables.GetVariable(varName) as FsmVector3;
        if (null != r)
        {
            r.Value = v;
        }
        else if (!ignoreError)
            UnityEngine.Debug.LogError(fsm.FsmName + " 变量不存在:" + varName, fsm);
    }

    public static void SetLocalObject(PlayMakerFSM fsm, string varName, UnityEngine.Object go, bool ignoreError = false)
    {
        // Only an FsmObject variable is accepted; anything else counts as missing.
        var v = fsm.FsmVariables.GetVariable(varName) as FsmObject;
        if (null != v)
        {
            v.Value = go;
        }
        else if(!ignoreError)
            UnityEngine.Debug.LogError(fsm.FsmName + " 变量不存在:" + varName, fsm);
    }

    public static void SetLocalMaterial(PlayMakerFSM fsm, string varName, Material mat, bool ignoreError = false)
    {
        // Only an FsmMaterial variable is accepted; anything else counts as missing.
        var v = fsm.FsmVariables.GetVariable(varName) as FsmMaterial;
        if (null != v)
        {
            v.Value = mat;
        }
        else   if (!ignoreError)
            UnityEngine.Debug.LogError(fsm.FsmName + " 变量不存在:" + varName, fsm);
    }

    public static void SetLocalFloat(PlayMakerFSM fsm, string varName, float f, bool ignoreError = false)
    {
        // A missing name is logged unless ignoreError is set, while a type mismatch is always
        // logged; the same pattern holds in the Int, Str and Bool setters below.
        var v = fsm.FsmVariables.GetVariable(varName);
        if (null != v)
        {
            FsmFloat ff = v as FsmFloat;
            if (null != ff)
                ff.Value = f;
            else
                UnityEngine.Debug.LogError(fsm.FsmName + " 变量类型不符:" + varName, fsm);
        }
        else   if (!ignoreError)
            UnityEngine.Debug.LogError(fsm.FsmName + " 变量不存在:" + varName, fsm);
    }

    public static void AddLocalFloat(PlayMakerFSM fsm, string varName, float f, bool ignoreError = false)
    {
        // Read-modify-write on the FSM variable, so a negative f subtracts.
        var v = fsm.FsmVariables.GetVariable(varName);
        if (null != v)
        {
            FsmFloat ff = v as FsmFloat;
            if (null != ff)
                ff.Value = ff.Value + f;
            else
                UnityEngine.Debug.LogError(fsm.FsmName + " 变量类型不符:" + varName, fsm);
        }
        else if (!ignoreError)
            UnityEngine.Debug.LogError(fsm.FsmName + " 变量不存在:" + varName, fsm);
    }

    public static float GetLocalFloat(PlayMakerFSM fsm, string varName, bool ignoreError = false)
    {
        // NaN is the failure value, so callers must test with float.IsNaN; comparing with == never
        // matches NaN.
        var v = fsm.FsmVariables.GetVariable(varName);
        if (null != v)
        {
            FsmFloat ff = v as FsmFloat;
            if (null != ff)
                return ff.Value;
            else
                UnityEngine.Debug.LogError(fsm.FsmName + " 变量类型不符:" + varName, fsm);
        }
        else if (!ignoreError)
            UnityEngine.Debug.LogError(fsm.FsmName + " 变量不存在:" + varName, fsm);
        return float.NaN;
    }

    public static void SetLocalInt(PlayMakerFSM fsm, string varName, int iValue, bool ignoreError = false)
    {
        var v = fsm.FsmVariables.GetVariable(varName);
        if (null != v)
        {
            FsmInt ig = v as FsmInt;
            if (null != ig)
                ig.Value = iValue;
            else
                UnityEngine.Debug.LogError(fsm.FsmName + " 变量类型不符:" + varName, fsm);
        }
        else if (!ignoreError)
            UnityEngine.Debug.LogError(fsm.FsmName + " 变量不存在:" + varName, fsm);
    }

    public static void SetLocalStr(PlayMakerFSM fsm, string varName, string strValue, bool ignoreError = false)
    {
        var v = fsm.FsmVariables.GetVariable(varName);
        if (null != v)
        {
            FsmString str = v as FsmString;
            if (null != str)
                str.Value = strValue;
            else
                UnityEngine.Debug.LogError(fsm.FsmName + " 变量类型不符:" + varName, fsm);
        }
        else if (!ignoreError)
            UnityEngine.Debug.LogError(fsm.FsmName + " 变量不存在:" + varName, fsm);
    }

    public static void SetLocalBool(PlayMakerFSM fsm, string varName, bool bSet, bool ignoreError = false)
    {
        var v = fsm.FsmVariables.GetVariable(varName);
        if (null != v)
        {
            FsmBool vb = v as FsmBool;
            if (null != vb)
                vb.Value = bSet;
            else
                UnityEngine.Debug.LogError(fsm.FsmName + " 变量类型不符:" + varName, fsm);
        }
        else if (!ignoreError)
            UnityEngine.Debug.LogError(fsm.FsmName + " 变量不存在:" + varName, fsm);
    }

    public static float GetBaseDamage(float str, float def)
    {
        // Attack minus defence, floored at 1: str 10 against def 15 gives -5, which becomes 1, so
        // a hit never heals.
        float v = str - def;
        if (v < 1)                           //伤害最低保证1，防止出现加血的情况
            return 1;
        return v;
    }

    public static void SetLayer(Transform go, int layer, bool bRecursive)
    {
        // With bRecursive every descendant at any depth gets the same layer, not just direct
        // children.
        go.gameObject.layer = layer;
        if (bRecursive)
        {
            for (int i = 0; i < go.childCount; ++i)
            {
                SetLayer(go.GetChild(i), layer, bRecursive);
            }
        }
    }
    //备份层级
    public static void BakLayer(Transform go, Dictionary<GameObject, int> go2layer)
    {
        // Dictionary.Add throws on a key already present, so the dictionary must not already hold
        // any object in this subtree, for example from an earlier backup that was not cleared.
        go2layer.Add(go.gameObject, go.gameObject.layer);
        for (int i = 0; i < go.childCount; ++i)
        {
            BakLayer(go.GetChild(i), go2layer);
        }
    }

    public static float GetAngle(Vector3 v1, Vector3 v2)
    {
        // Normalizing makes the dot product the cosine of the angle between them. Acos gives 0..π
        // radians, and the next line converts that to 0..180 degrees.
        v1 = v1.normalized; v2 = v2.normalized;

        float acos = Mathf.Acos(Vector3.Dot(v1, v2));
        // The result is 360 minus the angle when v1.y is not positive. For example, v1=(0,1,0) and
        // v2=(1,0,0) give 90; with v1=(0,-1,0) the same v2 gives 270.
        float rad = (360.0f * acos) / (Mathf.PI * 2.0f);

        //计算 vt 到 v1 的角度
        return v1.y > 0.0f ? rad : 360.0f - rad;
    }

    public static void CaptureCamera()
    {
        // The file name carries the current time down to ten-thousandths of a second, so captures
        // taken in quick succession get distinct names.
        string cstr = Const.CapturePath + DateTime.Now.ToString("/yyyy-MM-dd-HH-mm-ss-ffff") + ".jpg";
        ScreenCapture.CaptureScreenshot(cstr);
        Debug.Log(string.Format("截屏了一张照片: {0}", cstr));
    }

    public static void CaptureScreenToDesktop()
    {
        // Saves into a fixed-named folder on the user's desktop, created first so the capture has
        // a place to be written.
        string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/牧剑：金丹隐世";
        IOHelper.CreateDirectory(folderPath);
        string cstr = folderPath + DateTime.Now.ToString("/yyyy-MM-dd-HH-mm-ss-ffff") + ".jpg";
        ScreenCapture.CaptureScreenshot(cstr);
        Debug.Log(string.Format("截屏了一张照片: {0}", cstr));
    }

    //截取指定区域，多个相机画面
    public static byte[] CaptureCamera(Camera[] cams, Rect rect)
    {
        // All cameras render into one shared texture in array order, so later cameras draw over
        // earlier ones as their clear settings allow. Each camera's own target texture is restored
        // right after its render.
        RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 24, RenderTextureFormat.BGRA32);
        foreach (var cam in cams)
        {
            var rtB = cam.targetTexture;
            cam.targetTexture = rt;
            cam.Render();
            cam.targetTexture = rtB;
        }

        // ReadPixels reads from whichever RenderTexture is active, so rt must be made active
        // before reading and reset to null afterwards.
        RenderTexture.active = rt;
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();

        RenderTexture.active = null;
        UnityEngine.Object.Destroy(rt);

        // Both temporary objects are destroyed after encoding, so only the returned JPG bytes
        // outlive the call.
        byte[] bytes = screenShot.EncodeToJPG();
        UnityEngine.Object.Destroy(screenShot);
        return bytes;
    }

    public static float SetWidByGridGroup(RectTransform rt, GridLayoutGroup glg, int col)
    {
        // The width counts one spacing per column plus the horizontal padding: 3 columns of 100
        // with spacing 10 and padding 20 give 3·110+20 = 350.
        float wid = col * (glg.cellSize.x + glg.spacing.x) + glg.padding.horizontal;
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, wid);
        return wid;
    }

    public static float SetHgtByGridGroup(RectTransform rt, GridLayoutGroup glg, int row)
    {
        // The same formula vertically: rows × (cell height + spacing) + vertical padding.
        float hgt = row * (glg.cellSize.y + glg.spacing.y) + glg.padding.vertical;
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, hgt);
        return hgt;
    }

    public static string RecordTime(string content)
    {
        // content is parsed into a date by IOHelper, and the result is shown as year, month, day,
        // hour and minute, zero-padded to 4 and 2 digits.
        DateTime date = IOHelper.ToDateTime(content);
        return string.Format("{0:D4}年  {1:D2}月{2:D2}日 {3:D2}:{4:D2}", date.Year, date.Month, date.Day, date.Hour, date.Minute);
    }

    public static string DifficultyRichString(DC dc)
    {
        // Each difficulty maps to a colored rich-text label; an unknown value gets a plain
        // fallback text.
        switch (dc)
        {
            case DC.Easy: return "<color=#7ECC7A>简单</color>";
            case DC.Normal: return "<color=#E6E673>普通</color>";
            case DC.Hard: return "<color=#FFC04C>困难</color>";
            case DC.Inferno: return "<color=#FF3333>梦魇</color>";
            default: return "未定义";
        }
    }

    /// <summary>
    /// Six full-width spaces, used to pad names to a common width.
    /// </summary>
    private const string NameAlign = "　　　　　　";
    public static string FormatRoleInfo(string name, int level)
    {
        // An empty name or level 0 yields an empty string.
        if (name == string.Empty || level == 0)
            return string.Empty;

        // Substring(name.Length) keeps 6 minus the name's length of padding, so a two-character
        // name gets four spaces. A name longer than six characters makes Substring throw.
        return string.Format("{0}{1}等级{2}", name, NameAlign.Substring(name.Length), level);
    }

    private const string SpaceStr = "                                          ";
    public static string SpaceAlign(string t, string a, int maxSpace)
    {
        // The result is a prefixed by as many spaces as t has characters. maxSpace only bounds
        // this: it must not exceed SpaceStr's length and must be at least t.Length, or Substring
        // throws. For example, t="abc", a="x", maxSpace 10 gives "   x".
        string space = SpaceStr.Substring(SpaceStr.Length - maxSpace);
        space = space.Substring(space.Length - t.Length);
        return space + a;
    }

    public static string GetColorHp(this Role p)
    {
        // Current HP turns red when at or below 10% of max, e.g. 8/100 = 0.08; the max value is
        // always shown unstyled after the slash.
        float rate = p.m_CurAttr.curHp / (float)p.m_CurAttr.maxHp;
        string c1 = rate > 0.1f ? "white" : RichColor(RC_Type.生命血量低的红色);
        return string.Format("<color={0}>{1}</color>/{2}", c1, p.m_CurAttr.curHp, p.m_CurAttr.maxHp);
    }

    public static string GetCenterTip(ItemData item, int num)
    {
        // The count suffix appears only for quantities above one.
        if (num > 1)
            return string.Format("『<color=red>{0}</color>』x{1}", item.Name, num);
        else
            return string.Format("『<color=red>{0}</color>』", item.Name);
    }

    //==================================角色基础
    public static string GetColorWX(WXAttr wx)
    {
        // Each element attribute maps to its own color and glyph; values outside the listed ones
        // return a fixed fallback text.
        switch (wx)
        {
            case WXAttr.金: return "<color=yellow>金</color>";
            case WXAttr.木: return "<color=lime>木</color>";
            case WXAttr.水: return "<color=lightblue>水</color>";
            case WXAttr.火: return "<color=red>火</color>";
            case WXAttr.土: return "<color=olive>土</color>";
            case WXAttr.混元: return "<color=black>☯</color>";
            case WXAttr.无: return "<color=white>无</color>";
            default: return "未知的";
        }
    }

    //生成适宜的颜色，供tip显示
    public static string GetColorVariety(int v, string tail = "")
    {
        // Positive values are shown in blue with an up arrow. Negative values are shown as their
        // absolute value in red with a down arrow, e.g. -5 with tail "%" gives "5%➘". Zero gives
        // an empty string, so nothing is displayed.
        if (v > 0)
        {
            return string.Format("<color={2}>{0}{1}➚</color>", v, tail, RichColor(RC_Type.属性增加的蓝色));
        }
        else if (v < 0)
        {
            return string.Format("<color={2}>{0}{1}➘</color>", -v, tail, RichColor(RC_Type.属性减少的红色));
        }

        return string.Empty;
    }

    public static string RichColor(RC_Type rct)
    {
        //coder dd8e75:橙色
        switch (rct)
        {
            // Several types deliberately share one color: the three red kinds return the same hex,
            // and so do the two blue kinds. Unlisted types fall back to white.
            case RC_Type.满足条件的绿色: return "#B6EF8E";
            case RC_Type.不满足条件的红色:
            case RC_Type.生命血量低的红色:
            case RC_Type.属性减少的红色: return "#e23f3f";
            case RC_Type.熟练度的蓝色:
            case RC_Type.属性增加的蓝色: return "#3f9ebd";
            case RC_Type.附带技能的暗金色: return "#ecc54e";
            default: return "white";
        }
    }

    public static void Explode(Vector3 v, ItemData idata, int num)
    {
        // Without a pickup prefab configured on the item, nothing is spawned and an error is
        // logged.
        if (null == idata.mapItem)
        {
            Debug.LogError("爆物品时物品没有配置MapItem. " + idata.Name);
            return;
        }

        // The instance is always created. It is initialized with position, item ID and count only
        // if it carries a MapItem; the count first passes through GetGainNum, so currency drops
        // are scaled by the team's money factor.
        GameObject goL = GameObject.Instantiate(idata.mapItem);
        MapItem mi = goL.GetComponent<MapItem>();
        if (mi)
        {
            mi.Init(v, idata.ID, GetGainNum(num, idata));  //银钱加成点
        }
    }

    public static PlayMakerFSM GetFsm(GameObject go, string name)
    {
        // An exact FSM name match wins. Failing that, a single FSM on the object is returned as a
        // fallback with a warning; with zero or several FSMs the result is null.
        PlayMakerFSM[] fsms = go.GetComponents<PlayMakerFSM>();
        foreach (var v in fsms)
        {
            if (v.FsmName == name)
            {
                return v;
            }
        }

        if (fsms.Length == 1)
        {
            Debug.LogWarning("名字{0}匹配失败，返回了仅有的FSM", go);
            return fsms[0];
        }

        Debug.LogWarning("名字{0}匹配失败，有多个或者没有Fsm，不知道该如何匹配");
        return null;
    }

    public static void ExitGame()
    {
        Application.Quit();
    }
    //==================================

    public static string GetFullPath(GameObject go)
    {
        // Walks from the object up to the scene root, then reverses the names so the result reads
        // root-first, e.g. "Canvas/Panel/Button". The list always has at least one entry, so the
        // final append is in range.
        Transform tr = go.transform;
        List<string> lStr = new List<string>();
        while (tr)
        {
            lStr.Add(tr.name);
            tr = tr.parent;
        }
        lStr.Reverse();
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < lStr.Count - 1; i++)
        {
            sb.Append(lStr[i] + "/");
        }
        sb.Append(lStr[lStr.Count - 1]);
        return sb.ToString();
    }

    //同阵营求和，异阵营求差取幂
    public static bool CheckByLuck(Actor killer, Actor wounded)
    {
        // A missing actor on either side never rolls a success.
        if (null == killer || null == wounded)
            return false;

        int k = killer.lucky;
        int w = wounded.lucky;

        // Same tag: the success chance in percent is the average of both luck values, e.g. 30 and
        // 50 give 40%.
        if (killer.tag == wounded.tag)
        {
            return UnityEngine.Random.Range(0, 100) < (k + w) / 2;
        }

        // Different tags succeed only when the killer's luck is positive. With k=50 and w=10,
        // integer math gives 4000/150=26, plus 40/10=4, plus 5, for 35%. With k=20 and w=80 the
        // sum is -51, which the clamp raises to 1%. Every integer division truncates toward zero.
        if (k > 0)
        {
            //改成线性判断，运气负值对暴击没有作用
            int v = ((k - w) * 100) / (k + 100) + (k - w) / 10 + 5;
            v = Mathf.Clamp(v, 1, 99);
            return UnityEngine.Random.Range(0, 100) < v;
        }
        return false;
    }

    //被击率运气修正  运气50，概率修正1 运动范围0~2
    public static float GetLuckyRate(Actor a)
    {
        // A roll of 0..99 plus luck, scaled to hundredths and clamped to 0..1: luck 50 with a roll
        // of 70 gives 1.2, clamped to 1.
        return Mathf.Clamp((UnityEngine.Random.Range(0, 100) + a.lucky) / 100.0f, 0f, 1f);
    }

    //获取等级比成伤害倍率
    public static float GetRateByLevel(int lev1, int lev2)
    {
        // The level difference is clamped to ±5 and shifted to 0..10, then mapped linearly onto
        // 0.5..2. Equal levels give 1.25, and lev1=12 against lev2=10 gives t=0.7, i.e. 1.55.
        int v = Mathf.Clamp(lev1 - lev2, -5, 5) + 5;
        return Mathf.Lerp(0.5f, 2, v / 10f);
    }

    //获取最近的面前敌人
    public static Actor GetNearFace(List<Actor> l, Actor host)
    {
        return null;
    }

    public static string GetOrignalString(int o, int v, string s, string tail)
    {
        // These three formatters share one parameter list; this one ignores everything but o.
        return string.Format("{0}", o);
    }
    public static string GetModifiedString(int o, int v, string s, string tail)
    {
        // With a change, the string shows old and new values, e.g. o=10, v=5, tail "%" gives
        // "10➙15%"; with v=0 it is just "10%".
        if (v != 0)
            return string.Format("{0}➙{1}", o, o + v) + tail;
        else
            return o + tail;
    }
    public static string GetAttrTitle(int o, int v, string s, string tail)
    {
        // Appends a full-width colon to the title.
        return s + "：";
    }

    //DCLevel效应，下次可以丰富HP类型
    public static string ClsRichColor(string content)
    {
        // Only these four specific opening tags are removed, while every closing tag is removed. A
        // colored segment using any other value keeps its opening tag.
        string s = content.Replace("<color=#7ea562>", string.Empty);
        s = s.Replace("<color=#3f9ebd>", string.Empty);
        s = s.Replace("<color=#ecc54e>", string.Empty);
        s = s.Replace("<color=#e23f3f>", string.Empty);
        s = s.Replace("</color>", string.Empty);
        return s;
    }

    //伤害修正，龟兹伤害修正为0时，实际伤害为-1
    public static int FixedHurtByDCLevel(int hp)
    {
        // Positive damage is scaled by the current difficulty's rate and truncated; zero or
        // negative values pass through unchanged.
        int curHp = (hp > 0) ? (int)(hp * Const.DC_Rate[(int)ResMgr.difficulty]) : hp;

        //最低修改伤害为1
        if (0 == curHp)
            curHp = hp;

        return curHp;
    }

    //搜寻给定范围内任意tag的最弱目标, tag alive
    public static GameObject GetWeakest(Actor p, string tag, float radius)
    {
        // Picks the living actor with the lowest HP fraction within the horizontal radius. ta
        // starts above 1.0 so even full-health actors qualify; on a tie the first one found is
        // kept.
        GameObject[] gos = GameObject.FindGameObjectsWithTag(tag);
        float rad = radius * radius;
        float ta = 1.1f;
        GameObject t = null;
        foreach (var go in gos)
        {
            Actor a = go.GetComponent<Actor>();
            if (a && !a.IsDead())
            {
                float v = (float)a.curHP / a.maxHP;
                Vector3 dis = p.myTr.position - a.myTr.position; dis.y = 0;
                if (dis.sqrMagnitude < rad && v < ta)
                {
                    ta = v;
                    t = go;
                }
            }
        }
        return t;
    }

    //设置声音选项
    public static void UpdateSoundSet()
    {
        //获取显卡肯定支持的分辨率, 第一次进游戏
        Resolution[] resolutions = Screen.resolutions;

        // Only on first launch, when no resolution preference exists yet: if the last entry of
        // Screen.resolutions is exactly 16:9, the game switches to that size in full screen and
        // stores preferences so this branch does not run again.
        if (!PlayerPrefs.HasKey("DisplayResolution") && (float)resolutions[resolutions.Length - 1].width / resolutions[resolutions.Length - 1].height == (16.0f/9))
        {
            Screen.SetResolution(resolutions[resolutions.Length - 1].width, resolutions[resolutions.Length - 1].height, true);
            Screen.fullScreen = true;  //0：ExclusiveFullScreen exclusive fullscreen;   3：FullScreenWindow borderless window

            PlayerPrefs.SetInt("DisplayResolution", 4);
            PlayerPrefs.SetInt("DisplayFullScr", 1);
        }
        // Joystick options are read with defaults: custom layout off (0), vibration on (1).
        ResMgr.joyCfgDIY = PlayerPrefs.GetInt("JoyPlan", 0) != 0;
        ResMgr.joyVibration = PlayerPrefs.GetInt("JoyVibration", 1) == 1;
        
        // Each stored volume is a 0..1 fraction converted to decibels; the keys must match the
        // exposed parameter names on the mixers.
        float volume = PlayerPrefs.GetFloat("MasterVolue", 0.8f);
        ResMgr.soundMgr.mainMixer.audioMixer.SetFloat("MasterVolue", Float2DB(volume));

        volume = PlayerPrefs.GetFloat("BMGVolue", 1f);
        ResMgr.soundMgr.bmgMixer.audioMixer.SetFloat("BMGVolue", Float2DB(volume));

        volume = PlayerPrefs.GetFloat("SEVolue", 1f);
        ResMgr.soundMgr.seMixer.audioMixer.SetFloat("SEVolue", Float2DB(volume));

        volume = PlayerPrefs.GetFloat("TalkVolue", 1f);
        ResMgr.soundMgr.seMixer.audioMixer.SetFloat("TalkVolue", Float2DB(volume));
    }

    //unity混音器加了-20的偏移，所以从-60开始增加1分贝也没效果了，正是造成每次调节语音都重置为3的元凶
    public static float Float2DB(float f)
    {
        // Lerp clamps f to 0..1, so f=0 gives -60 dB, f=1 gives +5 dB and the default 0.8 gives
        // -60+65·0.8 = -8 dB.
        return Mathf.Lerp(-60f, 5f, f);
    }

    //只要是类游戏对象，会有消声器就要用这个，job是3d的
    public static AudioSource PlayClipAtPoint(this AudioClip clip, Vector3 position, AudioMixerGroup amg, float volume = 1f, float spatialBlend = 1f)
    {
        // Creates a throwaway object at the position carrying its own AudioSource, so the sound
        // can be routed to a mixer group.
        GameObject gameObject = new GameObject("One shot audio");
        gameObject.transform.position = position;
        AudioSource audioSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
        audioSource.clip = clip;
        audioSource.spatialBlend = 1.0f;      //3D after loading
        audioSource.volume = volume;
        // This later assignment overrides the 1.0 set just above, so the parameter decides how 3D
        // the sound is.
        audioSource.spatialBlend = spatialBlend;
        audioSource.Play();
        audioSource.outputAudioMixerGroup = amg;
        // The lifetime is the clip length times the time scale, e.g. a 2 s clip at timeScale 0.5
        // lives 1 s; the 0.01 floor keeps a paused game from giving a zero delay that would cut
        // the sound at once.
        UnityEngine.Object.Destroy(gameObject, clip.length * ((Time.timeScale >= 0.01f) ? Time.timeScale : 0.01f));  //timeScale 0时造成声音消失
        return audioSource;
    }

    //==================================UIWindow
    public static void NavVertical(Selectable cur, Selectable pre)
    {
        // Links the two selectables both ways: pre's down goes to cur, and cur's up goes to pre.
        // Only cur is switched to explicit mode. Calling this down a list in order chains the
        // items vertically; a null pre clears cur's up link.
        if (pre)
        {
            var nv = pre.navigation;
            nv.selectOnDown = cur;
            pre.navigation = nv;
        }

        Navigation nv2 = cur.navigation;
        nv2.mode = Navigation.Mode.Explicit;
        nv2.selectOnUp = pre;
        cur.navigation = nv2;
    }

    //导航右键
    public static void NavRight()
    {
        // Moves the event-system selection to the current item's explicit right neighbour. Nothing
        // happens when nothing is selected, the selection has no Selectable, or no neighbour is
        // set; NavLeft, NavUp and NavDown work the same way.
        GameObject cur = GetActiveGO();
        if (cur)
        {
            Selectable curSa = cur.GetComponent<Selectable>();
            if (curSa)
            {
                if (curSa.navigation.selectOnRight)
                {
                    SetActiveGO(curSa.navigation.selectOnRight.gameObject);
                }
            }
        }
    }

    //导航左键
    public static void NavLeft()
    {
        GameObject cur = GetActiveGO();
        if (cur)
        {
            Selectable curSa = cur.GetComponent<Selectable>();
            if (curSa)
            {
                if (curSa.navigation.selectOnLeft)
                {
                    SetActiveGO(curSa.navigation.selectOnLeft.gameObject);
                }
            }
        }
    }

    //导航上键
    public static void NavUp()
    {
        GameObject cur = GetActiveGO();
        if (cur)
        {
            Selectable curSa = cur.GetComponent<Selectable>();
            if (curSa)
            {
                if (curSa.navigation.selectOnUp)
                {
                    SetActiveGO(curSa.navigation.selectOnUp.gameObject);
                }
            }
        }
    }

    //导航下键
    public static void NavDown()
    {
        GameObject cur = GetActiveGO();
        if (cur)
        {
            Selectable curSa = cur.GetComponent<Selectable>();
            if (curSa)
            {
                if (curSa.navigation.selectOnDown)
                {
                    SetActiveGO(curSa.navigation.selectOnDown.gameObject);
                }
            }
        }
    }

    public static bool CallFun(Func<bool> fun)
    {
        try
        {

            // Any exception is logged and turned into false, so callers cannot tell a thrown error
            // from a normal false result.
            return fun();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
    }

    //返回Collider 距给定点最近 的包围盒上的一点
    public static Vector3 ClosestPointOnBounds(Transform tr, Vector3 pos)
    {
        // With a collider, returns the nearest point on its axis-aligned bounding box; a pos
        // inside the box comes back unchanged.
        Collider col = tr.GetComponent<Collider>();
        if (col)
        {
            return col.ClosestPointOnBounds(pos);
        }
        // Without a collider, returns the point 0.5 units from the object's origin toward pos; if
        // pos equals the origin the direction is zero and the origin itself is returned.
        Vector3 dir = pos - tr.position;
        return tr.position + (dir.normalized * 0.5f);
    }

    //==================================技能React
    private static string[] _levelNames = { "", "一重", "二重", "三重", "四重", "五重", "六重", "七重", "八重", "九重" };
    public static string GetSkillLevelString(SkillNodeBase sk, int level)
    {
        // Levels below the skill's maximum index the name table, where index 0 is empty and
        // entries run to 9. Reaching or passing the maximum gives the completion label. A level
        // below the maximum but above 9 would index past the table.
        return level < sk.MaxLevel() ? _levelNames[level] : "大成";
    }

    //==================================SkillNode
    public static OffMeshLink GetOffMeshLink(Vector3 pos)
    {
        // Returns the first tagged link whose start or end lies within 1 unit of pos; tagged
        // objects lacking the component are logged and skipped.
        GameObject[] gos = GameObject.FindGameObjectsWithTag(TagDef.OffMeshLink);
        foreach (var go in gos)
        {
            OffMeshLink oml = go.GetComponent<OffMeshLink>();
            if (oml)
            {
                if (Vector3.Distance(oml.startTransform.position, pos) < 1 || 
                    Vector3.Distance(oml.endTransform.position, pos) < 1)
                {
                    return oml;
                }
            }
            else
            {
                Debug.LogError("GameObject不包含OffMeshLink组件.");
            }
        }
        return null;
    }

    public static float GetHalfRandValue(float v)
    {
        // Random.Range with floats includes both ends, so the result lies in [v/2, v], e.g. 2..4
        // for v=4.
        return UnityEngine.Random.Range(0, v / 2) + v / 2;
    }

    public static void SetActiveGO(GameObject go)
    {
        // Wrappers over the current EventSystem's selection, used by the Nav methods.
        EventSystem.current.SetSelectedGameObject(go);
    }

    public static GameObject GetActiveGO()
    {
        return EventSystem.current.currentSelectedGameObject;
    }

    public static bool IsActiveGO(GameObject go)
    {
        return GetActiveGO() == go;
    }

    public static SkillNode CloneSkillAtActor(SkillNode sk, Actor a)
    {
        if (sk)
        {
            // The clone is parented under the actor's transform before Init runs; a null skill
            // yields null.
            SkillNode skClone = sk.Clone();
            skClone.transform.SetParent(a.myTr);
            skClone.Init(a);
            return skClone;
        }
        return null;
    }

    public static bool HasJoy()
    {
        // Only the first reported joystick is checked; an empty name there counts as no joystick.
        string[] joyStick = Input.GetJoystickNames();
        return joyStick.Length > 0 && joyStick[0].Length > 0;
    }

    //找子节点的索引值
    public static int GetChildIndex(Transform parent, Transform child)
    {
        // Compares direct children only; -1 means child is not directly under parent.
        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i) == child)
                return i;
        }
        return -1;
    }

    //用UI三角形平滑移动，然后移动列表
    public static void ScrollPanelBySelect(Transform panel, Transform select, Transform refTop, Transform refBottom, float time = 0.618f)
    {
        //上下4格
        Vector3 selectPos = select.position;
        //剩余距离
        Vector3 offset = Vector3.zero;

        // If the selected item sits above the top reference, the panel is shifted so the item
        // lands at the top line. For example, top at y 500 and item at 540 give an offset of -40.
        // Below the bottom reference it is shifted up to it, and between the two nothing moves.
        if (refTop.position.y < selectPos.y)
        {
            offset = refTop.position - selectPos;
        }
        else if (refBottom.position.y > selectPos.y)
        {
            offset = refBottom.position - selectPos;
        }
        else
        {
            return;
        }

        // Only the vertical offset is kept, so the panel never slides sideways or in depth.
        offset.z = 0; offset.x = 0;

        Vector3 nv = panel.position + offset;

        // iTween moves the panel smoothly, ignoring time scale so the scroll still plays while the
        // game is paused.
        var ul = new Hashtable();
        ul.Add("position", nv);
        ul.Add("time", time);
        ul.Add("ignoretimescale", true);
        iTween.MoveTo(panel.gameObject, ul);
    }

    public static GameObject[] FindGameObjectsWithTag(string tag)
    {
        GameObject[] monstersL = GameObject.FindGameObjectsWithTag(tag);

        // While the team's zhentong flag is set, a search for monsters also returns ghost-tagged
        // objects, placed ahead of the monsters.
        if (tag == TagDef.Monster && Singleton<Team>.Get.zhentong)
        {
            GameObject[] ghostL = GameObject.FindGameObjectsWithTag(TagDef.Ghost);
            monstersL = ghostL.Concat(monstersL).ToArray();
        }

        return monstersL;
    }

    //未验证
    public static GameObject RoleSmartTarget(Vector3 pos, float radius, bool ignoreSleep, string tag)
    {
        // Candidates come from FindGameObjectsWithTag, so ghosts are included for monster searches
        // under the same flag.
        GameObject[] monstersL = FindGameObjectsWithTag(tag);

        float rad = radius * radius;
        GameObject target = null;
        foreach (var go in monstersL)
        {
            IActor ia = go.GetComponent<IActor>();
            if (ia != null && !ia.IsDead())
            {
                Monster m = ia as Monster;
                if (ignoreSleep && m && m.m_Buffer.ContainSState(DBuffState.昏睡))   //sleeping
                    continue;

                Vector3 dis = pos - ia.myTr.position;
                // Targets more than 1.6 units above or below pos are skipped, regardless of
                // horizontal distance.
                if (Mathf.Abs(dis.y) > 1.6f)
                    continue;

                // rad shrinks to each accepted target's squared distance, so every later candidate
                // must be strictly closer. The distance here is 3D, including the height
                // difference.
                if (dis.sqrMagnitude < rad)
                {
                    bool isFly = m && m.agent && (m.agent.m_Mode == Walker.Mode.凌空飞行);
                    if (isFly)
                    {
                        // Flying monsters are accepted on distance alone, without a NavMesh path
                        // check.
                        rad = dis.sqrMagnitude;
                        target = go;
                    }
                    else
                    {
                        // Ground targets need a complete NavMesh path using area mask 1, the first
                        // navigation area only. The path's summed squared segment lengths must
                        // also be below 1.5 times the current best squared distance.
                        NavMeshPath path = new NavMeshPath();
                        //优化，计算是否可达
                        bool canReach = NavMesh.CalculatePath(pos, ia.myTr.position, 1, path)
                            && path.status == NavMeshPathStatus.PathComplete;
                        //优化，取路径短小的一个
                        canReach = canReach && PathDistanceSqurt(path) < 1.5f * rad;
                        if (canReach)
                        {
                            rad = dis.sqrMagnitude;
                            target = go;
                        }
                    }
                }
            }
        }
        return target;
    }

    //距离平方加总
    public static float PathDistanceSqurt(NavMeshPath path)
    {
        // Fewer than two corners means no path segments; the huge return value makes the length
        // check in RoleSmartTarget fail.
        if (path.corners.Length < 2)
        {
            return int.MaxValue;
        }

        float dis = 0f;

        // Sums the squares of each segment rather than squaring the total, so a bent path scores
        // lower than its length squared. Corners (0,0,0), (3,0,0), (3,0,4) give 9+16 = 25.
        for (int i = 1; i < path.corners.Length; i++)
        {
            Vector3 v = path.corners[i] - path.corners[i - 1];
            dis += v.sqrMagnitude;
        }

        return dis;
    }

    //返回含有Mesh的节点
    public static GameObject GetMeshChild(GameObject go)
    {
        // Checks the object itself and then its direct children only, returning the first that has
        // any Renderer; grandchildren are not searched.
        if (go.GetComponent<Renderer>())
        {
            return go;
        }

        Transform tr = go.transform;
        for (int i = 0; i < tr.childCount; ++i)
        {
            var pTr = tr.GetChild(i);
            if (pTr.GetComponent<Renderer>())
            {
                return pTr.gameObject;
            }
        }

        return null;
    }

    //处理施放Buff和伤害buff，处理附带相关的逻辑
    //返回附带策略是否命中，由上御层传递道具信息掉落
    public static bool BufferApply(Actor killer, Actor wounded, UnityEngine.Object param, Buffs.CfgNode[] buffs)
    {
        // A dead target receives nothing and the result is false.
        if (wounded.IsDead())
            return false;

        // Becomes true if any buff in the list is applied, not only the last one.
        bool bNotWuDi = false;
        foreach (var bn in buffs)
        {
            //被霸体或无敌单位的处理
            if (wounded.fstate == FState.霸体 || wounded.fstate == FState.无敌)
            {
                switch (bn.buff.m_State)
                {
                    case DBuffState.冰冻:
                    case DBuffState.定身:
                    case DBuffState.封印:
                    case DBuffState.疯魔:
                    case DBuffState.眩晕:
                    case DBuffState.混乱:
                    case DBuffState.震慑:
                    case DBuffState.昏睡:
                    case DBuffState.麻痹:
                        continue;
                }
            }

            //剧毒触发率修正
            float extraRate = BaseFun.ExtraRate(wounded, bn);

            //触发输入的技能，默认10%触发
            if (UnityEngine.Random.Range(0, 100) < bn.rate + extraRate || CheckByLuck(killer, wounded))
            {
                // The buff is added with the killer's GameObject as source, or null when there is
                // no killer.
                wounded.m_Buffer.AddBuffer(bn.buff, bn.duration, killer ? killer.gameObject : null, param);
                bNotWuDi = true;
            }
        }
        return bNotWuDi;
    }

    //剧毒触发率随流血修正  流血时触发率提高30
    private static float ExtraRate(Actor a, Buffs.CfgNode bn)
    {
        // The poison types get +30 percentage points while the target is bleeding; every other
        // buff state gets no bonus.
        switch (bn.buff.m_State)
        {
            case DBuffState.赤毒:
            case DBuffState.瘴毒:
            case DBuffState.尸毒:
            case DBuffState.腐毒:
            case DBuffState.奇毒:
                return a.m_Buffer.ContainSState(DBuffState.流血) ? 30 : 0;
            default:
                return 0;
        }
    }

    //是否处于任意一种毒状态
    public static bool HasDuState(Actor a)
    {
        // True if the actor carries at least one of the five poison states.
        return a.m_Buffer.ContainSState(DBuffState.奇毒)
            || a.m_Buffer.ContainSState(DBuffState.赤毒)
            || a.m_Buffer.ContainSState(DBuffState.瘴毒)
            || a.m_Buffer.ContainSState(DBuffState.尸毒)
            || a.m_Buffer.ContainSState(DBuffState.腐毒);
    }

    //对等目标检测，sample目标 与 myTag一样
    public static bool IsTag(string tag1, string tag2)
    {
        // Asymmetric: with zhentong set, a ghost matches a monster tag, but a monster does not
        // match a ghost tag.
        if (tag1 == tag2)
            return true;

        if (tag2 == TagDef.Monster && Singleton<Team>.Get.zhentong)
            return tag1 == TagDef.Ghost;

        return false;
    }

    //起始 向上投影点 直线相交  起始 向下投影点 直线相交 重设y
    public static void ToGround(GameObject go)
    {
        RaycastHit hit;
        NavMeshHit hit2;
        // Tries the nearest NavMesh point within 100 units first, which can also move the object
        // sideways. Failing that it takes the first surface hit by a 100-unit ray downward, then
        // one upward. If all three miss, the object stays where it is.
        if (NavMesh.SamplePosition(go.transform.position, out hit2, 100, NavMesh.AllAreas))
        {
            go.transform.position = hit2.position;
        }
        else if (Physics.Raycast(go.transform.position, Vector3.down, out hit, 100))
        {
            go.transform.position = hit.point;
        }
        else if (Physics.Raycast(go.transform.position, Vector3.up, out hit, 100))
        {
            go.transform.position = hit.point;
        }
    }

    public static bool HitSomeoneBySkill(GameObject caster, GameObject other, SkillNode sk, float dmgFactor = 1.0f)
    {
        // Only casters carrying an Actor can hit; otherwise nothing happens and the result is
        // false.
        Actor killer = caster.GetComponent<Actor>();
        if (null == killer)
        {
            return false;
        }

        Player p = killer as Player;
        // A player's skill that sets the AI target also locks the player's smart targeting onto
        // the object being hit.
        if (p && sk.m_SetAITarget)
        {
            p.smartLock.AttackTarget(p, other);
        }

        bool bCasterDamage = false;
        // HitOther reports through the ref flag, which is returned unchanged.
        sk.HitOther(caster.gameObject, other, dmgFactor, ref bCasterDamage);
        return bCasterDamage;  //单杀
    }

    //角度360映射
    public static float To360(float angle)
    {
        // C#'s % keeps the sign of the dividend, so -30 % 360 is -30 and is lifted to 330, while
        // 725 becomes 5.
        float a = angle % 360.0f;
        if (a < 0.0f)
            return a + 360.0f;

        return a;
    }

    public static int GetGainNum(int num, ItemData item)
    {
        // Only currency items are scaled by the team's money factor, truncated toward zero: 15 at
        // 1.2 gives 18. Other item types keep their count.
        switch (item.MainType)
        {
            case ItemData.iType.货币类:
                return (int)(num * Singleton<Team>.Get.m_MoneyGetFactor);
            default:
                return num;
        }
    }

    //碰撞体半径(角色控制器或碰撞体,世界尺度)
    public static float GetColliderRadius(GameObject go)
    {
        // A CharacterController radius is local, so it is scaled by the object's world x scale.
        CharacterController cc = go.GetComponent<CharacterController>();
        if (cc)
            return cc.radius * go.transform.lossyScale.x;

        Collider col = go.GetComponent<Collider>();
        // Collider bounds are already in world space, so the larger horizontal half-extent is used
        // directly; with neither component the radius is 0.
        if (col)
            return Mathf.Max(col.bounds.extents.x, col.bounds.extents.z);

        return 0f;
    }
}

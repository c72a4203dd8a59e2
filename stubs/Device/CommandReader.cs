// Stand-in of the devices: the touch screen, the mouse, the keyboard and the display. Written for this project's
// headless build, not a device driver. The start feeds it lines (its standard input); it carries out one command
// between two frames, in order, through the UI's own events (UICamera, as a touch delivers them) and the engine
// stand-in's keys (Input), and prints one line for each, or what the screen holds (show).
//   click <path> [x y]    press <path> [x y]    release <path>    drag <path> <path>    type <path> <text>
//   key <KeyCode>         wait <frames>         show [path]
// A path is as GameObject.Find takes it ("UI Root/UI_Login/Btn_OtherID"); x y: a point on the object, in its own
// coordinates (e.g. a point of a map's ground tile); without it the touch is on the object's position.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

public class CommandReader
{
    ConcurrentQueue<string> m_queueLines = new ConcurrentQueue<string>();
    TextWriter m_cOut;
    int m_iWait;

    public CommandReader(TextReader cIn, TextWriter cOut)
    {
        m_cOut = cOut;
        Thread t = new Thread(() =>
        {
            string strLine;
            while ((strLine = cIn.ReadLine()) != null) m_queueLines.Enqueue(strLine);
        });
        t.IsBackground = true;
        t.Start();
    }

    // 每幀之前: 執行下一個指令 (wait 中則等)
    public void BetweenFrames()
    {
        if (m_iWait > 0) { m_iWait--; return; }
        string strLine;
        while (m_queueLines.TryDequeue(out strLine))
        {
            strLine = strLine.Trim();
            if (strLine.Length == 0) continue;
            string strResult;
            try { strResult = Do(strLine); }
            catch (Exception e) { Debug.LogException(e); strResult = "failed: " + e.Message; }
            m_cOut.WriteLine("> " + strLine + ": " + strResult);
            return;
        }
    }

    string Do(string strLine)
    {
        string[] aryCmd = strLine.Split(new[] { ' ' }, 2);
        string strArgs = aryCmd.Length > 1 ? aryCmd[1].Trim() : "";
        string[] aryWords = strArgs.Split(' ');
        GameObject go, goTarget;
        Vector3 v3Point;
        string strWhy;
        switch (aryCmd[0])
        {
            case "click":
            case "press":
                if ((go = Touched(aryWords, out v3Point, out strWhy)) == null) return strWhy;
                UICamera.SetPosition(v3Point);
                Input.Press(KeyCode.Mouse0, true);
                if (aryCmd[0] == "press")
                {
                    if (!UICamera.IsHittable(go)) return "not hittable (its collider is off)";
                    UICamera.Press(go, true);
                    return "pressed, held";
                }
                Input.Press(KeyCode.Mouse0, false);
                if (!UICamera.Click(go)) return "not hittable (its collider is off)";
                return "clicked" + Button(go);
            case "release":
                if ((go = Find(strArgs, out strWhy)) == null) return strWhy;
                if (UICamera.currentTouch == null || UICamera.currentTouch.pressed != go) return "not pressed";
                Input.Press(KeyCode.Mouse0, false);
                UICamera.Press(go, false);
                // NGUI: 在按下的物件上放開即是點擊
                UICamera.Notify(go, "OnClick", null);
                UICamera.currentTouch = null;
                return "released, clicked";
            case "drag":
                for (int i = 1; i < aryWords.Length; i++)
                {
                    go = Find(string.Join(" ", aryWords, 0, i), out strWhy);
                    goTarget = go != null ? Find(string.Join(" ", aryWords, i, aryWords.Length - i), out strWhy) : null;
                    if (goTarget == null) continue;
                    Input.Press(KeyCode.Mouse0, true);
                    Input.Press(KeyCode.Mouse0, false);
                    // 拖曳量是螢幕像素 (NGUI), 經 UI 攝影機換算
                    Camera cCam = UICamera.currentCamera;
                    Vector3 v3Delta = cCam != null ? cCam.WorldToScreenPoint(goTarget.transform.position) - cCam.WorldToScreenPoint(go.transform.position)
                        : goTarget.transform.position - go.transform.position;
                    if (!UICamera.DragAndDrop(go, new Vector2(v3Delta.x, v3Delta.y), goTarget)) return "not hittable (its collider is off)";
                    return "dragged and dropped on " + goTarget.name;
                }
                return Missing(aryWords) + " (drag <path> <path>)";
            case "type":
                for (int i = 1; i <= aryWords.Length; i++)
                {
                    if ((go = Find(string.Join(" ", aryWords, 0, i), out strWhy)) == null) continue;
                    UIInput cInput = go.GetComponent<UIInput>();
                    if (cInput == null) return "no text input (UIInput) on " + go.name;
                    string strText = string.Join(" ", aryWords, i, aryWords.Length - i);
                    // 選取輸入框, 逐字輸入 (每字一次 onChange), 再按 Enter (onSubmit)
                    UICamera.Select(go);
                    if (strText.Length == 0) cInput.value = "";     // 沒有文字: 刪去原有的字
                    for (int iLen = 1; iLen <= strText.Length; iLen++) cInput.value = strText.Substring(0, iLen);
                    cInput.Submit();
                    return "typed, value \"" + cInput.value + "\"";
                }
                return Missing(aryWords) + " (type <path> <text>)";
            case "key":
                KeyCode eKey;
                if (!Enum.TryParse(strArgs, true, out eKey) || !Enum.IsDefined(typeof(KeyCode), eKey)) return "no such KeyCode";
                Input.Press(eKey, true, true);
                return "pressed for one frame";
            case "wait":
                if (!int.TryParse(strArgs, out m_iWait) || m_iWait < 0) { m_iWait = 0; return "wait <frames>"; }
                return "waiting " + m_iWait + " frames";
            case "show":
                StringBuilder sb = new StringBuilder();
                if (strArgs.Length > 0)
                {
                    if ((go = Find(strArgs, out strWhy)) == null) return strWhy;
                    bool bMap = false;
                    for (Transform t = go.transform; t != null; t = t.parent) bMap |= t.name == "Map";
                    Show(sb, go, 0, bMap);
                }
                else
                {
                    foreach (GameObject goRoot in Engine.s_listRoots.ToArray())
                        if (goRoot && goRoot.activeInHierarchy && goRoot.GetComponent<UIRoot>() != null) Show(sb, goRoot, 0, false);
                }
                return "at frame " + Time.frameCount + "\n" + sb.ToString().TrimEnd('\n');
            default:
                return "unknown command (click, press, release, drag, type, key, wait, show)";
        }
    }

    // 路徑 (可加物件上的一點 x y) 指的物件, 及觸碰點的世界座標
    static GameObject Touched(string[] aryWords, out Vector3 v3Point, out string strWhy)
    {
        float x, y;
        int n = aryWords.Length;
        GameObject go;
        if (n > 2 && float.TryParse(aryWords[n - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
            && float.TryParse(aryWords[n - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)
            && (go = Find(string.Join(" ", aryWords, 0, n - 2), out strWhy)) != null)
        {
            v3Point = go.transform.TransformPoint(new Vector3(x, y));
            return go;
        }
        go = Find(string.Join(" ", aryWords), out strWhy);
        v3Point = go != null ? go.transform.position : Vector3.zero;
        return go;
    }

    // 參數的開頭或結尾找不到啟用的物件時, 說明原因 (有一段是未啟用的物件: not active)
    static string Missing(string[] aryWords)
    {
        string strWhy;
        for (int i = 0; i < aryWords.Length; i++)
            if ((Find(string.Join(" ", aryWords, 0, i + 1), out strWhy) == null && strWhy == "not active")
                || (Find(string.Join(" ", aryWords, i, aryWords.Length - i), out strWhy) == null && strWhy == "not active")) return strWhy;
        return "no such object";
    }

    static string Button(GameObject go)
    {
        UIButton cBtn = go.GetComponent<UIButton>();
        return cBtn != null && !cBtn.isEnabled ? " (the button is disabled)" : "";
    }

    // 找場景中啟用的物件; 找不到時說明: 沒有此物件, 或未啟用
    static GameObject Find(string strPath, out string strWhy)
    {
        strWhy = null;
        GameObject go = strPath.Length > 0 ? GameObject.Find(strPath) : null;
        if (go != null) return go;
        string[] ary = strPath.TrimStart('/').Split(new[] { '/' }, 2);
        foreach (GameObject goRoot in Engine.s_listRoots.ToArray())
        {
            if (!goRoot) continue;
            Transform t = ary.Length > 1 ? (goRoot.name == ary[0] ? goRoot.transform.Find(ary[1]) : null) : FindInactive(goRoot.transform, ary[0]);
            if (t != null) { strWhy = "not active"; return null; }
        }
        strWhy = "no such object";
        return null;
    }

    static Transform FindInactive(Transform t, string strName)
    {
        if (t.name == strName) return t;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform r = FindInactive(t.GetChild(i), strName);
            if (r != null) return r;
        }
        return null;
    }

    // 一個物件一行, 依深度縮排, 加上它顯示的內容; 地圖 ("Map") 上的物件 (地面, 角色 ...) 加上位置
    static void Show(StringBuilder sb, GameObject go, int iDepth, bool bMap)
    {
        if (!go.activeInHierarchy) return;
        bMap |= go.name == "Map";
        sb.Append(' ', iDepth * 2).Append(go.name);
        UILabel cLabel = go.GetComponent<UILabel>();
        UISprite cSprite = go.GetComponent<UISprite>();
        UIInput cInput = go.GetComponent<UIInput>();
        UIToggle cToggle = go.GetComponent<UIToggle>();
        UIProgressBar cBar = go.GetComponent<UIProgressBar>();
        UIPopupList cPopup = go.GetComponent<UIPopupList>();
        UIButton cBtn = go.GetComponent<UIButton>();
        if (cLabel != null) sb.Append("  label \"").Append((cLabel.text ?? "").Replace("\n", "\\n")).Append('"');
        if (cSprite != null) sb.Append("  sprite \"").Append(cSprite.spriteName).Append('"');
        if (cInput != null) sb.Append("  input \"").Append(cInput.value).Append('"');
        if (cToggle != null) sb.Append("  toggle ").Append(cToggle.value ? "on" : "off");
        if (cBar != null) sb.Append(cBar is UISlider ? "  slider " : "  bar ").Append(cBar.value.ToString(CultureInfo.InvariantCulture));
        if (cPopup != null) sb.Append("  popup \"").Append(cPopup.value).Append('"');
        if (cBtn != null) sb.Append(cBtn.isEnabled ? "  button enabled" : "  button disabled");
        if (bMap)
        {
            Vector3 v3 = go.transform.localPosition;
            sb.Append("  at ").Append(v3.x.ToString(CultureInfo.InvariantCulture)).Append(',').Append(v3.y.ToString(CultureInfo.InvariantCulture));
        }
        sb.Append('\n');
        for (int i = 0; i < go.transform.childCount; i++) Show(sb, go.transform.GetChild(i).gameObject, iDepth + 1, bMap);
    }
}

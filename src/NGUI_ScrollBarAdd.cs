/*
 * Mirrors a UIScrollBar's value onto its background width and a percentage label. Start records
 * the background's starting width and finds a label whose name contains "percent". Update then
 * acts only when the value differs from the one last handled. It resizes the background to that
 * fraction of the starting width and writes the floored percentage.
 */
using UnityEngine;

[ RequireComponent(typeof(UIScrollBar)) ]
public class NGUI_ScrollBarAdd : MonoBehaviour {
    private UIScrollBar mTargetScroll = null;
    public UIScrollBar TargetScrollBar { get {
        // Uses UnityEngine.Object's bool conversion, so a destroyed component is looked up again,
        // just like a null one.
        if(false == mTargetScroll)
        { mTargetScroll = gameObject.GetComponent<UIScrollBar>(); }
        return mTargetScroll;
    }}
    //The value which by scroll bar in last Update( for check need update or not)
    float m_fLastUpdateValue = -1f;
    public float LastUpdateScrollValue { get {
        return this.m_fLastUpdateValue;
    } private set {
        this.m_fLastUpdateValue = value;
    }}

    //The value which by scroll bar pos init
    int m_iStartWidth_BG = -1;
    public int StartBGWidth
    {
        get
        {
            return this.m_iStartWidth_BG;
        }
        private set
        {
            this.m_iStartWidth_BG = value;
        }
    }

    #region Auto Find show percent label which in scroll bar obj and show percent
    public bool updateBGWidth = true;
    //Show percent label
    public UILabel ShowPercentLabel = null;
    /// <summary>
    /// The update percent lab.
    /// if true will find float tab in target gameObj and not child obj, if find will show scrollbar percent(from value) in tab
    /// </summary>
    public bool updatePercentLab = true;
    #endregion
    // Use this for initialization
    void Start () {
        // Without a background widget, width updates are turned off for the life of the component.
        if(TargetScrollBar && TargetScrollBar.backgroundWidget) {
            this.StartBGWidth = TargetScrollBar.backgroundWidget.width;
        } else {
            this.updateBGWidth = false;
        }
        if(null == ShowPercentLabel && TargetScrollBar) {
            // The search covers the scrollbar's own object as well as its children. It takes the
            // first label whose lowercased name contains "percent", such as "PercentLabel".
            UILabel[] targetLabs = TargetScrollBar.gameObject.GetComponentsInChildren<UILabel>();
            if(null != targetLabs && targetLabs.Length > 0) {
                string checkStr = string.Empty;
                for(int i=0 ; i<targetLabs.Length; ++i) {
                    if(false == targetLabs[i].gameObject)
                    { continue; }

                    checkStr = targetLabs[i].gameObject.name.ToLower();
                    if(checkStr.Contains("percent")) {
                        ShowPercentLabel = targetLabs[i];
                        break;
                    }
                }
            }

            if(false == ShowPercentLabel) {
                this.updatePercentLab = false;
            }
        }
    }
    
    // Update is called once per frame
    void Update () {
        if(UpdateValueCheck()){
            UpdateBGSizeByValue();
            UpdateShowPercentLab();
        }
    }

    bool UpdateValueCheck() {
        if(false == TargetScrollBar)
        { return false; }
        // This is an exact float comparison, so any change, however small, triggers one resize and
        // one label update.
        if(this.LastUpdateScrollValue == TargetScrollBar.value)
        { return false; }

        this.LastUpdateScrollValue = TargetScrollBar.value;
        return true;
    }

    void UpdateBGSizeByValue() {
        // Any exception thrown in this block is caught and dropped, so Update carries on.
        try{
            if(false == this.updateBGWidth)
            { return; }
            if(this.StartBGWidth <= 0)
            { return; }

            // A starting width of 200 at value 0.35 gives a width of 70.
            TargetScrollBar.backgroundWidget.width = Mathf.RoundToInt(this.StartBGWidth * this.LastUpdateScrollValue);
        } catch {
        }
    }

    void UpdateShowPercentLab() {
        try{
            if(false == this.updatePercentLab)
            { return; }
            if(false == this.ShowPercentLabel || false == this.ShowPercentLabel.gameObject)
            { return; }
            // Flooring means 0.999 shows "99%", and only a value of 1 shows "100%".
            int updateShowV = Mathf.FloorToInt(this.LastUpdateScrollValue * 100);
            this.ShowPercentLabel.text = string.Format("{0:G}%", updateShowV);
        } catch {
        }
    }
}

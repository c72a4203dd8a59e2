/*
 * Holds one map element's layout data and decides when its on-screen object exists and is visible.
 * DoInit records the owning map and top-left position, loads the element's record from the shared
 * wem data, and computes the element's rectangle. DoUpdateShowState is then called with the
 * visible area. It creates a CWemShow clone on the first overlap and afterwards hides or shows it
 * as the element leaves or re-enters view.
 */
using UnityEngine;
using System.IO;
using Game.Data;
using Game.Utility.Data;
using Game.Utility;
using Game.Type;

public class CElmDataCtrl : CBaseClientObj
{
	private CMap m_cMainMap;
	public short Left { get; private set; }
	public short Top { get; private set; }
	
	private ROneWemData cOneWem;
	public ROneWemData OneWem { get {return cOneWem;} private set {cOneWem = value;} }
	
	private E_ElmShowState m_eShowState;
	
	private CWemShow m_cShowObj;

	/// <summary>
	/// Element area in the map's flipped y space: yMin is the negative of Top plus one frame
	/// height.
	/// </summary>
	private Rect m_rcShow = new Rect();	// only for near center elm from player
	public Rect FShowRC {get{return m_rcShow;}}
	
	public E_ElmShowState CurrShowState { get { return m_eShowState;}}
	
	public void DoInit(CMap cMasterMap, int iIdx, short shLeft, short shTop, string strElmName)
	{
		m_cMainMap = cMasterMap;
		Left = shLeft;
		Top = shTop;
		
		LoadFromFileWem(strElmName);
	}

	/// <summary>
	/// Resets the state to Undefined, which DoUpdateShowState ignores until LoadFromFileWem sets
	/// HasData.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();
		
		m_eShowState = E_ElmShowState.Undefined;
	}
	
	protected override void OnDestroy()
	{
		if (m_cShowObj)
			g_Func.DestroyAndGC(m_cShowObj);
		m_cShowObj = null;
		
		m_cMainMap = null;
		m_eShowState = E_ElmShowState.Undefined;
		
		base.OnDestroy();
	}

	/// <summary>
	/// Returns false without changing state when the wem bytes are absent. Otherwise it prepares
	/// the decrypt reader, decodes the named record at its offset and size, builds the show
	/// rectangle and sets HasData.
	/// </summary>
	private bool LoadFromFileWem(string strElmName)
	{
		if (null == DataMgrs.WemData.WemDataBytes)
			return false;

		int dataIndex = DataMgrs.WemData.GetDataPos(strElmName);
		int dataSize = DataMgrs.WemData.GetDataSize(strElmName);

		gDataFunc.InitReadDecrypt();
		OneWem = new ROneWemData(DataMgrs.WemData.WemDataBytes, ref dataIndex, dataSize);
		
		// set show source rect
		m_rcShow.xMin = Left;
		m_rcShow.yMin = (Top + OneWem.OneFrameHeight) * -1;
		m_rcShow.width = OneWem.Width;
		m_rcShow.height = OneWem.OneFrameHeight;

		m_eShowState = E_ElmShowState.HasData;

		return true;
	}
	
    /// <summary>
    /// rScreenAvailable is a struct copy, so padding it by 100 on every side leaves the caller's
    /// rect unchanged. An element within 100 units of the view counts as on screen.
    /// </summary>
    public void DoUpdateShowState(Rect rScreenAvailable)
    {
        rScreenAvailable.yMin -= 100;
        rScreenAvailable.yMax += 100;
        rScreenAvailable.xMin -= 100;
        rScreenAvailable.xMax += 100;

        bool isCrossScreen = rScreenAvailable.Overlaps(FShowRC);
        // Out of view, only a shown object is deactivated. HasData, OnHide and Undefined stay as
        // they are, so nothing is created for elements never in view.
        if (!isCrossScreen)
        {
            switch (CurrShowState)
            {
                case E_ElmShowState.OnShow:
                    {
                        g_Func.SetGOActive(m_cShowObj, false);
                        m_eShowState = E_ElmShowState.OnHide;
                        return;
                    }

                default: return;
            }
        }

        switch (CurrShowState)
        {
            case E_ElmShowState.OnShow:
                {
                    if (m_cShowObj)
                        m_cShowObj.DoUpdateElmShow();
                }
                break;

            case E_ElmShowState.OnHide:
                {
                    // show
                    g_Func.SetGOActive(m_cShowObj, true);
                    m_eShowState = E_ElmShowState.OnShow;
                }
                break;

            // The first overlap creates the clone, and its CWemShow finishes setup in its own
            // Start.
            case E_ElmShowState.HasData:
                {
                    // create
                    DoCreateShowObj();
                    m_eShowState = E_ElmShowState.OnShow;
                }
                break;
            default: return;
        }
    }
    
    // 1016-06-30 復刻舊資料 Binary File Wem
    public bool DoCreateShowObj()
    {
        if (!m_cMainMap || !m_cMainMap.Elementzz)
            return false;
        
        GameObject cSrcElm = m_cMainMap.Elementzz.gameObject;
        if (!cSrcElm)
            return false;
        
        UIPanel cNewElm = CDupFunc.CloneGameObject<UIPanel>(cSrcElm, Vector3.zero);
        
        GameObject newObj = cNewElm.gameObject;
        m_cShowObj = newObj.AddComponent<CWemShow>();
        m_cShowObj.OnCreateSetReference(m_cMainMap, this);
        return true;
    }
    public CWemShow GetShowObj()
    {
        return m_cShowObj;
    }
}

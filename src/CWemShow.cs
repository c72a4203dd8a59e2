/*
 * Draws one map element as a sprite on a cloned panel once its element atlas is available. Start
 * positions the panel from its CElmDataCtrl and applies the atlas if it is already loaded.
 * Otherwise it requests the download and registers itself in a static table keyed by element name.
 * When a download finishes, AfterElmAtlasDownloadDo applies the atlas to every waiting instance
 * and updates their display. DoUpdateElmShow then enables the sprite and sets the panel depth from
 * the element level.
 */
using UnityEngine;
using System.Collections.Generic;
public class CWemShow : MonoBehaviour
{
	private CMap m_cMainMap;
	private CElmDataCtrl m_tCtrl;
	
	private UIPanel m_cDrawPnl;
	private UISprite m_Elm;
	private UISpriteAnimation2 m_ElmAni;
	private float fFPS;
	
	#region Element Atlas Download Handle
	/// <summary>
	/// Waiting instances per element name. An instance is added at most once per name, and a name's
	/// list is emptied after its atlas arrives while the key stays.
	/// </summary>
	private static Dictionary<string, List<CWemShow>> FDownHandleMap = new Dictionary<string, List<CWemShow>>();
	public static void g_RegisterElmDownHandle(string strElmName, CWemShow cElm) 
	{
		List<CWemShow> cLi = null;
		if (false == FDownHandleMap.ContainsKey(strElmName))
		{
			cLi = new List<CWemShow>();
			cLi.Add(cElm);
			FDownHandleMap.Add(strElmName, cLi);
		}
		else
		{
			cLi = FDownHandleMap[strElmName];
			if (false == cLi.Contains(cElm))
				cLi.Add(cElm);
		}
	}
	public static void AfterElmAtlasDownloadDo(string strAtlasName)
	{
		// elm atlas name removed the "Atlas_Elm_" header
		string strElmName = strAtlasName.Replace("Atlas_Elm_", string.Empty);
		UIAtlas	cAtlas = WL.GameManager.AtlasManager.GetAtlas_Element(strElmName);

		if (null == cAtlas)
			return;

		if (false == FDownHandleMap.ContainsKey(strElmName))
			return;

		List<CWemShow> cLi = FDownHandleMap[strElmName];
		if (null == cLi || cLi.Count <= 0)
			return;
		
		for (int i=0; i<cLi.Count; ++i)
		{
			CWemShow cMyWem = cLi[i];
			// Destroyed instances compare false under Unity's object check and are skipped.
			if (false == cMyWem)
				continue;
			
			// do atlas upload
			cMyWem.DoUploadAtlas();
			
			// do show
			cMyWem.DoUpdateElmShow();
		}
		
		cLi.Clear();
	}
	#endregion
	
	
	public void OnCreateSetReference(CMap cMasterMap, CElmDataCtrl cMasterElm)
	{
		m_cMainMap = cMasterMap;
		m_tCtrl = cMasterElm;
	}
	
	/// <summary>
	/// Requires OnCreateSetReference to have run first; without a controller it does nothing.
	/// </summary>
	void Start()
	{
		if (false == m_tCtrl)
			return;
		
		this.gameObject.name = "Elm_" + m_tCtrl.OneWem.ElmName;
		
		m_cDrawPnl = this.gameObject.GetComponent<UIPanel>();
		m_Elm = m_cDrawPnl.GetComponentInChildren<UISprite>();
		if (m_Elm == null)
			return;
		
		// With a bottom-left pivot at the panel origin, the panel position is the rect's xMin and
		// yMin, the lower-left corner of the element.
		m_Elm.pivot = UIWidget.Pivot.BottomLeft;
		m_Elm.transform.localPosition = Vector3.zero;
		this.transform.localPosition = new Vector3(m_tCtrl.FShowRC.xMin, m_tCtrl.FShowRC.yMin);
			
		m_ElmAni = m_cDrawPnl.GetComponentInChildren<UISpriteAnimation2>();
		// The animation stays off here; DoUploadAtlas hands it to the map for multi-frame
		// elements.
		if (m_ElmAni)
			m_ElmAni.enabled = false;
		
		// always show bottom the people
		if (2 > m_tCtrl.OneWem.Level)
            m_cDrawPnl.depth = 1;

		DoUploadAtlas();
		
		// check call download atlas
		if (m_Elm && null == m_Elm.atlas)
		{
            string atlasName = "Atlas_Elm_" + m_tCtrl.OneWem.ElmName;
			// Registration and the map's download list happen only when CallDownload returns a
			// non-null result. The display update then waits for AfterElmAtlasDownloadDo.
			if (null != WL.CallDownload(atlasName, "Wem/", (int)Game.Type.E_PrefabUseType.None))
			{
				g_RegisterElmDownHandle(m_tCtrl.OneWem.ElmName, this);
				m_cMainMap.AddToCallDownloadNameList(atlasName);
			}
		}
		else
		{
			DoUpdateElmShow();
		}
	}
	
	// 2016-07-11 錯誤圖片修補
	void DoSpecErrPicsHackAdjust()
	{
		if (!m_tCtrl || !m_Elm)
			return;
		
		switch(m_tCtrl.OneWem.ElmName)
		{
		case "11016001":
			m_Elm.width = m_tCtrl.OneWem.Width + 2;
			break;
		case "11016002":
			m_Elm.width = m_tCtrl.OneWem.Width + 1;
			break;
		}	
	}
	
	/// <summary>
	/// Does nothing until the atlas manager holds the element's atlas. Start and the download
	/// callback both call it.
	/// </summary>
	void DoUploadAtlas()
	{
		string	strElmName = m_tCtrl.OneWem.ElmName;
		UIAtlas	cAtlas = WL.GameManager.AtlasManager.GetAtlas_Element(strElmName);
		if (null == cAtlas)
			return;

		if (m_Elm)
		{
			m_Elm.atlas = cAtlas;
			m_Elm.spriteName = strElmName;
			m_Elm.width = m_tCtrl.OneWem.Width;
			m_Elm.height = m_tCtrl.OneWem.OneFrameHeight;
			
			// 2016-07-11 Add Hack Adjust
			DoSpecErrPicsHackAdjust();

		}

		if (m_ElmAni)
		{
			if (m_tCtrl.OneWem.Frame > 1)
			{
				// The value is GapTime divided by 1000, so a GapTime of 100 gives 0.1. The same
				// value goes to the map's animation registration.
				fFPS = m_tCtrl.OneWem.GapTime/1000.0f;
				m_ElmAni.framesPerSecond = fFPS;
                m_ElmAni.namePrefix = strElmName;
                strElmName += "-01";
                m_ElmAni.AutoSnap = false;
				m_cMainMap.AddUISpriteAni2(m_ElmAni, m_Elm, fFPS);
			}
		}
	}
	
	// wem elm atlas이 다운로드가 모두 된후 캐릭터와 같이 그려지도록 하기 위해 여기서 show가 되도록 한다.
	public void DoUpdateElmShow()
	{
		if (m_Elm && false == m_Elm.enabled)
			m_Elm.enabled = true;

		if (m_cDrawPnl)
        {
            switch (m_tCtrl.OneWem.Level)
            {
                case 0: break;
                case 1: break;
                case 3: 
                    {
                        m_cDrawPnl.depth = m_tCtrl.Top + m_tCtrl.OneWem.indexY;
                    } break;
                case 5: 
                    {
                        m_cDrawPnl.depth = Screen.height - (int)this.transform.localPosition.y;
                    } break;
            }
        }
	}
}

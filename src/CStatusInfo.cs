/*
 * Holds scene references for a fight status panel: one set for the main unit (head, HP/SP bars,
 * element, job icon, level, name, status icons) and a parallel FNPC set, each with status icon
 * sprites keyed by ushort ID.
 */
using UnityEngine;
using System.Collections.Generic;

class CStatusInfo: Game.Type.CBaseClientObj
{
    //狀態
    public GameObject StatusObj;
    public UISprite HeadPic;
    public UISprite BlinkPic;
    public UISprite Bar_HP;
    public UISprite Bar_SP;
    public UISprite Element;
    public UISprite JobIcon;


    public UILabel LV;
    public UILabel PlayerName;
    public UIGrid StatusIconGrid;
    public Dictionary<ushort, UISprite> StatusIconDict = new Dictionary<ushort, UISprite>();

	public GameObject FNPCStatus;
	public UISprite FNPCHeadPic;
	public UILabel FNPCLV;
	public UISprite Bar_FNPCHP;
	public UISprite Bar_FNPCSP;
    public UIGrid FNPCStatusIconGrid;
    public Dictionary<ushort, UISprite> FNPCStatusIconDict = new Dictionary<ushort, UISprite>();
}

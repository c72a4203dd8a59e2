/*
 * Holds the server address to reconnect to after the player picks another server. ChangeGS looks
 * up the chosen server's IP, marks the change as selected and disconnects back to login, leaving
 * isChange and NewConnectIP set for the reconnect.
 */
using UnityEngine;
using Game.Connect;
using Game.Logic;
using Game.Type;


public class CChangeServerManager : MonoBehaviour
{
    static public CChangeServerManager Instance=null; 
    private bool bSelected = false;
    private string m_sOldConnectIP = string.Empty;
    private string m_sNewConnectIP = "192.168.33.120";
    private string m_sCliSave = string.Empty;

    public string OldConnectIP { get {return m_sOldConnectIP;} set { m_sOldConnectIP = value; } }
    public string NewConnectIP { get { return m_sNewConnectIP; } set { m_sNewConnectIP = value; } }
    public bool isChange{get{return bSelected;}set{bSelected = value;}}

    void Start()
    {
        // Instance is only assigned in Start, so it stays null until this component has started.
        Instance = this;
    }

    void Update()
    {

    }
    /// <summary>
    /// 切换大区后跳转连接
    /// </summary>
    /// <param name="DBidx">大区索引</param>
    /// <param name="GSidx">大区内的GS索引</param>
    public void ChangeGS(int DBidx, int GSidx)
    {
        bSelected = true;
		// Both indexes are used directly on the lists, so out-of-range values throw before the
		// disconnect happens.
		m_sNewConnectIP=Game.Data.DataMgrs.SerIPData.CurrentDBInfoList[DBidx].GSIpList[GSidx].IPAddr;
		WL.GameManager.DisconnectToLogin();
    }
}

using UnityEngine;
using Game.Connect;




public class CBlackNameListManager : MonoBehaviour {
    private int m_iTempID;
    private string m_iStrTempName;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// The first byte picks the blacklist message type. Every branch returns without reading more,
    /// so iPos only moves past that byte.
    /// </summary>
    public void GetMessage(string strPacket, ref int iPos)
    {
        byte TempBlackListType = (byte)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos));
        switch(TempBlackListType)
        {
            case 0://获得黑名单数量
                break;
            case 1://获得黑名单列表
               break;
            case 2://添加黑名单成功
                break;
            case 3://如果成功删除黑名单
                break;
            default:
                break;
        }
    }
}

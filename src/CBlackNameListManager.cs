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

    /// <summary>黑名單: 角色 ID → 名稱</summary>
    public readonly System.Collections.Generic.Dictionary<int, string> BlackList = new System.Collections.Generic.Dictionary<int, string>();
    /// <summary>伺服器告知的黑名單數量</summary>
    public int BlackListNum;

    /// <summary>
    /// The first byte picks the blacklist message type: 0 the count (word), 1 the list (entries of an int ID and a
    /// name with a length byte, to the end), 2 added and 3 deleted (an ID and a name).
    /// </summary>
    public void GetMessage(string strPacket, ref int iPos)
    {
        byte TempBlackListType = (byte)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos));
        switch(TempBlackListType)
        {
            case 0://获得黑名单数量
                BlackListNum = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
                break;
            case 1://获得黑名单列表
                BlackList.Clear();
                while (iPos + 5 <= strPacket.Length)
                {
                    ReadOne(strPacket, ref iPos);
                    BlackList[m_iTempID] = m_iStrTempName;
                }
                BlackListNum = BlackList.Count;
               break;
            case 2://添加黑名单成功
                ReadOne(strPacket, ref iPos);
                BlackList[m_iTempID] = m_iStrTempName;
                BlackListNum = BlackList.Count;
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg(m_iStrTempName + " 已加入黑名单", 2f);
                break;
            case 3://如果成功删除黑名单
                ReadOne(strPacket, ref iPos);
                BlackList.Remove(m_iTempID);
                BlackListNum = BlackList.Count;
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg(m_iStrTempName + " 已从黑名单删除", 2f);
                break;
            default:
                break;
        }
    }

    private void ReadOne(string strPacket, ref int iPos)
    {
        m_iTempID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        byte byLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        m_iStrTempName = Game.Utility.GTransWordsFunc.GetString((byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, byLen));
    }
}

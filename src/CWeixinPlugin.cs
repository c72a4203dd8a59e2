using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;


public class CWeixinPlugin : MonoBehaviour
{

#if UNITY_IPHONE && !UNITY_EDITOR
    [DllImport("__Internal")]
    private static extern void _iOSPay(string body, string fee, string attach, string tradeno);
#endif

    const string m_GameType = "091";

    const string s_url = "https://api.mch.weixin.qq.com/pay/unifiedorder";
    const string s_appid = "YOUR_WECHAT_APP_ID";
    const string s_mch_id = "YOUR_MCH_ID";
    const string s_Key = "YOUR_API_KEY";
    const string s_notify_url = "http://pay.example/WeiXin/AddPoint.aspx";
    const string s_trade_type = "APP";

    System.Collections.Generic.Dictionary<string, string> DictData = new System.Collections.Generic.Dictionary<string, string>();

    string[] sRanSeed = { 
                    "0", "a", "b", "c", "d", "e", "1", "f",
                    "g", "h", "i", "j", "2", "k", "l", "m",
                    "n", "o", "3", "p", "q", "r", "s", "t",
                    "4", "u", "v", "w", "x", "y", "z", "5",
                    "A", "B", "C", "D", "E", "6", "F", "G",
                    "H", "I", "J", "8", "K", "L", "M", "N",
                    "O", "7", "P", "Q", "R", "S", "T", "9",
                    "U", "V", "W", "X", "Y", "Z"
                };

    string s_attach = string.Empty;
    string s_body = "APP Test";
    string s_nonce_str = "*89KHJklsieJJKLh80a8-";
    string s_out_trade_no = string.Empty;

    string s_total_fee = "100";
    string s_sign = string.Empty;
    //---------------------------------------------------------------------------
    void Start()
    {

    }

    //---------------------------------------------------------------------------
    void Update()
    {

    }

    //---------------------------------------------------------------------------
    void OnGUI()
    {
    }

    //---------------------------------------------------------------------------
    public void PostUnifiedOrder()
    {

        WL.GameManager.NowLoadingPicMgr.NeedShowLoadAdd(this);

        string strTemp = "appid=" + s_appid + "&attach=" + s_attach + "&body=" + s_body + "&mch_id=" + s_mch_id +
            "&nonce_str=" + s_nonce_str +
            "&notify_url=" + s_notify_url + "&out_trade_no=A" + s_out_trade_no + "&total_fee=" + s_total_fee + "&trade_type=" + s_trade_type;
        strTemp += "&key=" + s_Key;
        s_sign = TMD5.ToMD5(strTemp).ToUpper();

        CoroutineManager.StartCoroutineEx(Poster(s_url, "<xml><appid>" + s_appid + "</appid>" + "<attach>" + s_attach + "</attach>" +
                "<body>" + s_body + "</body>" + "<mch_id>" + s_mch_id + "</mch_id>"
                + "<nonce_str>" + s_nonce_str + "</nonce_str>" + "<notify_url>" + s_notify_url + "</notify_url>" +
                "<out_trade_no>A" + s_out_trade_no + "</out_trade_no>" + "<total_fee>" + s_total_fee + "</total_fee>" + "<trade_type>APP</trade_type>" +
            "<sign>" + s_sign + "</sign></xml>"));
    }

    //---------------------------------------------------------------------------
    public IEnumerator Poster(string strUrl, string strParm)
    {
        WWW w = new WWW(strUrl, System.Text.Encoding.Default.GetBytes(strParm));
        yield return w;

        WL.GameManager.NowLoadingPicMgr.NeedShowLoadRemove(this);

        if (w.error != null)
        {
            if (!w.error.Equals(string.Empty))
            {
                WL.DebugLog.AddLog(w.error);
            }
        }
        else
        {
            readxml(w.text);
            WL.DebugLog.AddLog(w.text);

            Pay();
        }
    }

    //---------------------------------------------------------------------------
    public void doWeiXinBuyGold(string sPID, string sDBID, string sServerID, string sCharacter_ID, string CNY, string sBody)
    {
        System.Random RanSeed = new System.Random(Guid.NewGuid().GetHashCode());
        string strNow =  DateTime.UtcNow.AddHours(8).ToString("yyyyMMddHHmmss");
        s_total_fee = CNY;
        s_out_trade_no = sDBID + strNow + sPID;
        for (int i = 1; i <= 4; ++i)
        {
            s_out_trade_no += sRanSeed[RanSeed.Next(0, 62)];
        }
        s_body = sBody;
        s_attach = sPID + "," + m_GameType + "," + sDBID + "," + sServerID + "," + sCharacter_ID; 
    }

    //---------------------------------------------------------------------------
    void readxml(string sText)
    {
        DictData.Clear();

        string nodeName = string.Empty;
        string str = string.Empty;

        System.Xml.XmlTextReader reader = null;
        try
        {
            reader = new XmlTextReader(new System.IO.StringReader(sText));
            reader.XmlResolver = null;

            reader.WhitespaceHandling = WhitespaceHandling.None;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        nodeName = reader.Name; //标签名
                        break;
                    case XmlNodeType.Text:
                        str = reader.Value;//标签文本
                        DictData.Add(nodeName, str);
                        break;
                }
            }
        }
        finally
        {
            if (reader != null)
            {
                reader.Close();
            }
        }
    }

    //---------------------------------------------------------------------------
    void Pay()
    {
        string strNow = GetTimeStamp();
        string strTemp = "appid=" + DictData["appid"] + "&noncestr=" + DictData["nonce_str"] + "&package=Sign=WXPay" +
                    "&partnerid=" + DictData["mch_id"] + "&prepayid=" + DictData["prepay_id"] + "&timestamp=" + strNow;
        strTemp += "&key=" + s_Key;  
        s_sign = TMD5.ToMD5(strTemp).ToUpper();
    }

    /// <summary>
    /// 获得时间戳
    /// </summary>
    /// <returns></returns>
    public static string GetTimeStamp()
    {
        return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
    }

}

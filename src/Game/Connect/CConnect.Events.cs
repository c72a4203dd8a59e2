using System;
using Game.Logic;

namespace Game.Connect
{
    /// <summary>
    /// 事件之後的表單與活動的接收處理者 (依主類型與子類型; 處理者收到的封包位置 0 為子類型)
    /// </summary>
    public partial class CConnect
    {
        partial void RegisterEventHandlers()
        {
            // 轉職: 同轉職要求 79/1 (CUI_CareerForm.Confirm 送出), 答覆錯誤訊息 (RevErrorMsg)
            On(79, 1, (string s, ref int iPos) => { if (UIHandle.CareerForm) UIHandle.CareerForm.RevErrorMsg(s, ref iPos); });
            // 79/2 開啟轉職介面 (與轉職 NPC 對話後由伺服器開啟): 無送出的要求, 未用的編號
            On(79, 2, (string s, ref int iPos) => { if (UIHandle.CareerForm) UIHandle.CareerForm.Appear(); });
        }
    }
}

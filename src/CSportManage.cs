/*
 * Tracks which paid mini-game screen is open and the per-machine cost table the server sends. Open
 * shows the form for a game code and stores that code in Sport_Kind. Close uses the stored code to
 * hide the same form and resets it to NONE. RevCostInfo rebuilds the table, and IsOpenSport,
 * GetCosts and GetTokens read it by machine number with a shared range guard.
 */
using System;
using Game.Utility;
using Game.Connect;

public class CSportManage : CBaseManage
{
    public string m_BeforeSceneSoundName = string.Empty;
    public byte Sport_Kind; // 目前遊戲種類 0表示不是  1~N
    public struct rPayGameInfo
    {
        public bool IsOpen;
        public ushort MachineNum;
        public ushort Costs;
        public ushort Tokens;
    }

    private byte m_PayMiniGameNum = 0;
    /// <summary>
    /// Starts with one slot while m_PayMiniGameNum is 0, so every lookup hits the guard until the
    /// first RevCostInfo arrives.
    /// </summary>
    private rPayGameInfo[] PayGameInfos = new rPayGameInfo[1];

    public void Open(string strPacket, ref int iPos)
    {
        byte byResultVal; // Byte 1：沒遊戲幣  2：次數已經超過今天上限   3：機台滿人  4：你已經在遊戲中  100～200：開啟該遊戲
        byResultVal = (byte)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos));
        ushort Motiony = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
        byte byExtra = (byte)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos));
        // The result byte itself is passed on as the game code. Values that match no case show no
        // form but are still stored in Sport_Kind.
        Open(byResultVal);
    }

    public void Open(byte bySportKind)
    {
        switch (bySportKind)
        {
            case (byte)E_PayMiniGameCode.RunForMoney:
                Game.Logic.UIHandle.UI_PokeGame.Appear();
                break;
            case (byte)E_PayMiniGameCode.RabbitGame:
                Game.Logic.UIHandle.RouteHappyForm.Appear();
                break;
            case (byte)E_PayMiniGameCode.CatchDolls:
                Game.Logic.UIHandle.CatchDollsForm.Appear();
                break;
            case (byte)E_PayMiniGameCode.SlotMach1:
                Game.Logic.UIHandle.SlotmachForm1.Appear();
                break;
            case (byte)E_PayMiniGameCode.SlotMach2:
                Game.Logic.UIHandle.SlotmachForm2.Appear();
                break;
            case (byte)E_PayMiniGameCode.SlotMach3:
                Game.Logic.UIHandle.SlotmachForm3.Appear();
                break;
            case (byte)E_PayMiniGameCode.MarioForm3:
                Game.Logic.UIHandle.MarioThirdFrom.Appear();
                break;
        }

        // Stored so that Close knows which form to hide.
        Sport_Kind = bySportKind;
    }

    public void Close()
    {
        // The token display in the shop is refreshed on every close, even when no game was open.
        if (Game.Logic.UIHandle.UI_ShopForm != null)
        {
            Game.Logic.UIHandle.UI_ShopForm.FreshTokenInfo();
        }

        if (Sport_Kind == (byte)E_PayMiniGameCode.NONE)
        {
            return;
        }

        switch (Sport_Kind)
        {
            case (byte)E_PayMiniGameCode.RunForMoney:
                Game.Logic.UIHandle.UI_PokeGame.Disappear();
                break;
            case (byte)E_PayMiniGameCode.RabbitGame:
                Game.Logic.UIHandle.RouteHappyForm.DoDisappear();
                break;
            case (byte)E_PayMiniGameCode.CatchDolls:
                Game.Logic.UIHandle.CatchDollsForm.DoDisappear();
                break;
            case (byte)E_PayMiniGameCode.SlotMach1:
                Game.Logic.UIHandle.SlotmachForm1.DoDisappear();
                break;
            case (byte)E_PayMiniGameCode.SlotMach2:
                Game.Logic.UIHandle.SlotmachForm2.DoDisappear();
                break;
            case (byte)E_PayMiniGameCode.SlotMach3:
                Game.Logic.UIHandle.SlotmachForm3.DoDisappear();
                break;
            case (byte)E_PayMiniGameCode.MarioForm3:
                Game.Logic.UIHandle.MarioThirdFrom.DoDisappear();
                break;
        }

        Sport_Kind = (byte)E_PayMiniGameCode.NONE;
    }

    public void SedCloseSport(byte aResultVal)
    {
        // The result byte travels as a single character after the close tail code. Server event
        // requests are allowed again once the close is sent.
        WL.GameManager.FConnect.SedMessage(Header.OpenSports, (byte)Tailer57.ClosePayGame, CBaseConnect.ByteToChar(aResultVal));
        WL.GameManager.EventManage.IsCanAskServerEvent = true;
    }

    public void SedCloseSport()
    {
        SedCloseSport((byte)0);
    }

    public override void ResetOnLogout()
    {
        m_BeforeSceneSoundName = string.Empty;
        Sport_Kind = (byte)E_PayMiniGameCode.NONE;
        ClearPayGameInfos();
    }

    private void ClearPayGameInfos()
    {
        m_PayMiniGameNum = 0;
        for (int i = 0; i < PayGameInfos.Length; ++i)
        {
            PayGameInfos[i] = new rPayGameInfo();
        }
    }

    public void RevCostInfo(string strPacket, ref int iPos)
    {
        ClearPayGameInfos();

        m_PayMiniGameNum = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        byte Under10Num = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        // One extra slot is allocated so machine numbers can be used directly as indexes, with
        // slot 0 left unused. For example, 3 games give length 4 and indexes 1 to 3.
        PayGameInfos = new rPayGameInfo[m_PayMiniGameNum + 1];

        byte Index = 0;
        for (int j = 1; j <= Under10Num; ++j)
        {
            Index = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            bool bIsOpen = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos, 0);
            ushort wCosts = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
            ushort wTokens = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);

            // All four fields are read before this check, so a record with an out-of-range index
            // is skipped without losing the packet position.
            if (Index >= PayGameInfos.Length)
            {
                continue;
            }

            PayGameInfos[Index].MachineNum = Index;
            PayGameInfos[Index].IsOpen = bIsOpen;
            PayGameInfos[Index].Costs = wCosts;
            PayGameInfos[Index].Tokens = wTokens;
        }
    }

    public bool IsOpenSport(byte bySportKind)
    {
        bool Result = false;
        // Valid kinds run from 1 to m_PayMiniGameNum, which always fits the array of length
        // m_PayMiniGameNum + 1.
        if (bySportKind == 0 || bySportKind > m_PayMiniGameNum)
        {
            return Result;
        }

        Result = PayGameInfos[bySportKind].IsOpen;
        return Result;
    }

    public ushort GetCosts(byte bySportKind)
    {
        // 0xFFFF is returned as the value for an out-of-range kind.
        ushort Result = 0xFFFF;
        if (bySportKind == 0 || bySportKind > m_PayMiniGameNum)
        {
            return Result;
        }

        Result = PayGameInfos[bySportKind].Costs;
        return Result;
    }

    public ushort GetTokens(byte bySportKind)
    {
        ushort Result = 0xFFFF;
        if (bySportKind == 0 || bySportKind > m_PayMiniGameNum)
        {
            return Result;
        }

        Result = PayGameInfos[bySportKind].Tokens;
        return Result;
    }
}

/*
 * Handles incoming emotion packets. It reads a player ID and an emotion number, then shows that
 * emotion on the player's role. Packets are dropped when the player is unknown, has no role, or
 * has bIsBridal set.
 */
using UnityEngine;
using Game.Type;
using Game.Connect;
using Game.Type.Role;


public class CEmotiomActionManager : MonoBehaviour
{
    public const byte C_MaxEmotionActionBunNum = 24;//表情最大按鈕數

    public CEmotiomActionManager() {
    }

    /// <summary>
    /// 收到表情
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public void RevEmotion(string strPacket, ref int iPos)
    {
        // Reads the fields in order (int ID, then byte emotion), advancing iPos past both even
        // when the packet is then dropped.
        int ID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);//玩家ID
        byte EmotionNum = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);//表情號碼

        CBasePlayer player;
        player = WL.GameManager.HumManage.FindPlayer(ID);
        if (player == null) return;

        if (player.Role == null) return;

        if (player.bIsBridal) return;

        player.Role.SetEmotion(EmotionNum);
    }
}

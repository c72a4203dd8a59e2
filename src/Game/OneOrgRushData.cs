/*
 * Holds plain data for an organization stronghold contest. COneOrgOccupiedScore carries one
 * organization's serial number, name, rank, total score and member scores. COneState carries one
 * stronghold's index, owner details, a list of organization scores and the own organization's
 * entry. Clear and ClearAllScoreList reset contents in place rather than replacing objects, so
 * references held elsewhere see the emptied state.
 */
using System;
using System.Collections.Generic;

using Game.Logic;
using Game.Utility;
using Game.Data;
using Game.Type;

using Game.Connect;


namespace Game
{
    namespace Data
    {
        
        public class COneOrgOccupiedScore
        {
            public UInt32 SerialNo = 0;                                    //帮派唯一编号
            public string OrgName = string.Empty;                          //帮派名称
            public UInt16 Rank = 0;                                        //攻占的据点总数
            public UInt16 TotalScore = 0;                                  //总积分
            public List<COneOrgMemberScore> MemberID_Score = new List<COneOrgMemberScore>();

            public COneOrgOccupiedScore()
            {
                // The field initializers already hold these values, so this call only repeats the
                // reset.
                this.Clear();
            }

            ~COneOrgOccupiedScore()
            {
                // The finalizer runs only when the garbage collector collects the object, at no
                // fixed time.
                this.MemberID_Score.Clear();
            }

            public void Clear()
            {
                this.SerialNo = 0;
                this.Rank = 0;
                this.OrgName = string.Empty;
                this.TotalScore = 0;
                // The list object is kept and emptied, so other references to it see the change.
                this.MemberID_Score.Clear();
            }
        }

        //对某一个帮派的帮助信息
        public class COneState
        {
            public byte Index = 0;                               //据点的索引
            public UInt32 OwnOrgSerialNo = 0;                    //控制权属于哪个帮派
            public string OwnOrgName = string.Empty;             //控制权属于哪个帮派
            public string OwnOrgChiefName = string.Empty;        //控制权属于哪个帮派
            public List<COneOrgOccupiedScore> OrgOccupiedScoreList = new List<COneOrgOccupiedScore>();    
            public COneOrgOccupiedScore MyOneOrgOccupiedScore = new COneOrgOccupiedScore();   //本帮派的攻占据点信息

            public COneState()
            {
                this.Index = 0;
                this.OwnOrgSerialNo = 0;
                this.OwnOrgName = string.Empty;
                this.OwnOrgChiefName = string.Empty;
                // MyOneOrgOccupiedScore is not reset here; its initializer already supplies a
                // fresh, cleared instance.
                this.OrgOccupiedScoreList.Clear();            
            }

            ~COneState()
            {
                this.ClearAllScoreList();
                // The references are nulled only after their contents are cleared.
                this.OrgOccupiedScoreList = null;
                this.MyOneOrgOccupiedScore = null;                
            }
            /// <summary>
            /// Entries removed from OrgOccupiedScoreList are not cleared themselves; only the own
            /// entry is reset field by field.
            /// </summary>
            public void ClearAllScoreList()
            {
                this.OrgOccupiedScoreList.Clear();
                this.MyOneOrgOccupiedScore.Clear();
            }
        }
    }
}

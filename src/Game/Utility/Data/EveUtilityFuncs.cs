/*
 * Reads scene event data from a byte buffer and converts event and NPC records into a second set
 * of runtime objects. ReadEve is the entry point for reading: it takes the buffer held by
 * DataMgrs.EveData, checks the header version, and calls ReadClsFmt once per section in a fixed
 * order to fill a new TRE_Scene. ReadVenderVal reads the fields that several section kinds share.
 * TransNewEveToOld and TransNewNpcToOld map the TEveData and TRe_Npc types that ReadClsFmt fills
 * onto TEvent (with its TCondition and TResult objects) and TRole, using CdnRdTransTimeRd for
 * packed time ranges and PtTransGrid for grid cells. The static aIntAry is shared state: ReadEve
 * clears it, and the optional link-count pass fills it while sections are read.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Xml.Serialization;
using System.Diagnostics;
using Game.Type;
using Game.Data;
using Game.Type.Events;

namespace Game.Utility.Data
{
    public static class EveUtilityFuncs
    {
        /// <summary>
        /// Shared scratch table for the link-count pass, with indexes 0 to 100. Slots 1 to 50
        /// collect how many event results point at each interact number. Slot No + 50 is set to
        /// LinkNum + 10 for every interact read, so a value of 10 or more there marks that interact
        /// as present. ReadEve clears the table before each read. Any index outside 0..100 throws
        /// inside ReadClsFmt, which then logs and returns false.
        /// </summary>
        private static int[] aIntAry = new int[101];

        //*********************************************
        //*                一般function
        //*********************************************
        #region  轉換 特效組成值


        /// <summary>
        /// 檢查特效組成位元值
        /// </summary>
        /// <param name="iVal">特效組合值</param>
        /// <param name="iCheck">塞選值</param>
        /// <returns>true或false</returns>
        public static bool EnumValueCheck(int iVal, int iCheck)
        {
            // True only when every bit of iCheck is also set in iVal; other bits of iVal are
            // ignored. For iVal 5 and iCheck 4, 5 & 4 is 4, so the result is true; for iCheck 2 it
            // is 0, so false. An iCheck of 0 always passes. A mask with several bits, such as 6,
            // passes only when both bits are set.
            return (iVal & iCheck) == iCheck;
        }

        #endregion

        #region  轉換 新舊元型

        /// <summary>
        /// TEveData 轉成 舊元型 TEvent (包含:OccurType、CDNArray、ResultArray)
        /// </summary>
        /// <param name="aSrcEve">來源事件</param>
        /// <param name="aDestEve">目的事件</param>
        /// <returns>成功為true</returns>
        public static bool TransNewEveToOld(object aSrcEve,object aDestEve)
        {
            // Stays false unless the whole conversion finishes. Any exception in the conversion
            // ends up in the empty catch, including a failed cast or a Convert.ToByte or ToUInt16
            // overflow, and the destination is left partly written.
            bool bRtn = false;
            try
            {
                // Loop counters for the condition and result arrays. Both arrays are walked from
                // index 1, so slot 0 of either array is never written here.
                int i = 0;
                int j = 0;    
                // The arguments are typed object and are cast inside the try. Passing anything
                // other than a TEvent and a TEveData therefore makes the method return false
                // instead of throwing.
                TEvent uDestEve = (TEvent)aDestEve;
                TEveData uSrcEve = (TEveData)aSrcEve;
                #region * Event OccurType
                // Each OccurType bit that is set only switches its EventWhenHappen flag on. No
                // flag is ever cleared, so a reused TEvent keeps any flag that was already true.
                // For OccurType 5, bits 1 and 4 pass: OnClickObject and OnIntoObjectArea are set,
                // and the stroke flags stay as they were.
                if (EnumValueCheck(uSrcEve.OccurType, 1))
                {
                    uDestEve.EventWhenHappen.OnClickObject = true;
                }
                if (EnumValueCheck(uSrcEve.OccurType, 2))
                {
                    uDestEve.EventWhenHappen.OnStrokeObject = true;
                }
                if (EnumValueCheck(uSrcEve.OccurType, 4))
                {
                    uDestEve.EventWhenHappen.OnIntoObjectArea = true;
                }
                if (EnumValueCheck(uSrcEve.OccurType, 8))
                {
                    uDestEve.EventWhenHappen.OnSerStrokeObject = true;
                }
                #endregion

                #region * Event CDNArray
                // The event number and condition count are copied first. The count then drives the
                // 1-based loop below, so the source CdnAry must hold entries 1 through CdnNum.
                uDestEve.EventNo = uSrcEve.No;
                uDestEve.ConditionArrayNum = uSrcEve.CdnNum;
                if (uDestEve.ConditionArrayNum > 0)
                {
                    // Number of the condition that opened the current group. It starts at 0, so a
                    // first condition with GroupNum 0 points ToResult at 0. Each condition with a
                    // non-zero GroupNum replaces it with its own number for the conditions that
                    // follow. A new call starts again from 0.
                    byte byGroupNo = 0;
                    for (i = 1; i <= uDestEve.ConditionArrayNum; i++)
                    {
                        // A missing or destroyed slot fails Unity's bool test and gets a fresh
                        // TCondition. An existing one is reused and overwritten field by field, so
                        // any field that a branch below does not assign keeps its old value.
                        if (!uDestEve.ConditionArray[i])
                        {
                            uDestEve.ConditionArray[i] = ScriptableObject.CreateInstance<TCondition>();
                        }
                        TCondition uDestCdn = uDestEve.ConditionArray[i];
                        TCdnData uSrcCdn = uSrcEve.CdnAry[i];
                        // ConditionNo is set before the switch so that every branch can point
                        // ToResult at it. For a ParaMain value the switch does not list, only
                        // ConditionNo and the grouping fields written after the switch change.
                        uDestCdn.ConditionNo = uSrcCdn.Data.No;
                        var temp_ParaMain = uSrcCdn.Data.ParaMain;
                        // ParaMain selects the source condition family. Each branch picks an old
                        // ConditionClass and spreads the source ParaKind, ParaStyle, ParaType,
                        // ParaOpt and ParaVal over Parameter, ParameterStyle, ConditionSubItem,
                        // ConditionOps and ConditionValue. Every complete branch sets ToResult to
                        // its own number and AndNum to 1. These are defaults that the grouping
                        // step after the switch overrides.
                        switch (temp_ParaMain)
                        {

                            // Constant-true condition: class 0 with all parameters cleared.
                            // Nothing from the source is used beyond its number.
                            case 1: // 常數：1 (真)
                                uDestCdn.ConditionClass = 0;
                                uDestCdn.Parameter = 0;
                                uDestCdn.ParameterStyle = 0;
                                uDestCdn.ConditionSubItem = 0;
                                uDestCdn.ConditionOps = 0;
                                uDestCdn.ConditionValue = 0;
                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                uDestCdn.AndNum = 1;
                                break;
                            case 2: // 事件參數

                                // Event-parameter conditions branch on ParaKind (kinds 1 to 5).
                                // Kinds 1 and 2 then branch again on ParaStyle, while kinds 3, 4
                                // and 5 each map directly to class 7 with a different Parameter.
                                // Any other ParaKind leaves the class fields untouched.
                                var temp_ParaKind = uSrcCdn.Data.ParaKind;
                                switch (temp_ParaKind)
                                {

                                    case 1: // 事件
                                        // Event sub-kinds map ParaStyle 1 to 5 onto old classes 1,
                                        // 5, 7, 25 and 26. Only styles 1 and 4 carry ParaType into
                                        // Parameter; the others use a fixed Parameter of 0. Style
                                        // 3 alone sets ConditionSubItem to 3. All five take the
                                        // comparison from ParaOpt and ParaVal.
                                        var temp_ParaStyle = uSrcCdn.Data.ParaStyle;
                                        switch (temp_ParaStyle)
                                        {

                                            case 1: // [[事件]] (編號)	舊元型[編號] 為角色事件 (*只能做觸發指定事件用)
                                                uDestCdn.ConditionClass = 1;
                                                uDestCdn.Parameter = uSrcCdn.Data.ParaType;
                                                uDestCdn.ParameterStyle = 1;
                                                uDestCdn.ConditionSubItem = 0;
                                                uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                                uDestCdn.AndNum = 1;
                                                break;
                                            case 2: // [[通信元件]]	自動連線 舊元型CLASS[5] 為自動執行	
                                                // Class 5 carries no Parameter; only the comparison
                                                // fields come from the source.
                                                uDestCdn.ConditionClass = 5;
                                                uDestCdn.Parameter = 0;
                                                uDestCdn.ParameterStyle = 1;
                                                uDestCdn.ConditionSubItem = 0;
                                                uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                                uDestCdn.AndNum = 1;
                                                break;
                                            case 3: // [[戰鬥事件]]	舊元型 cls[7] para0[戰鬥編號] para1[子項目wait:0 begin:1 end:2] para2[1]	
                                                uDestCdn.ConditionClass = 7;
                                                uDestCdn.Parameter = 0;
                                                uDestCdn.ParameterStyle = 1;
                                                // Sub-item 3 is fixed for this class 7 condition,
                                                // while the comparison still comes from ParaOpt and
                                                // ParaVal.
                                                uDestCdn.ConditionSubItem = 3;
                                                uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                                uDestCdn.AndNum = 1;
                                                break;
                                            case 4: // [[特效事件]] (特效組合)	舊元型 cls[25] para0[特效組合編號]	
                                                // Class 25 takes ParaType as Parameter, like style
                                                // 1.
                                                uDestCdn.ConditionClass = 25;
                                                uDestCdn.Parameter = uSrcCdn.Data.ParaType;
                                                uDestCdn.ParameterStyle = 1;
                                                uDestCdn.ConditionSubItem = 0;
                                                uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                                uDestCdn.AndNum = 1;
                                                break;
                                            case 5: // [[指定事件]] (場景內Npc.物件.事件列表)	舊元型 cls[26] para0[事件編號]
                                                uDestCdn.ConditionClass = 26;
                                                uDestCdn.Parameter = 0;
                                                // This is the only event style with ParameterStyle 0
                                                // instead of 1.
                                                uDestCdn.ParameterStyle = 0;
                                                uDestCdn.ConditionSubItem = 0;
                                                uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                                uDestCdn.AndNum = 1;
                                                break;
                                        }
                                        break;
                                    case 2: // 物品
                                        var temp_ParaStyle1 = uSrcCdn.Data.ParaStyle;
                                        // Item conditions fall into two groups. Styles 1 to 4, 8
                                        // and 9 all use class 9 and encode the test in
                                        // ConditionOps (5, 6, 7, 8, 9, 10), with the item number
                                        // from ParaType as the value, so ParaOpt and ParaVal are
                                        // not used. Styles 5, 6, 7, 10 and 11 use class 7 with
                                        // Parameter 5 and are told apart by ParameterStyle 1 to 5.
                                        switch (temp_ParaStyle1)
                                        {

                                            case 1: // [[物品已裝備]] 	舊元型 para0 [1] para1[ops:0等號1不等號], para2
                                                uDestCdn.ConditionClass = 9;
                                                uDestCdn.Parameter = 0;
                                                uDestCdn.ParameterStyle = 1;
                                                uDestCdn.ConditionSubItem = 0;
                                                // ConditionOps here is a fixed code for the kind of
                                                // item test, not a comparison taken from ParaOpt.
                                                // Styles 1 to 4 differ only in this value, 5 through
                                                // 8.
                                                uDestCdn.ConditionOps = 5;
                                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaType;
                                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                                uDestCdn.AndNum = 1;
                                                break;
                                            case 2: // [[物品未裝備]] 	舊元型 para0 [1] para1[ops:0等號1不等號], para2
                                                uDestCdn.ConditionClass = 9;
                                                uDestCdn.Parameter = 0;
                                                uDestCdn.ParameterStyle = 1;
                                                uDestCdn.ConditionSubItem = 0;
                                                uDestCdn.ConditionOps = 6;
                                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaType;
                                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                                uDestCdn.AndNum = 1;
                                                break;
                                            case 3: // [[物品在包包內]] 	舊元型 para0[1], para1[ops:0等號1不等號], para2
                                                uDestCdn.ConditionClass = 9;
                                                uDestCdn.Parameter = 0;
                                                uDestCdn.ParameterStyle = 1;
                                                uDestCdn.ConditionSubItem = 0;
                                                uDestCdn.ConditionOps = 7;
                                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaType;
                                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                                uDestCdn.AndNum = 1;
                                                break;
                                            case 4: // [[物品不在包包內]] 	舊元型 para0[1], para1[ops:0等號1不等號], para2
                                                uDestCdn.ConditionClass = 9;
                                                uDestCdn.Parameter = 0;
                                                uDestCdn.ParameterStyle = 1;
                                                uDestCdn.ConditionSubItem = 0;
                                                uDestCdn.ConditionOps = 8;
                                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaType;
                                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                                uDestCdn.AndNum = 1;
                                                break;
                                            case 5: // [[金錢總數]] 	舊元型 para0[cls:7[5]], para1[3]
                                                // Styles 5, 6 and 7 all sit under class 7 with
                                                // Parameter 5 and differ in ParameterStyle 1, 2 and
                                                // 3. Only style 7 also passes ParaType on, as the
                                                // sub-item.
                                                uDestCdn.ConditionClass = 7;
                                                uDestCdn.Parameter = 5;
                                                uDestCdn.ParameterStyle = 1;
                                                uDestCdn.ConditionSubItem = 0;
                                                uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                                uDestCdn.AndNum = 1;
                                                break;
                                            case 6: // [[OP]] 	舊元型 para0[cls:7[5]], para1[2]
                                                uDestCdn.ConditionClass = 7;
                                                uDestCdn.Parameter = 5;
                                                uDestCdn.ParameterStyle = 2;
                                                uDestCdn.ConditionSubItem = 0;
                                                uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                                uDestCdn.AndNum = 1;
                                                break;
                                            case 7: // [[EP]] 	舊元型 cls[7[5]] para0[2] para1[subItem: 1,2,3,4], para2[ops], para3
                                                uDestCdn.ConditionClass = 7;
                                                uDestCdn.Parameter = 5;
                                                uDestCdn.ParameterStyle = 3;
                                                // For this style ParaType goes to ConditionSubItem
                                                // rather than ConditionValue. The source sub-item
                                                // number therefore selects which value is compared
                                                // against ParaVal using ParaOpt.
                                                uDestCdn.ConditionSubItem = uSrcCdn.Data.ParaType;
                                                uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                                uDestCdn.AndNum = 1;
                                                break;
                                            case 8: // [[主武器已裝備]] 	舊元型 para0[cls:7[1]], para1[0], para2=id, para3[0]
                                                // Styles 8 and 9 return to class 9 with fixed ops
                                                // codes 9 and 10, continuing the sequence used by
                                                // styles 1 to 4. The item number again comes from
                                                // ParaType.
                                                uDestCdn.ConditionClass = 9;
                                                uDestCdn.Parameter = 0;
                                                uDestCdn.ParameterStyle = 1;
                                                uDestCdn.ConditionSubItem = 0;
                                                uDestCdn.ConditionOps = 9;
                                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaType;
                                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                                uDestCdn.AndNum = 1;
                                                break;
                                            case 9: // [[副武器已裝備]] 	舊元型 para0[cls:7[1]], para1[0], para2=id, para3[0]
                                                uDestCdn.ConditionClass = 9;
                                                uDestCdn.Parameter = 0;
                                                uDestCdn.ParameterStyle = 1;
                                                uDestCdn.ConditionSubItem = 0;
                                                uDestCdn.ConditionOps = 10;
                                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaType;
                                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                                uDestCdn.AndNum = 1;
                                                break;
                                            case 10: // [[配件量]] 	舊元型 cls[7[5]] para0[2] para1[subitem 2], para2[ops], para3[class*100+1]
                                                uDestCdn.ConditionClass = 7;
                                                uDestCdn.Parameter = 5;
                                                uDestCdn.ParameterStyle = 4;
                                                uDestCdn.ConditionSubItem = uSrcCdn.Data.ParaType;
                                                uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                                uDestCdn.AndNum = 1;
                                                break;
                                            case 11: // [[弱點]] 	舊元型 cls[7[5]] para0[2] para1[subitem 4], para2[ops], para3[class*100+1]
                                                uDestCdn.ConditionClass = 7;
                                                uDestCdn.Parameter = 5;
                                                uDestCdn.ParameterStyle = 5;
                                                // Unlike style 10, style 11 does not pass ParaType
                                                // on; ConditionSubItem is fixed at 0 and
                                                // ParameterStyle is 5.
                                                uDestCdn.ConditionSubItem = 0;
                                                uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                                uDestCdn.AndNum = 1;
                                                break;
                                        }
                                        break;
                                    case 3: //[[通信號誌]] (場景中參與通訊的旗號)	舊[7] para0[00:0] para1[1] para2[id] para3[等級] para4[ops]	
                                        uDestCdn.ConditionClass = 7;
                                        uDestCdn.Parameter = 7;
                                        // Convert.ToByte throws for a ParaStyle outside 0 to 255.
                                        // That ends the whole conversion through the outer catch
                                        // with a false result. Ops and value are zeroed, so this
                                        // condition carries only the signal number's style.
                                        uDestCdn.ParameterStyle = System.Convert.ToByte(uSrcCdn.Data.ParaStyle);
                                        uDestCdn.ConditionSubItem = 0;
                                        uDestCdn.ConditionOps = 0;
                                        uDestCdn.ConditionValue = 0;
                                        uDestCdn.ToResult = uDestCdn.ConditionNo;
                                        uDestCdn.AndNum = 1;
                                        break;
                                    case 4: // [[射影機]] 	舊[7] para0[9] para1[0] para2[ops] para3[val]
                                        uDestCdn.ConditionClass = 7;
                                        uDestCdn.Parameter = 9;
                                        uDestCdn.ParameterStyle = 0;
                                        uDestCdn.ConditionSubItem = 0;
                                        uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                        // ConditionValue comes from ParaStyle here, not ParaVal,
                                        // while ParaOpt still supplies the comparison. The
                                        // ParaKind 5 branch below follows the same pattern with
                                        // Parameter 10.
                                        uDestCdn.ConditionValue = uSrcCdn.Data.ParaStyle;
                                        uDestCdn.ToResult = uDestCdn.ConditionNo;
                                        uDestCdn.AndNum = 1;
                                        break;
                                    case 5: // [[禁閉]] 	舊[7] para0[10] para1[0] para2[ops] para3[禁閉次數]
                                        uDestCdn.ConditionClass = 7;
                                        uDestCdn.Parameter = 10;
                                        uDestCdn.ParameterStyle = 0;
                                        uDestCdn.ConditionSubItem = 0;
                                        uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                        uDestCdn.ConditionValue = uSrcCdn.Data.ParaStyle;
                                        uDestCdn.ToResult = uDestCdn.ConditionNo;
                                        uDestCdn.AndNum = 1;
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case 3:
                                var temp_ParaStyle2 = uSrcCdn.Data.ParaStyle;
                                // Only ParaStyle 3 is converted. Any other style breaks out with
                                // the class and parameter fields untouched, while ConditionNo and
                                // the grouping after the switch are still written.
                                if (temp_ParaStyle2 != 3)
                                {
                                    break;
                                }
                                uDestCdn.ConditionClass = 3;
                                // The source ParaKind becomes the old Parameter, and
                                // ParameterStyle is fixed at 4 whatever the source style was.
                                uDestCdn.Parameter = uSrcCdn.Data.ParaKind;
                                uDestCdn.ParameterStyle = 4; // Player
                                uDestCdn.ConditionSubItem = 0;
                                uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                uDestCdn.AndNum = 1;
                                break;
                            case 4:
                                var temp_ParaKind1 = uSrcCdn.Data.ParaKind;
                                // Only ParaKind 1 is handled. Within it, ParaStyle 1 or 2 selects
                                // ParameterStyle 1 or 2 under class 8, with ops and value zeroed.
                                // Any other kind or style leaves the class fields as they were.
                                if (temp_ParaKind1 != 1)
                                {
                                    break;
                                }
                                var temp_ParaStyle3 = uSrcCdn.Data.ParaStyle;
                                switch (temp_ParaStyle3)
                                {

                                    case 1: // [[AP數]] 	cls[8] para0[0] para1[1]	
                                        uDestCdn.ConditionClass = 8;
                                        uDestCdn.Parameter = 0;
                                        uDestCdn.ParameterStyle = 1;
                                        uDestCdn.ConditionSubItem = 0;
                                        uDestCdn.ConditionOps = 0;
                                        uDestCdn.ConditionValue = 0;
                                        uDestCdn.ToResult = uDestCdn.ConditionNo;
                                        uDestCdn.AndNum = 1;
                                        break;
                                    case 2: // [[BP數]] 	cls[8] para0[0] para1[2]	
                                        uDestCdn.ConditionClass = 8;
                                        uDestCdn.Parameter = 0;
                                        uDestCdn.ParameterStyle = 2;
                                        uDestCdn.ConditionSubItem = 0;
                                        uDestCdn.ConditionOps = 0;
                                        uDestCdn.ConditionValue = 0;
                                        uDestCdn.ToResult = uDestCdn.ConditionNo;
                                        uDestCdn.AndNum = 1;
                                        break;
                                }
                                break;
                            case 5:
                                var temp_ParaStyle4 = uSrcCdn.Data.ParaStyle;
                                // Class 2 checks are split by ParaStyle into six tests. Each
                                // copies ParaKind into Parameter and sets ParameterStyle to a
                                // code: 4 or 5, 6, 9, 10, 11 or 12, and 16. A ParaStyle outside 1
                                // to 6 leaves the class fields unchanged.
                                switch (temp_ParaStyle4)
                                {

                                    case 1: // 標旗檢查 : 目的值 1 為 On, 2 為 Off	cls[2] para0[旗號] para1[狀態 Generic:1 BATTLE:2]
                                        bool bIsPersonMark = false;
                                        // A flag counts as personal when DataMgrs.MarkData is
                                        // loaded and GetBitID for the flag number returns
                                        // non-zero. With MarkData null, every flag is treated as
                                        // non-personal and takes the ParameterStyle 5 branch.
                                        if (DataMgrs.MarkData != null)
                                            bIsPersonMark = DataMgrs.MarkData.GetBitID(uSrcCdn.Data.ParaKind) != 0;
                                        if (bIsPersonMark == true)
                                        {
                                            uDestCdn.ConditionClass = 2;
                                            uDestCdn.Parameter = uSrcCdn.Data.ParaKind;
                                            uDestCdn.ParameterStyle = System.Convert.ToByte(uSrcCdn.Data.ParaStyle);
                                            uDestCdn.ParameterStyle = 4;
                                            // ParaType 1 or 2 is copied to ConditionSubItem. Any
                                            // other ParaType leaves the previous sub-item in
                                            // place, which matters when the TCondition is reused.
                                            // The same rule is repeated in the flag, item, status,
                                            // black-rate and effect-variable branches below.
                                            var temp_ParaType = uSrcCdn.Data.ParaType;
                                            switch (temp_ParaType)
                                            {
                                                case 1:
                                                    uDestCdn.ConditionSubItem = 1;
                                                    break;
                                                case 2:
                                                    uDestCdn.ConditionSubItem = 2;
                                                    break;
                                            }
                                            uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                            uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                            uDestCdn.ToResult = uDestCdn.ConditionNo;
                                            uDestCdn.AndNum = 1;
                                        }
                                        else
                                        {
                                            // Non-personal flags differ from the personal branch
                                            // only in ParameterStyle, which is 5 instead of 4.
                                            uDestCdn.ConditionClass = 2;
                                            uDestCdn.Parameter = uSrcCdn.Data.ParaKind;
                                            uDestCdn.ParameterStyle = 5;
                                            var temp_ParaType1 = uSrcCdn.Data.ParaType;
                                            switch (temp_ParaType1)
                                            {
                                                case 1:
                                                    uDestCdn.ConditionSubItem = 1;
                                                    break;
                                                case 2:
                                                    uDestCdn.ConditionSubItem = 2;
                                                    break;
                                            }
                                            uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                            uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                            uDestCdn.ToResult = uDestCdn.ConditionNo;
                                            uDestCdn.AndNum = 1;
                                        }
                                        break;
                                    case 2: // 物品檢查 : 1 已裝備 2 未裝備 3 在我身上 4 不在我身上	cls[2] para0[物品編號] para1[狀態 Equip:6 UnEquip:7 OnMe:8 NotOnMe:9]
                                        // Item check under class 2 uses ParameterStyle 6 with ops
                                        // and value zeroed. Only the item number in Parameter and
                                        // the sub-item from ParaType reach the old condition.
                                        uDestCdn.ConditionClass = 2;
                                        uDestCdn.Parameter = uSrcCdn.Data.ParaKind;
                                        uDestCdn.ParameterStyle = 6;
                                        var temp_ParaType2 = uSrcCdn.Data.ParaType;
                                        switch (temp_ParaType2)
                                        {
                                            case 1:
                                                uDestCdn.ConditionSubItem = 1;
                                                break;
                                            case 2:
                                                uDestCdn.ConditionSubItem = 2;
                                                break;
                                        }
                                        uDestCdn.ConditionOps = 0;
                                        uDestCdn.ConditionValue = 0;
                                        uDestCdn.ToResult = uDestCdn.ConditionNo;
                                        uDestCdn.AndNum = 1;
                                        break;
                                    case 3: // 狀態檢查 : 1 異常 2 正常 狀態 1:激怒 2:貧窮 3:善良	cls[2] para0[物品編號] para1[10:異常 狀態11:正常狀態]
                                        // Status check keeps the source comparison (ParaOpt,
                                        // ParaVal) and is marked by ParameterStyle 9.
                                        uDestCdn.ConditionClass = 2;
                                        uDestCdn.Parameter = uSrcCdn.Data.ParaKind;
                                        uDestCdn.ParameterStyle = 9;
                                        var temp_ParaType3 = uSrcCdn.Data.ParaType;
                                        switch (temp_ParaType3)
                                        {
                                            case 1:
                                                uDestCdn.ConditionSubItem = 1;
                                                break;
                                            case 2:
                                                uDestCdn.ConditionSubItem = 2;
                                                break;
                                        }
                                        uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                        uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                        uDestCdn.ToResult = uDestCdn.ConditionNo;
                                        uDestCdn.AndNum = 1;
                                        break;
                                    case 4: // 黑牌率 : 檢驗Npc加入戰鬥機率 	cls[2] para0[NpcID] para1[Npc.BlackRate]
                                        // Black-rate check keeps the source comparison and is
                                        // marked by ParameterStyle 10.
                                        uDestCdn.ConditionClass = 2;
                                        uDestCdn.Parameter = uSrcCdn.Data.ParaKind;
                                        uDestCdn.ParameterStyle = 10;
                                        var temp_ParaType4 = uSrcCdn.Data.ParaType;
                                        switch (temp_ParaType4)
                                        {
                                            case 1:
                                                uDestCdn.ConditionSubItem = 1;
                                                break;
                                            case 2:
                                                uDestCdn.ConditionSubItem = 2;
                                                break;
                                        }
                                        uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                        uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                        uDestCdn.ToResult = uDestCdn.ConditionNo;
                                        uDestCdn.AndNum = 1;
                                        break;
                                    case 5: // 狀態與技能。状态判定(class 0) para3[數值] para4[比較值]
                                        uDestCdn.ConditionClass = 2;
                                        uDestCdn.Parameter = uSrcCdn.Data.ParaKind;
                                        var temp_ParaClass1 = uSrcCdn.Data.ParaClass1;
                                        // ParaClass1 picks ParameterStyle 11 or 12, and any other
                                        // value leaves ParameterStyle untouched. Unlike the
                                        // neighbouring styles, ParaType is copied to
                                        // ConditionSubItem as is, without limiting it to 1 or 2.
                                        switch (temp_ParaClass1)
                                        {
                                            case 1:
                                                uDestCdn.ParameterStyle = 11;
                                                break;
                                            case 2:
                                                uDestCdn.ParameterStyle = 12;
                                                break;
                                        }
                                        uDestCdn.ConditionSubItem = uSrcCdn.Data.ParaType;
                                        uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                        uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                        uDestCdn.ToResult = uDestCdn.ConditionNo;
                                        uDestCdn.AndNum = 1;
                                        break;
                                    case 6: // 特效変數判定	cdn[2]	para0[特效変數]	para1[ops:0等號1不等號]	para2[value]
                                        // Effect-variable check: ParameterStyle 16, with the same
                                        // 1-or-2 sub-item rule and the source comparison.
                                        uDestCdn.ConditionClass = 2;
                                        uDestCdn.Parameter = uSrcCdn.Data.ParaKind;
                                        uDestCdn.ParameterStyle = 16;
                                        var temp_ParaType5 = uSrcCdn.Data.ParaType;
                                        switch (temp_ParaType5)
                                        {
                                            case 1:
                                                uDestCdn.ConditionSubItem = 1;
                                                break;
                                            case 2:
                                                uDestCdn.ConditionSubItem = 2;
                                                break;
                                        }
                                        uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                        uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                        uDestCdn.ToResult = uDestCdn.ConditionNo;
                                        uDestCdn.AndNum = 1;
                                        break;
                                }
                                break;
                            case 6:
                                // ParaMain 6 to 12 are direct mappings onto classes 16, 10, 17,
                                // 18, 4, 7 and 19. Most copy ParaKind to Parameter. Kinds 7, 9 and
                                // 12 convert ParaStyle to a byte and abort the whole conversion
                                // when it is outside 0 to 255.
                                uDestCdn.ConditionClass = 16;
                                uDestCdn.Parameter = uSrcCdn.Data.ParaKind;
                                uDestCdn.ParameterStyle = 0;
                                uDestCdn.ConditionSubItem = 0;
                                uDestCdn.ConditionOps = 0;
                                uDestCdn.ConditionValue = 0;
                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                uDestCdn.AndNum = 1;
                                break;
                            case 7:
                                uDestCdn.ConditionClass = 10;
                                uDestCdn.Parameter = uSrcCdn.Data.ParaKind;
                                uDestCdn.ParameterStyle = System.Convert.ToByte(uSrcCdn.Data.ParaStyle);
                                uDestCdn.ConditionSubItem = 0;
                                uDestCdn.ConditionOps = 0;
                                uDestCdn.ConditionValue = 0;
                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                uDestCdn.AndNum = 1;
                                break;
                            case 8:
                                uDestCdn.ConditionClass = 17;
                                var temp_ParaKind2 = uSrcCdn.Data.ParaKind;
                                // ParaKind is renumbered for the old Parameter: 1 to 9 stay the
                                // same, and 10 to 16 become 13, 14, 16, 15, 17, 19 and 20. So
                                // ParaKind 12 gives Parameter 16 and ParaKind 13 gives 15. Kinds
                                // outside 1 to 16 leave Parameter as it was. The ParaMain 9 result
                                // branch uses the same table for ParameterStyle.
                                switch (temp_ParaKind2)
                                {
                                    case 1:
                                    case 2:
                                    case 3:
                                    case 4:
                                    case 5:
                                    case 6:
                                    case 7:
                                    case 8:
                                    case 9:
                                        {
                                            uDestCdn.Parameter = uSrcCdn.Data.ParaKind;
                                            break;
                                        }
                                    case 10:
                                        {
                                            uDestCdn.Parameter = 13;
                                            break;
                                        }
                                    case 11:
                                        {
                                            uDestCdn.Parameter = 14;
                                            break;
                                        }
                                    case 12:
                                        {
                                            uDestCdn.Parameter = 16;
                                            break;
                                        }
                                    case 13:
                                        {
                                            uDestCdn.Parameter = 15;
                                            break;
                                        }
                                    case 14:
                                        {
                                            uDestCdn.Parameter = 17;
                                            break;
                                        }
                                    case 15:
                                        {
                                            uDestCdn.Parameter = 19;
                                            break;
                                        }
                                    case 16:
                                        {
                                            uDestCdn.Parameter = 20;
                                            break;
                                        }
                                }
                                uDestCdn.ParameterStyle = 0;
                                uDestCdn.ConditionSubItem = 0;
                                uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                uDestCdn.AndNum = 1;
                                break;
                            case 9:
                                // ParaStyle must fit a byte, as for ParaMain 7 and 12; the
                                // comparison is kept from ParaOpt and ParaVal.
                                uDestCdn.ConditionClass = 18;
                                uDestCdn.Parameter = uSrcCdn.Data.ParaKind;
                                uDestCdn.ParameterStyle = System.Convert.ToByte(uSrcCdn.Data.ParaStyle);
                                uDestCdn.ConditionSubItem = 0;
                                uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                uDestCdn.AndNum = 1;
                                break;
                            case 10:
                                // Class 4 fixes ParameterStyle at 1 and keeps ParaKind plus the
                                // comparison.
                                uDestCdn.ConditionClass = 4;
                                uDestCdn.Parameter = uSrcCdn.Data.ParaKind;
                                uDestCdn.ParameterStyle = 1;
                                uDestCdn.ConditionSubItem = 0;
                                uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                uDestCdn.AndNum = 1;
                                break;
                            case 11:
                                // Only the comparison is taken from the source: class 7, Parameter
                                // 0, style 3.
                                uDestCdn.ConditionClass = 7;
                                uDestCdn.Parameter = 0;
                                uDestCdn.ParameterStyle = 3;
                                uDestCdn.ConditionSubItem = 0;
                                uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                uDestCdn.AndNum = 1;
                                break;
                            case 12:
                                // Class 19 is the only one of these direct mappings that also
                                // passes ParaType, as the sub-item.
                                uDestCdn.ConditionClass = 19;
                                uDestCdn.Parameter = uSrcCdn.Data.ParaKind;
                                uDestCdn.ParameterStyle = System.Convert.ToByte(uSrcCdn.Data.ParaStyle);
                                uDestCdn.ConditionSubItem = uSrcCdn.Data.ParaType;
                                uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                uDestCdn.AndNum = 1;
                                break;
                            case 13:
                                var temp_ParaKind3 = uSrcCdn.Data.ParaKind;
                                // Time conditions: ParaKind 1 to 4 map to class 12 with Parameter
                                // 0, 5, 6 and 7. Only kind 1 keeps both ParaOpt and ParaVal. Kind
                                // 4 keeps ParaOpt with a value of 0, and kinds 2 and 3 zero both.
                                // Any other kind leaves the class fields untouched.
                                switch (temp_ParaKind3)
                                {

                                    case 1: // 時間 day
                                        uDestCdn.ConditionClass = 12;
                                        uDestCdn.Parameter = 0;
                                        uDestCdn.ParameterStyle = 1;
                                        uDestCdn.ConditionSubItem = 0;
                                        uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                        uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                        uDestCdn.ToResult = uDestCdn.ConditionNo;
                                        uDestCdn.AndNum = 1;
                                        break;
                                    case 2: // 時間 month
                                        uDestCdn.ConditionClass = 12;
                                        // Kinds 2 and 3 differ only in Parameter, 5 and 6, and
                                        // carry no comparison and no style.
                                        uDestCdn.Parameter = 5;
                                        uDestCdn.ParameterStyle = 0;
                                        uDestCdn.ConditionSubItem = 0;
                                        uDestCdn.ConditionOps = 0;
                                        uDestCdn.ConditionValue = 0;
                                        uDestCdn.ToResult = uDestCdn.ConditionNo;
                                        uDestCdn.AndNum = 1;
                                        break;
                                    case 3: // 時段:星期	class13 para0[0] para1[6]	 
                                        uDestCdn.ConditionClass = 12;
                                        uDestCdn.Parameter = 6;
                                        uDestCdn.ParameterStyle = 0;
                                        uDestCdn.ConditionSubItem = 0;
                                        uDestCdn.ConditionOps = 0;
                                        uDestCdn.ConditionValue = 0;
                                        uDestCdn.ToResult = uDestCdn.ConditionNo;
                                        uDestCdn.AndNum = 1;
                                        break;
                                    case 4: // 時間:現在時間的時間數以秒為單位從0時0分0秒起算	class13 para0[0] para1[7] para2[ops]	 
                                        uDestCdn.ConditionClass = 12;
                                        uDestCdn.Parameter = 7;
                                        uDestCdn.ParameterStyle = 0;
                                        uDestCdn.ConditionSubItem = 0;
                                        uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                        uDestCdn.ConditionValue = 0;
                                        uDestCdn.ToResult = uDestCdn.ConditionNo;
                                        uDestCdn.AndNum = 1;
                                        break;
                                }
                                break;
                            case 14:
                                uDestCdn.ConditionClass = 20;
                                uDestCdn.Parameter = uSrcCdn.Data.ParaKind;
                                uDestCdn.ParameterStyle = System.Convert.ToByte(uSrcCdn.Data.ParaStyle);
                                uDestCdn.ConditionSubItem = 0;
                                uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                uDestCdn.AndNum = 1;
                                break;
                            case 15:
                                uDestCdn.ConditionClass = 21;
                                // Kinds 15 and 16 swap the source fields: ParaStyle becomes
                                // Parameter and ParaKind becomes ParameterStyle. Convert.ToByte
                                // throws for a ParaKind above 255, which fails the whole
                                // conversion.
                                uDestCdn.Parameter = uSrcCdn.Data.ParaStyle;
                                uDestCdn.ParameterStyle = System.Convert.ToByte(uSrcCdn.Data.ParaKind);
                                uDestCdn.ConditionSubItem = 0;
                                uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                uDestCdn.AndNum = 1;
                                break;
                            case 16:
                                uDestCdn.ConditionClass = 22;
                                uDestCdn.Parameter = uSrcCdn.Data.ParaStyle;
                                uDestCdn.ParameterStyle = System.Convert.ToByte(uSrcCdn.Data.ParaKind);
                                uDestCdn.ConditionSubItem = 0;
                                uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                // ConditionValue is fixed at 0; only ParaOpt is carried over.
                                uDestCdn.ConditionValue = 0;
                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                uDestCdn.AndNum = 1;
                                break;
                            case 17:
                                uDestCdn.ConditionClass = 23;
                                uDestCdn.Parameter = uSrcCdn.Data.ParaKind;
                                uDestCdn.ParameterStyle = System.Convert.ToByte(uSrcCdn.Data.ParaStyle);
                                uDestCdn.ConditionSubItem = 0;
                                uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                // ConditionValue is taken from ParaType here, not ParaVal.
                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaType;
                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                uDestCdn.AndNum = 1;
                                break;
                            case 18:
                                uDestCdn.ConditionClass = 24;
                                // All class parameters are zero; this condition's data is carried
                                // in TimeInfo.
                                uDestCdn.Parameter = 0;
                                uDestCdn.ParameterStyle = 0;
                                uDestCdn.ConditionSubItem = 0;
                                uDestCdn.ConditionOps = 0;
                                uDestCdn.ConditionValue = 0;
                                // The time range is unpacked from the packed source fields by
                                // CdnRdTransTimeRd. That method catches its own conversion errors,
                                // so a byte that is out of range leaves the later TimeInfo fields
                                // at their defaults rather than failing this conversion.
                                uDestCdn.TimeInfo = CdnRdTransTimeRd(uSrcCdn.Data); // 時間範圍
                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                uDestCdn.AndNum = 1;
                                break;
                            case 19:
                                uDestCdn.ConditionClass = 27;
                                uDestCdn.Parameter = uSrcCdn.Data.ParaKind;
                                uDestCdn.ParameterStyle = System.Convert.ToByte(uSrcCdn.Data.ParaStyle);
                                uDestCdn.ConditionSubItem = 0;
                                uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                uDestCdn.ConditionValue = uSrcCdn.Data.ParaVal;
                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                uDestCdn.AndNum = 1;
                                break;
                            case 20:
                                uDestCdn.ConditionClass = 28;
                                uDestCdn.Parameter = uSrcCdn.Data.ParaKind;
                                uDestCdn.ParameterStyle = System.Convert.ToByte(uSrcCdn.Data.ParaStyle);
                                uDestCdn.ConditionSubItem = 0;
                                uDestCdn.ConditionOps = uSrcCdn.Data.ParaOpt;
                                // Class 28 keeps ParaOpt but fixes the value at 0.
                                uDestCdn.ConditionValue = 0;
                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                uDestCdn.AndNum = 1;
                                break;
                            case 21:
                                // Class 29 keeps only ParaKind, as Parameter.
                                uDestCdn.ConditionClass = 29;
                                uDestCdn.Parameter = uSrcCdn.Data.ParaKind;
                                uDestCdn.ParameterStyle = 0;
                                uDestCdn.ConditionSubItem = 0;
                                uDestCdn.ConditionOps = 0;
                                uDestCdn.ConditionValue = 0;
                                uDestCdn.ToResult = uDestCdn.ConditionNo;
                                uDestCdn.AndNum = 1;
                                break;
                        }

                        // Grouping overrides the ToResult and AndNum defaults set in the switch. A
                        // condition with GroupNum 0 joins the group opened last: it points
                        // ToResult at that group's number and gets AndNum 0. A non-zero GroupNum
                        // opens a group: it keeps the ToResult its branch set, which is its own
                        // number, and stores the group size in AndNum. For conditions No 3
                        // (GroupNum 2) and No 4 (GroupNum 0), both end with ToResult 3, and AndNum
                        // is 2 and 0.
                        if (uSrcCdn.Data.GroupNum == 0)
                        {
                            uDestCdn.ToResult = byGroupNo;
                            uDestCdn.AndNum = 0;
                        }
                        else
                        {
                            byGroupNo = uSrcCdn.Data.No;
                            uDestCdn.AndNum = uSrcCdn.Data.GroupNum;
                        }
                        // The result count is copied for each condition and drives a 1-based inner
                        // loop over the source ResultAry. A count of 0 skips the loop and leaves
                        // existing result slots as they were.
                        uDestCdn.ResultArrayNum = uSrcCdn.ResultNum;

                        #region * Event CDNResultArray
                        if (uDestCdn.ResultArrayNum > 0)
                        {
                            for (j = 1; j <= uDestCdn.ResultArrayNum; j++)
                            {
                                // Missing result slots get a new TResult, and existing ones are
                                // reused. Fields that a branch below leaves unassigned keep their
                                // previous values.
                                if (!uDestCdn.ResultArray[j])
                                {
                                    uDestCdn.ResultArray[j] = ScriptableObject.CreateInstance<TResult>();
                                }
                                TResult uDestResult = uDestCdn.ResultArray[j];
                                TResultData uSrcResult = uSrcCdn.ResultAry[j];

                                // Group and result numbers are copied for every result. This
                                // includes ParaMain values that the switch ignores or leaves
                                // empty, such as 6, which sets nothing else.
                                uDestResult.ResultGroupNo = uSrcResult.Data.GroupNo;
                                uDestResult.ResultNo = uSrcResult.Data.No;
                                var temp_ParaMain1 = uSrcResult.Data.ParaMain;
                                // Results are mapped by ParaMain. Each branch fills ResultType,
                                // ResultClass, Parameter, ParameterStyle, ResultValue and
                                // ResultMeanNo from the source fields, in a layout particular to
                                // that kind. Unlisted ParaMain values, and inner values that no
                                // case matches, leave those fields as they were.
                                switch (temp_ParaMain1)
                                {

                                    case 1: // 常數	1 真 0 偽
                                        var temp_ParaKind4 = uSrcResult.Data.ParaKind;
                                        // Under ParaMain 1, ParaKind 1 to 11 each produce a
                                        // distinct ResultType and ResultClass pair. Kind 1
                                        // branches again on ParaStyle, and kind 8 also on
                                        // ParaStyle and ParaClass1. Several kinds narrow a source
                                        // field with Convert, so an out-of-range value fails the
                                        // whole conversion.
                                        switch (temp_ParaKind4)
                                        {

                                            case 1: // 事件
                                                var temp_ParaStyle5 = uSrcResult.Data.ParaStyle;
                                                // Event actions by ParaStyle. Styles 1 and 7 use
                                                // class 1 with the event number from ParaType and
                                                // ParameterStyle 1 or 2. Style 2 uses class 5.
                                                // Styles 3 to 6 use class 7 with Parameter 1. Style
                                                // 8 uses class 7 with ParameterStyle 10 and the
                                                // event number as Parameter.
                                                switch (temp_ParaStyle5)
                                                {

                                                    case 1:// [[事件]] [觸發] cls[1] para0[事件編號]
                                                        uDestResult.ResultType = 0;
                                                        uDestResult.ResultClass = 1;
                                                        uDestResult.Parameter = uSrcResult.Data.ParaType;
                                                        uDestResult.ParameterStyle = 1;
                                                        uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                        uDestResult.ResultMeanNo = 0;
                                                        break;
                                                    case 2:// [[通信元件]] 封路 cls[5]para0[0] para1[ops 0 1]	斷通信路線
                                                        uDestResult.ResultType = 0;
                                                        uDestResult.ResultClass = 5;
                                                        uDestResult.Parameter = 0;
                                                        // The sign of ParaVal picks the operation, and its
                                                        // magnitude becomes the value. ParaVal -3 gives
                                                        // ParameterStyle 2 and ResultValue 3, while 3 gives
                                                        // ParameterStyle 1 and ResultValue 3; 0 counts as
                                                        // non-negative.
                                                        if (uSrcResult.Data.ParaVal < 0)
                                                        {
                                                            uDestResult.ParameterStyle = 2; // para2 : ops
                                                        }
                                                        else
                                                        {
                                                            uDestResult.ParameterStyle = 1; // para2 : ops
                                                        }
                                                        uDestResult.ResultValue = UnityEngine.Mathf.Abs(uSrcResult.Data.ParaVal);
                                                        uDestResult.ResultMeanNo = 0;
                                                        break;
                                                    case 3: // [[戰鬥事件]] 開始 cls[7] para0[1] para1[5] para2[val] para3[type]
                                                        uDestResult.ResultType = 0;
                                                        // Styles 3 to 6 share class 7 and Parameter 1 and
                                                        // differ only in ParameterStyle: 5, 6, 8 and 9. In
                                                        // each, ParaVal goes to ResultValue and ParaType to
                                                        // ResultMeanNo.
                                                        uDestResult.ResultClass = 7;
                                                        uDestResult.Parameter = 1;
                                                        uDestResult.ParameterStyle = 5;
                                                        uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                        uDestResult.ResultMeanNo = uSrcResult.Data.ParaType;
                                                        break;
                                                    case 4: // [[戰鬥事件]] 勝利 cls[7] para0[1] para1[6] para2[val] para3[type]	
                                                        uDestResult.ResultType = 0;
                                                        uDestResult.ResultClass = 7;
                                                        uDestResult.Parameter = 1;
                                                        uDestResult.ParameterStyle = 6;
                                                        uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                        uDestResult.ResultMeanNo = uSrcResult.Data.ParaType;
                                                        break;
                                                    case 5: // [[戰鬥事件]] 逃跑 cls[7] para0[1] para1[8] para2[val] para3[type]	
                                                        uDestResult.ResultType = 0;
                                                        uDestResult.ResultClass = 7;
                                                        uDestResult.Parameter = 1;
                                                        uDestResult.ParameterStyle = 8;
                                                        uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                        uDestResult.ResultMeanNo = uSrcResult.Data.ParaType;
                                                        break;
                                                    case 6: // [[戰鬥事件]] 失敗 cls[7] para0[1] para1[9] para2[val] para3[type]	
                                                        uDestResult.ResultType = 0;
                                                        uDestResult.ResultClass = 7;
                                                        uDestResult.Parameter = 1;
                                                        uDestResult.ParameterStyle = 9;
                                                        uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                        uDestResult.ResultMeanNo = uSrcResult.Data.ParaType;
                                                        break;
                                                    case 7: // [[事件]] (編號) [暫時關閉] para0[事件編號]
                                                        uDestResult.ResultType = 0;
                                                        // Class 1 with ParameterStyle 2, the counterpart of
                                                        // style 1, which uses ParameterStyle 1 for the same
                                                        // event number.
                                                        uDestResult.ResultClass = 1;
                                                        uDestResult.Parameter = uSrcResult.Data.ParaType;
                                                        uDestResult.ParameterStyle = 2;
                                                        uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                        uDestResult.ResultMeanNo = 0;
                                                        break;
                                                    case 8: // [[事件]] 更新(記日誌) cls[7] para0[事件編號] para1[1] para2[id] para3[mean]
                                                        uDestResult.ResultType = 0;
                                                        uDestResult.ResultClass = 7;
                                                        uDestResult.Parameter = uSrcResult.Data.ParaType;
                                                        uDestResult.ParameterStyle = 10;
                                                        uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                        // Convert.ToUInt16 throws for a negative ParaClass1
                                                        // or one above 65535, which ends the whole
                                                        // conversion with false.
                                                        uDestResult.ResultMeanNo = System.Convert.ToUInt16(uSrcResult.Data.ParaClass1);
                                                        break;
                                                }
                                                break;
                                            case 2: // 物品執行
                                                uDestResult.ResultType = 1;
                                                uDestResult.ResultClass = 7;
                                                // Item execution: ResultType 1 with ParaClass1 as
                                                // Parameter, ParaType as ParameterStyle and
                                                // ParaStyle as mean. ParaClass1 has the same
                                                // ToUInt16 range limit of 0 to 65535.
                                                uDestResult.Parameter = System.Convert.ToUInt16(uSrcResult.Data.ParaClass1);
                                                uDestResult.ParameterStyle = uSrcResult.Data.ParaType;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = uSrcResult.Data.ParaStyle;
                                                break;
                                            case 3: // 重生
                                                // ResultType 2 keeps only ParaStyle, as Parameter;
                                                // every other field is 0.
                                                uDestResult.ResultType = 2;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = uSrcResult.Data.ParaStyle;
                                                uDestResult.ParameterStyle = 0;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 4: // [[連線]] 連線
                                                // ResultType 6 keeps only ParaStyle, in
                                                // ResultMeanNo.
                                                uDestResult.ResultType = 6;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 0;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = uSrcResult.Data.ParaStyle;
                                                break;
                                            case 5: // [[傳送]] 傳送 cls[12] para0[編號]
                                                // Class 12 takes its number from ParaStyle, with no
                                                // style, value or mean.
                                                uDestResult.ResultType = 0;
                                                uDestResult.ResultClass = 12;
                                                uDestResult.Parameter = uSrcResult.Data.ParaStyle;
                                                uDestResult.ParameterStyle = 0;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 6: // [[音效]] 申請[音效] cls[14] para0[音效編號]
                                                uDestResult.ResultType = 14;
                                                // ResultType 14 narrows ParaStyle into ResultClass
                                                // with Convert.ToByte, which fails the whole
                                                // conversion above 255. ParaType becomes Parameter.
                                                uDestResult.ResultClass = System.Convert.ToByte(uSrcResult.Data.ParaStyle);
                                                uDestResult.Parameter = uSrcResult.Data.ParaType;
                                                uDestResult.ParameterStyle = 0;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 7: // [[金錢總數]]  cls[9] para0[1] para1[1] para2[value] para3[0]
                                                uDestResult.ResultType = 9;
                                                uDestResult.ResultClass = 1;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 1;
                                                // ResultValue comes from ParaStyle and the mean from
                                                // ParaType; ParaVal is not used for this kind.
                                                uDestResult.ResultValue = uSrcResult.Data.ParaStyle;
                                                uDestResult.ResultMeanNo = uSrcResult.Data.ParaType;
                                                break;
                                            case 8: // [[改變主角色]] cls[18] para0[資料編號] para1[資料類別] para2[值] para3[元件]
                                                uDestResult.ResultType = 18;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ResultMeanNo = uSrcResult.Data.ParaType;
                                                uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                // Only ParaStyle 1 or 2 passes through to
                                                // ParameterStyle; any other value becomes 0.
                                                var temp_ParaStyle6 = uSrcResult.Data.ParaStyle;
                                                switch (temp_ParaStyle6)
                                                {
                                                    case 1:
                                                    case 2:
                                                        uDestResult.ParameterStyle = uSrcResult.Data.ParaStyle;
                                                        break;
                                                    default:
                                                        uDestResult.ParameterStyle = 0; // Normal
                                                        break;
                                                }
                                                // ParaClass1 from 1 to 50 is used as ResultClass;
                                                // anything else, such as 0 or 60, gives 0. The range
                                                // check also keeps Convert.ToByte from ever throwing
                                                // here.
                                                if (uSrcResult.Data.ParaClass1 >= 1 && uSrcResult.Data.ParaClass1 <= 50)
                                                {
                                                    uDestResult.ResultClass = System.Convert.ToByte(uSrcResult.Data.ParaClass1);
                                                }
                                                else
                                                {
                                                    uDestResult.ResultClass = 0;
                                                }
                                                break;
                                            case 9: // [[改變方式]] cls[17] para0[0] para1[val] para2[0] para3[元件編號]	
                                                // ResultType 17 takes ParaStyle as Parameter,
                                                // ParaVal as value and ParaType as mean, with class
                                                // and style 0.
                                                uDestResult.ResultType = 17;
                                                uDestResult.ResultClass = 0;
                                                uDestResult.Parameter = uSrcResult.Data.ParaStyle;
                                                uDestResult.ParameterStyle = 0;
                                                uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                uDestResult.ResultMeanNo = uSrcResult.Data.ParaType;
                                                break;
                                            case 10: // [[通信號誌]] ([[通信事件]]) 執行通信 cls[20] para0[資料編號] para1[元件] para2[ops] para3[val]
                                                // ResultType 20 takes ParaClass1 as ResultClass, and
                                                // Convert.ToByte fails the conversion for values
                                                // above 255. ParaStyle becomes Parameter, ParaType
                                                // becomes ParameterStyle and ParaVal becomes the
                                                // value.
                                                uDestResult.ResultType = 20;
                                                uDestResult.ParameterStyle = uSrcResult.Data.ParaType;
                                                uDestResult.ResultClass = System.Convert.ToByte(uSrcResult.Data.ParaClass1);
                                                uDestResult.Parameter = uSrcResult.Data.ParaStyle;
                                                uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 11: // [[變數運算]] para0[class=00] para1[21] para2[運算] para3[值]	
                                                // ResultType 23 takes the variable number from
                                                // ParaStyle and the operand from ParaVal; style and
                                                // class stay 0.
                                                uDestResult.ResultType = 23;
                                                uDestResult.ParameterStyle = 0;
                                                uDestResult.ResultClass = 0;
                                                uDestResult.Parameter = uSrcResult.Data.ParaStyle;
                                                uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                        }
                                        break;
                                    case 2:
                                        var temp_ParaStyle7 = uSrcResult.Data.ParaStyle;
                                        // ParaMain 2 results branch on ParaStyle. Styles 1 to 9
                                        // all use ResultClass 3 with ParaKind as Parameter. They
                                        // differ in ResultType and in which source field feeds
                                        // ResultValue and ResultMeanNo. Styles 10 and 11 move
                                        // ParaKind or ParaType into ResultClass instead.
                                        switch (temp_ParaStyle7)
                                        {

                                            case 1: // [[通信屬性]] [屬性] [加減] [class*100+sub class][type][value]
                                                uDestResult.ResultType = 1;
                                                uDestResult.ResultClass = 3;
                                                uDestResult.Parameter = uSrcResult.Data.ParaKind;
                                                // ParaClass1 must fit 0 to 65535 for
                                                // Convert.ToUInt16, or the whole conversion returns
                                                // false.
                                                uDestResult.ParameterStyle = System.Convert.ToUInt16(uSrcResult.Data.ParaClass1);
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = uSrcResult.Data.ParaType;
                                                break;
                                            case 2: // [[通信號誌]] 檢查 cls[3] para0[idx] para1[3][ops] para2[val] para3[mean]	
                                                // Styles 2, 3 and 5 share ResultType 0 and class 3.
                                                // They differ only in ParameterStyle 3, 4 and 5, and
                                                // all pass ParaVal as value and ParaType as mean.
                                                uDestResult.ResultType = 0;
                                                uDestResult.ResultClass = 3;
                                                uDestResult.Parameter = uSrcResult.Data.ParaKind;
                                                uDestResult.ParameterStyle = 3;
                                                uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                uDestResult.ResultMeanNo = uSrcResult.Data.ParaType;
                                                break;
                                            case 3: // [[通信號誌]] 屬性 cls[3] para0[idx] para1[4][ops] para2[val] para3[mean]	
                                                uDestResult.ResultType = 0;
                                                uDestResult.ResultClass = 3;
                                                uDestResult.Parameter = uSrcResult.Data.ParaKind;
                                                uDestResult.ParameterStyle = 4;
                                                uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                uDestResult.ResultMeanNo = uSrcResult.Data.ParaType;
                                                break;
                                            case 4:  // [[通信號誌]] 運算	cls[9] para0[idx] para1[2] para2[no] para3[class100+操作]
                                                // Styles 4, 7 and 8 produce ResultType 9 with
                                                // ParaType as ResultValue and ParameterStyle 2, 3
                                                // and 1. They differ only in how ResultMeanNo is
                                                // built from ParaClass1.
                                                uDestResult.ResultType = 9;
                                                uDestResult.ResultClass = 3;
                                                uDestResult.Parameter = uSrcResult.Data.ParaKind;
                                                uDestResult.ParameterStyle = 2;
                                                uDestResult.ResultValue = uSrcResult.Data.ParaType;
                                                uDestResult.ResultMeanNo = System.Convert.ToUInt16(uSrcResult.Data.ParaClass1);
                                                break;
                                            case 5: // [[通信號誌]] 儲存 cls[3] para0[idx] para1[5][ops] para2[val] para3[mean]	
                                                uDestResult.ResultType = 0;
                                                uDestResult.ResultClass = 3;
                                                uDestResult.Parameter = uSrcResult.Data.ParaKind;
                                                uDestResult.ParameterStyle = 5;
                                                uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                uDestResult.ResultMeanNo = uSrcResult.Data.ParaType;
                                                break;
                                            case 6: // [[通信號誌]] 清除 cls[6] para0[idx]	
                                                // ResultType 6 carries ParaType as mean and no
                                                // value.
                                                uDestResult.ResultType = 6;
                                                uDestResult.ResultClass = 3;
                                                uDestResult.Parameter = uSrcResult.Data.ParaKind;
                                                uDestResult.ParameterStyle = 0;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = uSrcResult.Data.ParaType;
                                                break;
                                            case 7: // [[通信號誌]] 運算 cls[9] para0[idx] para1[3] para2[no] para3[class*100+val]	
                                                uDestResult.ResultType = 9;
                                                uDestResult.ResultClass = 3;
                                                uDestResult.Parameter = uSrcResult.Data.ParaKind;
                                                uDestResult.ParameterStyle = 3;
                                                uDestResult.ResultValue = uSrcResult.Data.ParaType;
                                                // ResultMeanNo packs two numbers as ParaClass1 * 100
                                                // + ParaVal, so ParaClass1 3 with ParaVal 12 gives
                                                // 312. A ParaVal of 100 or more spills into the
                                                // hundreds: 3 and 112 give 412. The packed number
                                                // must stay within 0 to 65535, or Convert.ToUInt16
                                                // throws and the conversion returns false.
                                                uDestResult.ResultMeanNo = System.Convert.ToUInt16(uSrcResult.Data.ParaClass1 * 100 + uSrcResult.Data.ParaVal);
                                                break;
                                            case 8: // [[通信號誌]] 運算	cls[9] para0[idx] para1[1] para2[no] para3[class] 
                                                uDestResult.ResultType = 9;
                                                uDestResult.ResultClass = 3;
                                                uDestResult.Parameter = uSrcResult.Data.ParaKind;
                                                uDestResult.ParameterStyle = 1;
                                                uDestResult.ResultValue = uSrcResult.Data.ParaType;
                                                // Style 8 stores ParaClass1 alone in ResultMeanNo,
                                                // without the packing used by style 7.
                                                uDestResult.ResultMeanNo = System.Convert.ToUInt16(uSrcResult.Data.ParaClass1);
                                                break;
                                            case 9:
                                                // Only ParaType 1 to 3 produce a result: ResultType
                                                // 4, with ParaType kept as ParameterStyle and
                                                // ParaVal as value. Other values leave all fields
                                                // unchanged.
                                                var temp_ParaType6 = uSrcResult.Data.ParaType;
                                                switch (temp_ParaType6)
                                                {
                                                    case 1:
                                                    case 2:
                                                    case 3:
                                                        {
                                                            //[[通信號誌]] ([[戰鬥事件]])啟動戰鬥 cls[4] para0[idx] para1[子項目Val:2 Type:3] para2[val value] para3[0]
                                                            uDestResult.ResultType = 4;
                                                            uDestResult.ResultClass = 3;
                                                            uDestResult.Parameter = uSrcResult.Data.ParaKind;
                                                            uDestResult.ParameterStyle = uSrcResult.Data.ParaType;
                                                            uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                            uDestResult.ResultMeanNo = 0;
                                                            break;
                                                        }
                                                }
                                                break;
                                            case 10:
                                                var temp_ParaType7 = uSrcResult.Data.ParaType;
                                                // Same 1-to-3 gate as style 9, but the record is
                                                // ResultType 11. ParaKind is narrowed into
                                                // ResultClass, ParaStyle becomes Parameter and
                                                // ParaClass1 becomes ResultValue.
                                                switch (temp_ParaType7)
                                                {
                                                    case 1:
                                                    case 2:
                                                    case 3:
                                                        {
                                                            uDestResult.ResultType = 11;
                                                            uDestResult.ResultClass = System.Convert.ToByte(uSrcResult.Data.ParaKind);
                                                            uDestResult.Parameter = uSrcResult.Data.ParaStyle;
                                                            uDestResult.ParameterStyle = uSrcResult.Data.ParaType;
                                                            uDestResult.ResultValue = uSrcResult.Data.ParaClass1;
                                                            uDestResult.ResultMeanNo = 0;
                                                            break;
                                                        }
                                                }
                                                break;
                                            case 11: // [[通信號誌]] 傳閱 cls[13] para0[leaf] para1[1] para2[idx] para3[val]	
                                                uDestResult.ResultType = 13;
                                                // ParaType becomes ResultClass and ParaClass1
                                                // becomes ParameterStyle, the reverse of most
                                                // branches here. Both are range-checked by Convert
                                                // and fail the conversion when they do not fit.
                                                uDestResult.ResultClass = System.Convert.ToByte(uSrcResult.Data.ParaType);
                                                uDestResult.Parameter = uSrcResult.Data.ParaKind;
                                                uDestResult.ParameterStyle = System.Convert.ToUInt16(uSrcResult.Data.ParaClass1);
                                                uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                        }
                                        break;
                                    case 3:
                                        // ParaMain 3 results all use class 8, with Parameter from
                                        // ParaStyle and ParameterStyle from ParaKind, so the kind
                                        // number 1 to 5 is repeated in ParameterStyle. Other kinds
                                        // set nothing.
                                        var temp_ParaKind5 = uSrcResult.Data.ParaKind;
                                        switch (temp_ParaKind5)
                                        {

                                            case 1: // [[變更場景]]	cls[8]	para0[StyleAry]	para1[kind] 特效組成
                                                uDestResult.ResultType = 0;
                                                uDestResult.ResultClass = 8;
                                                uDestResult.Parameter = uSrcResult.Data.ParaStyle;
                                                uDestResult.ParameterStyle = uSrcResult.Data.ParaKind;
                                                uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                uDestResult.ResultMeanNo = uSrcResult.Data.ParaType;
                                                // A ParaType of 0 is raised to 1, so ResultMeanNo is
                                                // never 0 for kinds 1 and 3; a ParaType of 4 stays
                                                // 4.
                                                if (uDestResult.ResultMeanNo == 0)
                                                {
                                                    uDestResult.ResultMeanNo = 1;
                                                }
                                                break;
                                            case 2: // [[場景結束]]		cls[8]	para0[StyleAry]	para1[kind]
                                                // Kinds 2 and 4 carry neither value nor mean.
                                                uDestResult.ResultType = 0;
                                                uDestResult.ResultClass = 8;
                                                uDestResult.Parameter = uSrcResult.Data.ParaStyle;
                                                uDestResult.ParameterStyle = uSrcResult.Data.ParaKind;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 3:  // [[時間事件]]		class 8	para0[StyleAry]	para1[kind]	para2[val1]	para3[val2]
                                                uDestResult.ResultType = 0;
                                                uDestResult.ResultClass = 8;
                                                uDestResult.Parameter = uSrcResult.Data.ParaStyle;
                                                uDestResult.ParameterStyle = uSrcResult.Data.ParaKind;
                                                uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                uDestResult.ResultMeanNo = uSrcResult.Data.ParaType;
                                                if (uDestResult.ResultMeanNo == 0)
                                                {
                                                    uDestResult.ResultMeanNo = 1;
                                                }
                                                break;
                                            case 4:  // [[時間事件]]停止		class 8	para0[StyleAry]	para1[kind]
                                                uDestResult.ResultType = 0;
                                                uDestResult.ResultClass = 8;
                                                uDestResult.Parameter = uSrcResult.Data.ParaStyle;
                                                uDestResult.ParameterStyle = uSrcResult.Data.ParaKind;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 5:  // [[通信事件]]		class 8	para0[StyleAry]	para1[kind]	para2[val] <0 = 0
                                                uDestResult.ResultType = 0;
                                                uDestResult.ResultClass = 8;
                                                uDestResult.Parameter = uSrcResult.Data.ParaStyle;
                                                uDestResult.ParameterStyle = uSrcResult.Data.ParaKind;
                                                uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                uDestResult.ResultMeanNo = 0;
                                                // Negative values are clamped to 0: ParaVal -5 gives
                                                // ResultValue 0, and ParaVal 5 stays 5.
                                                if (uDestResult.ResultValue < 0)
                                                {
                                                    uDestResult.ResultValue = 0;
                                                }
                                                break;
                                        }
                                        break;
                                    case 4:
                                        var temp_ParaKind6 = uSrcResult.Data.ParaKind;
                                        // Only ParaKind 1 is converted, as ResultType 3 with
                                        // ParaStyle in ResultMeanNo and all other fields zero.
                                        if (temp_ParaKind6 != 1)
                                        {
                                            break;
                                        }
                                        uDestResult.ResultType = 3;
                                        uDestResult.ResultClass = 0;
                                        uDestResult.Parameter = 0;
                                        uDestResult.ParameterStyle = 0;
                                        uDestResult.ResultValue = 0;
                                        uDestResult.ResultMeanNo = uSrcResult.Data.ParaStyle;
                                        break;
                                    case 5: // 標旗檢查 : 目的值 1 為 On, 2 為 Off	cls[2] para0[旗號] para1[狀態 Generic:1 BATTLE:2]
                                        bool bIsPersonMark = false;
                                        // Same personal-flag test as in the condition mapping. A
                                        // personal flag always becomes ParameterStyle 1 with
                                        // ParaVal as value, whatever its ParaStyle. A non-personal
                                        // flag is mapped by ParaStyle below.
                                        if (DataMgrs.MarkData != null)
                                            bIsPersonMark = DataMgrs.MarkData.GetBitID(uSrcResult.Data.ParaKind) != 0;
                                        if (bIsPersonMark == true)
                                        {
                                            uDestResult.ResultType = 0;
                                            uDestResult.ResultClass = 2;
                                            uDestResult.Parameter = uSrcResult.Data.ParaKind;
                                            uDestResult.ParameterStyle = 1;
                                            uDestResult.ResultMeanNo = uSrcResult.Data.ParaType;
                                            uDestResult.ResultValue = uSrcResult.Data.ParaVal;

                                        }
                                        else
                                        {
                                            var temp_ParaStyle8 = uSrcResult.Data.ParaStyle;
                                            // Non-personal flags by style: style 1 matches the
                                            // personal case. Style 2 sets ParameterStyle 3 with
                                            // value 0. Style 3 picks ParameterStyle 6 or 7 from
                                            // ParaClass1, and any other ParaClass1 leaves it as it
                                            // was. Other styles leave all fields unchanged.
                                            switch (temp_ParaStyle8)
                                            {
                                                case 1:
                                                    uDestResult.ResultType = 0;
                                                    uDestResult.ResultClass = 2;
                                                    uDestResult.Parameter = uSrcResult.Data.ParaKind;
                                                    uDestResult.ResultMeanNo = uSrcResult.Data.ParaType;
                                                    uDestResult.ParameterStyle = 1;
                                                    uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                    break;
                                                case 2:
                                                    uDestResult.ResultType = 0;
                                                    uDestResult.ResultClass = 2;
                                                    uDestResult.Parameter = uSrcResult.Data.ParaKind;
                                                    uDestResult.ResultMeanNo = uSrcResult.Data.ParaType;
                                                    uDestResult.ResultValue = 0;
                                                    uDestResult.ParameterStyle = 3;
                                                    break;
                                                case 3:
                                                    uDestResult.ResultType = 0;
                                                    uDestResult.ResultClass = 2;
                                                    uDestResult.Parameter = uSrcResult.Data.ParaKind;
                                                    uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                    var temp_ParaClass2 = uSrcResult.Data.ParaClass1;
                                                    switch (temp_ParaClass2)
                                                    {
                                                        case 1:
                                                            uDestResult.ParameterStyle = 6;
                                                            break;
                                                        case 2:
                                                            uDestResult.ParameterStyle = 7;
                                                            break;
                                                    }
                                                    uDestResult.ResultMeanNo = uSrcResult.Data.ParaType;
                                                    break;
                                            }
                                        }
                                        break;
                                    // Nothing is mapped for ParaMain 6; only the group and result
                                    // numbers copied above change.
                                    case 6: // 摩斯
                                        break;
                                    case 7: // 戰鬥
                                        var temp_ParaKind7 = uSrcResult.Data.ParaKind;
                                        // Battle results: every kind but 13 produces ResultType 7,
                                        // class 7 and Parameter 0, with the kind encoded in
                                        // ParameterStyle and no values. Kinds 1 to 12 map to 18,
                                        // 3, 19, 1, 4, 2, 5, 20, 21, 22, 23 and 24. Kinds 14 to 27
                                        // map to the kind plus 12, so kind 20 gives 32. Unlisted
                                        // kinds set nothing.
                                        switch (temp_ParaKind7)
                                        {

                                            case 1: // 啟動戰鬥	cls[7] para0[00] para1[18] para2[0] para3[0]
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 18;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 2: // 回合計數		cls[7] para0[00] para1[3] para2[0] para3[0]
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 3;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 3: // 施放技能計數	cls[7] para0[00] para1[19] para2[0] para3[0]
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 19;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 4: // 我方逃跑	cls[7] para0[00] para1[1] para2[0] para3[0]
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 1;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 5: // 強制結束戰鬥	cls[7] para0[00] para1[4] para2[0] para3[0]
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 4;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 6: // 強制移動	cls[7] para0[00] para1[2] para2[0] para3[0]
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 2;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 7: // 加時間獎賞	cls[7] para0[00] para1[5] para2[0] para3[0]
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 5;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 8: // 不戰鬥 cls[7] para0[00] para1[20] para2[0] para3[0]
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 20;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 9: // 強制移動	cls[7] para0[00] para1[21] para2[0] para3[0]
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 21;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 10: // 強制移動	cls[7] para0[00] para1[22] para2[0] para3[0]
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 22;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 11: // 強制移動	cls[7] para0[00] para1[23] para2[0] para3[0]
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 23;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 12: // 強制移動	cls[7] para0[00] para1[24] para2[0] para3[0]
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 24;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 13: // [[特效變數]]運算	cls[19] para0[idx] para1[25] para2[val] para3[mean]	
                                                // ResultType 19: ParaStyle selects the variable,
                                                // ParaVal is the operand and ParaType is the mean,
                                                // with the fixed ParameterStyle 25.
                                                uDestResult.ResultType = 19;
                                                uDestResult.Parameter = uSrcResult.Data.ParaStyle;
                                                uDestResult.ParameterStyle = 25;
                                                uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                uDestResult.ResultMeanNo = uSrcResult.Data.ParaType;
                                                // ParaClass1 from 1 to 50 becomes ResultClass.
                                                // Anything else falls back to 1 here, whereas the
                                                // ParaMain 1, ParaKind 8 branch falls back to 0.
                                                if (uSrcResult.Data.ParaClass1 >= 1 && uSrcResult.Data.ParaClass1 <= 50)
                                                {
                                                    uDestResult.ResultClass = Convert.ToByte(uSrcResult.Data.ParaClass1);
                                                }
                                                else
                                                {
                                                    uDestResult.ResultClass = 1;
                                                }
                                                break;
                                            case 14: // 戰鬥清單：清除
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 26;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 15: // 戰鬥清單：隨機
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 27;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 16: // 我方逃跑	cls[7] para0[00] para1[28] para2[0] para3[0]
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 28;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 17: // 我方逃跑	cls[7] para0[00] para1[29] para2[0] para3[0]
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 29;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 18: // 指定戰鬥：可以逃跑	cls[7] para0[00] para1[30] para2[0] para3[0]
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 30;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 19: // 指定戰鬥：逃跑失敗	cls[7] para0[00] para1[31] para2[0] para3[0]
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 31;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 20: // 戰鬥 : 經過回合	cls[7] para0[00] para1[32] para2[0] para3[0] 戰鬥時使用
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 32;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 21: // 隱藏戰鬥按鈕	cls[7] para0[00] para1[33] para2[0] para3[0] 戰鬥時使用
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 33;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 22: // 顯示戰鬥按鈕	cls[7] para0[00] para1[34] para2[0] para3[0] 戰鬥時使用
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 34;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 23: // 停用戰鬥按鈕	cls[7] para0[00] para1[35] para2[0] para3[0] 戰鬥時使用
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 35;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 24: // 啟動戰鬥	cls[7] para0[00] para1[36] para2[0] para3[0] 戰鬥時使用
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 36;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 25: // 逃離戰鬥	cls[7] para0[00] para1[37] para2[0] para3[0] 戰鬥時使用
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 37;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 26: // 逃離戰鬥	cls[7] para0[00] para1[38] para2[0] para3[0] 戰鬥時使用
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 38;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                            case 27: // 逃離戰鬥	cls[7] para0[00] para1[39] para2[0] para3[0] 戰鬥時使用
                                                uDestResult.ResultType = 7;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 0;
                                                uDestResult.ParameterStyle = 39;
                                                uDestResult.ResultValue = 0;
                                                uDestResult.ResultMeanNo = 0;
                                                break;
                                        }
                                        break;
                                    case 8: // 射影動畫
                                        // ResultType 5 takes ParaKind as ParameterStyle and
                                        // ParaVal as value, with class and Parameter 0.
                                        uDestResult.ResultType = 5;
                                        uDestResult.ResultClass = 0;
                                        uDestResult.Parameter = 0;
                                        uDestResult.ParameterStyle = uSrcResult.Data.ParaKind;
                                        uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                        uDestResult.ResultMeanNo = 0;
                                        break;
                                    case 9: // 指令  
                                        // ResultType 10, class 7 and Parameter 2 are fixed.
                                        // ParaStyle goes to ResultValue and ParaType to
                                        // ResultMeanNo after the renumbering below.
                                        uDestResult.ResultType = 10;
                                        uDestResult.ResultClass = 7;
                                        uDestResult.Parameter = 2;
                                        var temp_ParaKind8 = uSrcResult.Data.ParaKind;
                                        // Same renumbering table as the ParaMain 8 condition, here
                                        // feeding ParameterStyle: 1 to 9 unchanged, and 10 to 16
                                        // become 13, 14, 16, 15, 17, 19 and 20. Kinds outside 1 to
                                        // 16 leave ParameterStyle unchanged.
                                        switch (temp_ParaKind8)
                                        {
                                            case 1:
                                            case 2:
                                            case 3:
                                            case 4:
                                            case 5:
                                            case 6:
                                            case 7:
                                            case 8:
                                            case 9:
                                                {
                                                    uDestResult.ParameterStyle = uSrcResult.Data.ParaKind;
                                                    break;
                                                }
                                            case 10:
                                                {
                                                    uDestResult.ParameterStyle = 13;
                                                    break;
                                                }
                                            case 11:
                                                {
                                                    uDestResult.ParameterStyle = 14;
                                                    break;
                                                }
                                            case 12:
                                                {
                                                    uDestResult.ParameterStyle = 16;
                                                    break;
                                                }
                                            case 13:
                                                {
                                                    uDestResult.ParameterStyle = 15;
                                                    break;
                                                }
                                            case 14:
                                                {
                                                    uDestResult.ParameterStyle = 17;
                                                    break;
                                                }
                                            case 15:
                                                {
                                                    uDestResult.ParameterStyle = 19;
                                                    break;
                                                }
                                            case 16:
                                                {
                                                    uDestResult.ParameterStyle = 20;
                                                    break;
                                                }
                                        }
                                        uDestResult.ResultValue = uSrcResult.Data.ParaStyle;
                                        uDestResult.ResultMeanNo = uSrcResult.Data.ParaType;
                                        break;
                                    case 10: // 通信
                                        uDestResult.ResultType = 10;
                                        // Class 1 with ParaKind as Parameter and no values, under
                                        // ResultType 10 like the branch above.
                                        uDestResult.ResultClass = 1;
                                        uDestResult.Parameter = uSrcResult.Data.ParaKind;
                                        uDestResult.ParameterStyle = 0;
                                        uDestResult.ResultValue = 0;
                                        uDestResult.ResultMeanNo = 0;
                                        break;
                                    case 11: // 通信連線
                                        var temp_ParaStyle9 = uSrcResult.Data.ParaStyle;
                                        // Only ParaStyle 1 is converted. Any other style leaves
                                        // the result fields as they were.
                                        if (temp_ParaStyle9 != 1)
                                        {
                                            break;
                                        }
                                        uDestResult.ResultType = 0;
                                        // Class 4 takes ParaKind as Parameter and ParaVal as
                                        // value, with ParameterStyle fixed at 1.
                                        uDestResult.ResultClass = 4;
                                        uDestResult.Parameter = uSrcResult.Data.ParaKind;
                                        uDestResult.ParameterStyle = 1;
                                        uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                        uDestResult.ResultMeanNo = 0;
                                        break;
                                    case 12: // 遊戲事件
                                        var temp_ParaKind9 = uSrcResult.Data.ParaKind;
                                        switch (temp_ParaKind9)
                                        {
                                            // Kinds 1 to 3 share one record and are told apart
                                            // only by ResultMeanNo, which holds the kind.
                                            // ParaStyle travels as ResultValue.
                                            case 1: // 結束遊戲
                                            case 2: // 回到主畫面
                                            case 3: // 開始段考
                                                uDestResult.ResultType = 0;
                                                uDestResult.ResultClass = 7;
                                                uDestResult.Parameter = 1;
                                                uDestResult.ParameterStyle = 7;
                                                uDestResult.ResultValue = uSrcResult.Data.ParaStyle;
                                                uDestResult.ResultMeanNo = uSrcResult.Data.ParaKind;
                                                break;
                                        }
                                        break;
                                    case 13:// 事件
                                        uDestResult.ResultType = 0;
                                        uDestResult.ResultClass = 13;
                                        uDestResult.Parameter = uSrcResult.Data.ParaStyle;
                                        uDestResult.ParameterStyle = uSrcResult.Data.ParaKind;
                                        // ParaType is shifted down by one, so ParaType 1 gives
                                        // ResultValue 0 and ParaType 0 gives -1.
                                        uDestResult.ResultValue = uSrcResult.Data.ParaType - 1;
                                        uDestResult.ResultMeanNo = 0;
                                        break;
                                    case 14: // 音效
                                        uDestResult.ResultType = 12;
                                        // ParaStyle must fit a byte for ResultClass. ParaKind goes
                                        // to Parameter and ParaVal to ResultValue.
                                        uDestResult.ResultClass = System.Convert.ToByte(uSrcResult.Data.ParaStyle);
                                        uDestResult.Parameter = uSrcResult.Data.ParaKind;
                                        uDestResult.ParameterStyle = 0;
                                        uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                        uDestResult.ResultMeanNo = 0;
                                        break;
                                    case 15: // 心情圖案
                                        var temp_ParaKind10 = uSrcResult.Data.ParaKind;
                                        // Only ParaKind 1 produces a ResultType 15 record, with
                                        // ParaStyle narrowed into ResultClass and ParaVal as
                                        // value.
                                        if (temp_ParaKind10 != 1)
                                        {
                                            break;
                                        }
                                        uDestResult.ResultType = 15;
                                        uDestResult.ResultClass = System.Convert.ToByte(uSrcResult.Data.ParaStyle);
                                        uDestResult.Parameter = 0;
                                        uDestResult.ParameterStyle = 0;
                                        uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                        uDestResult.ResultMeanNo = 0;
                                        break;
                                    case 16: // 結尾圖案
                                        var temp_ParaKind11 = uSrcResult.Data.ParaKind;
                                        // Kinds 1 to 4 put ParaStyle in ResultClass and ParaType
                                        // in ResultMeanNo. Kind 5 swaps them, so for it ParaType
                                        // must fit a byte and ParaStyle becomes the mean. Other
                                        // kinds set nothing.
                                        switch (temp_ParaKind11)
                                        {
                                            case 1: // HP
                                            case 2: // MP
                                            case 3: // 閃避率
                                            case 4:// 防禦率
                                                uDestResult.ResultType = 16;
                                                uDestResult.ResultClass = System.Convert.ToByte(uSrcResult.Data.ParaStyle);
                                                uDestResult.Parameter = uSrcResult.Data.ParaKind;
                                                uDestResult.ParameterStyle = 0;
                                                uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                uDestResult.ResultMeanNo = uSrcResult.Data.ParaType;

                                                break;
                                            case 5:
                                                uDestResult.ResultType = 16;
                                                uDestResult.ResultClass = System.Convert.ToByte(uSrcResult.Data.ParaType);
                                                uDestResult.Parameter = uSrcResult.Data.ParaKind;
                                                uDestResult.ParameterStyle = 0;
                                                uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                                uDestResult.ResultMeanNo = uSrcResult.Data.ParaStyle;
                                                break;
                                        }
                                        break;
                                    case 17: // 特效變數
                                        // ResultTypes 21 and 22 share a layout: ParaKind as
                                        // Parameter, ParaStyle as ParameterStyle and ParaVal as
                                        // value. Only type 22 keeps ParaType as mean.
                                        uDestResult.ResultType = 21;
                                        uDestResult.Parameter = uSrcResult.Data.ParaKind;
                                        uDestResult.ParameterStyle = uSrcResult.Data.ParaStyle;
                                        uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                        uDestResult.ResultMeanNo = 0;
                                        uDestResult.ResultClass = 0;
                                        break;
                                    case 18: // 戰鬥物件特效變數
                                        uDestResult.ResultType = 22;
                                        uDestResult.Parameter = uSrcResult.Data.ParaKind;
                                        uDestResult.ParameterStyle = uSrcResult.Data.ParaStyle;
                                        uDestResult.ResultValue = uSrcResult.Data.ParaVal;
                                        uDestResult.ResultMeanNo = uSrcResult.Data.ParaType;
                                        uDestResult.ResultClass = 0;
                                        break;
                                }
                            }
                        }
                        #endregion
                    }
                }
                #endregion
                // Reached only when every condition and result converted without an exception.
                bRtn = true;
            }
            catch (Exception)
            {
            }
            return bRtn;
        }

        /// <summary>
        /// TDataRD.Npc 轉成 舊元型 TRole
        /// </summary>
        /// <param name="aSrc">來源NPC</param>
        /// <param name="aDest">目的NPC</param>
        /// <returns>成功為true</returns>
        public static bool TransNewNpcToOld(object aSrc,object aDest)
        {
            // False unless every step finishes. Exceptions inside the try are swallowed and leave
            // uDestNpc partly filled.
            bool bRtn = false;
            // These casts run before the try, so arguments of the wrong type throw to the caller
            // instead of producing a false result.
            TRole uDestNpc = (TRole)aDest;
            TRe_Npc uSrcNpc = (TRe_Npc)aSrc;
            // Scratch point for the grid conversion below. TPoint is a value type, so PtTransGrid
            // works on a copy and its result has to be assigned back.
            TPoint MousePt;
            MousePt = new TPoint();
            try
            {
                // Convert.ToByte and ToUInt16 throw for a No above 255 or an ID outside 0 to
                // 65535, which ends the conversion with false.
                uDestNpc.NO = System.Convert.ToByte(uSrcNpc.No);
                uDestNpc.NPCID = System.Convert.ToUInt16(uSrcNpc.ID);
                // Event numbers are copied into indexes 1 to EveNoNum; index 0 is not used.
                uDestNpc.EventArrayNum = uSrcNpc.EveNoNum;
                if (uDestNpc.EventArrayNum > 0)
                {
                    for (int i = 1; i <= uDestNpc.EventArrayNum; i++)
                    {
                        uDestNpc.EventNo[i] = uSrcNpc.EveNoAry[i];
                    }
                }

                uDestNpc.AssignPose = uSrcNpc.AssignPose;
                uDestNpc.AssignStep = uSrcNpc.AssignStep;

                #region * 行動類別
                // MotionType defaults to 1, so a MoveMode outside 1 to 5 still gives a fixed
                // motion. The table maps MoveMode 1, 2, 3, 4 and 5 to 1, 4, 3, 5 and 6.
                uDestNpc.MotionType = 1; // 固定
                var temp_MoveMode = uSrcNpc.MoveMode;
                switch (temp_MoveMode)
                {

                    case 1: // 靜止
                        uDestNpc.MotionType = 1;
                        break;
                    case 2: // 巡邏
                        uDestNpc.MotionType = 4;
                        break;
                    case 3: //筆畫
                        uDestNpc.MotionType = 3;
                        break;
                    case 4: // 定點
                        uDestNpc.MotionType = 5;
                        break;
                    case 5: // 遇見
                        uDestNpc.MotionType = 6;
                        break;
                }
                uDestNpc.MotionNodeNum = uSrcNpc.NodeNum;
                // Node 0 always holds the NPC's own Left and Top, while source nodes fill indexes
                // 1 to NodeNum.
                uDestNpc.MotionNode[0].NPCMotionX = uSrcNpc.Left;
                uDestNpc.MotionNode[0].NPCMotionY = uSrcNpc.Top;

                if (uDestNpc.MotionNodeNum > 0)
                {
                    for (int i = 1; i <= uDestNpc.MotionNodeNum; i++)
                    {
                        // Both branches copy the node coordinates. Wait times are copied only for
                        // motion types 4 and 6. The ArrayList tests are plain membership checks on
                        // MotionType.
                        if ((new ArrayList(new int[] { 3 })).Contains((int)uDestNpc.MotionType))
                        {
                            uDestNpc.MotionNode[i].NPCMotionX = uSrcNpc.NodeAry[i].x;
                            uDestNpc.MotionNode[i].NPCMotionY = uSrcNpc.NodeAry[i].y;
                        }
                        else
                        {
                            uDestNpc.MotionNode[i].NPCMotionX = uSrcNpc.NodeAry[i].x;
                            uDestNpc.MotionNode[i].NPCMotionY = uSrcNpc.NodeAry[i].y;

                            if ((new ArrayList(new int[] { 4, 6 })).Contains((int)uDestNpc.MotionType))
                            {
                                uDestNpc.MotionWaitTime[i] = uSrcNpc.NodeWaitTime[i];
                            }
                        }
                    }
                }

                // For types other than 4 and 6, the per-node waits collapse into one suspend time
                // taken from node 1. This reads NodeWaitTime[1] even when NodeNum is 0. ToUInt16
                // fails the conversion for a negative wait or one above 65535.
                if (!(new ArrayList(new int[] { 4, 6 })).Contains((int)uDestNpc.MotionType))
                {
                    uDestNpc.MotionSuspendMs = Convert.ToUInt16(uSrcNpc.NodeWaitTime[1]);
                }

                // Stroke motion is stored as a box instead of a node list. Node 0 becomes the
                // first point in absolute coordinates, and node 1 holds the width and height
                // between the first two points. With Left 100, Top 50, node 1 at (10, 20) and node
                // 2 at (40, 5), node 0 becomes (110, 70), node 1 becomes (30, 15), and
                // MotionNodeNum drops to 0.
                if (uDestNpc.MotionType == 3) // [[筆畫]]
                {
                    uDestNpc.MotionNodeNum = 0;
                    uDestNpc.MotionNode[0].NPCMotionX = uSrcNpc.Left + uSrcNpc.NodeAry[1].x;
                    uDestNpc.MotionNode[0].NPCMotionY = uSrcNpc.Top + uSrcNpc.NodeAry[1].y;
                    uDestNpc.MotionNode[1].NPCMotionX = UnityEngine.Mathf.Abs(uSrcNpc.NodeAry[1].x - uSrcNpc.NodeAry[2].x);
                    uDestNpc.MotionNode[1].NPCMotionY = UnityEngine.Mathf.Abs(uSrcNpc.NodeAry[1].y - uSrcNpc.NodeAry[2].y);
                }

                #endregion

                #region * 折返模式
                var temp_GoBackMode = uSrcNpc.GoBackMode;
                // GoBackMode 1 and 2 map to MotionBack 3 and 2. Every other value, including 0,
                // becomes 1.
                switch (temp_GoBackMode)
                {

                    case 1: // 來回模式
                        uDestNpc.MotionBack = 3;
                        break;
                    case 2: // 循線模式
                        uDestNpc.MotionBack = 2;
                        break;
                    default: // 單向模式
                        uDestNpc.MotionBack = 1;
                        break;
                }
                uDestNpc.MotionCycleNum = 0;
                // A speed outside 1 to 10 is replaced by 2. The write goes to the source NPC, so
                // the caller's TRe_Npc is changed, and TraceSpeedLevel below uses the corrected
                // speed.
                if (uSrcNpc.MoveSpeed < 1 || uSrcNpc.MoveSpeed > 10)
                {
                    uSrcNpc.MoveSpeed = 2;
                }
                uDestNpc.MotionSpeedLevel = uSrcNpc.MoveSpeed;
                #endregion

                #region * 角色方向及位置和Grid
                var temp_Dir = uSrcNpc.Dir;
                // Direction is mirrored: 1 maps to 0, and 2 to 8 map to 9 minus the value, so 3
                // gives 6 and 8 gives 1. A Dir outside 1 to 8 leaves BeginningDirection unchanged.
                switch (temp_Dir)
                {

                    case 1:
                        uDestNpc.BeginningDirection = 0;
                        break;
                    case 2:
                        uDestNpc.BeginningDirection = 7;
                        break;
                    case 3:
                        uDestNpc.BeginningDirection = 6;
                        break;
                    case 4:
                        uDestNpc.BeginningDirection = 5;

                        break;
                    case 5:
                        uDestNpc.BeginningDirection = 4;
                        break;
                    case 6:
                        uDestNpc.BeginningDirection = 3;
                        break;
                    case 7:
                        uDestNpc.BeginningDirection = 2;
                        break;
                    case 8:
                        uDestNpc.BeginningDirection = 1;
                        break;
                }
                // 角色位置
                uDestNpc.RoleBasisX = uSrcNpc.Left;
                // The pixel base position is kept as read; the grid cell below is derived from it.
                uDestNpc.RoleBasisY = uSrcNpc.Top;
                // 轉換到grid上
                MousePt.x = uSrcNpc.Left - 20;
                // The grid cell comes from the pixel position. The point is moved 20 left and 80
                // up and clamped at 0. It is then divided by the 20-pixel cell, rounding up, and
                // made 1-based. Left 130 and Top 200 give (110, 120), then (6, 6), then cell (7,
                // 7). A position at or above the clamp, such as Left 10, yields cell 1.
                MousePt.y = uSrcNpc.Top - 80;
                if (MousePt.x < 0)
                {
                    MousePt.x = 0;
                }
                if (MousePt.y < 0)
                {
                    MousePt.y = 0;
                }
                MousePt = PtTransGrid(MousePt, 20, 20);
                MousePt.x++;
                MousePt.y++;
                uDestNpc.RoleGridX = MousePt.x;
                uDestNpc.RoleGridY = MousePt.y;

                // MoveOffsetGrid is the 0-based form of the same cell, one less on each axis.
                uDestNpc.MoveOffsetGridX = MousePt.x - 1;
                uDestNpc.MoveOffsetGridY = MousePt.y - 1;

                // Every converted NPC occupies a fixed footprint 3 cells wide and 4 cells high.
                uDestNpc.RoleGridWidth = 3;
                uDestNpc.RoleGridHeight = 4;
                #endregion

                #region * 可行動否 和 大小顯示
                // Bit 1 of BaseDefine chooses visible or hidden, and bit 2 adds the grow flag.
                // Flags are only set, never cleared, so a reused TRole keeps any earlier true
                // flag.
                if ((uSrcNpc.BaseDefine & 1) == 1)
                {
                    uDestNpc.RoleStatus.ToVisible = true;
                }
                else
                {
                    uDestNpc.RoleStatus.ToHide = true;
                }
                if ((uSrcNpc.BaseDefine & 2) == 2)
                {
                    uDestNpc.RoleStatus.ToGrow = true;
                }

                // Both trace rectangles are reset to zero for every NPC.
                uDestNpc.TraceInnerNode.NPCTraceWidth = 0;
                uDestNpc.TraceInnerNode.NPCTraceHeight = 0;
                uDestNpc.TraceInnerNode.NPCTraceLeft = 0;
                uDestNpc.TraceInnerNode.NPCTraceTop = 0;
                uDestNpc.TraceOuterNode.NPCTraceWidth = 0;
                uDestNpc.TraceOuterNode.NPCTraceHeight = 0;
                uDestNpc.TraceOuterNode.NPCTraceLeft = 0;
                uDestNpc.TraceOuterNode.NPCTraceTop = 0;
                #endregion

                #region * 主動攻擊 初始化
                // Trace radii are kept only for motion types 5 and 6, which come from MoveMode 4
                // and 5; other types get 0. ToUInt16 rejects negative ranges by throwing, which
                // ends the conversion with false.
                if ((new ArrayList(new int[] { 5, 6 })).Contains((int)uDestNpc.MotionType))
                {
                    uDestNpc.SVerTraceInfo.NPCTraceRadiusW = Convert.ToUInt16(uSrcNpc.TraceRangeW);
                    uDestNpc.SVerTraceInfo.NPCTraceRadiusH = Convert.ToUInt16(uSrcNpc.TraceRangeH);
                }
                else
                {
                    uDestNpc.SVerTraceInfo.NPCTraceRadiusW = 0;
                    uDestNpc.SVerTraceInfo.NPCTraceRadiusH = 0;
                }
                // The trace speed reuses the movement speed after the range correction above.
                uDestNpc.TraceSpeedLevel = uSrcNpc.MoveSpeed;
                #endregion

                #region * 購買種類
                // BuyKind bit 1 adds sale kinds 1 to 16, and bit 2 adds 17 to 51, each stored at
                // the index equal to its kind. With both bits set SaleKindNum is 51. With only bit
                // 2 it is 35, and slots 1 to 16 are not written.
                uDestNpc.SaleKindNum = 0;
                if ((uSrcNpc.BuyKind & 1) == 1)
                {
                    for (int i = 1; i <= 16; i++)
                    {
                        uDestNpc.SaleKindNum++;
                        uDestNpc.SaleKind[i] = Convert.ToByte(i);
                    }
                }
                if ((uSrcNpc.BuyKind & 2) == 2)
                {
                    for (int i = 17; i <= 51; i++)
                    {
                        uDestNpc.SaleKindNum++;
                        uDestNpc.SaleKind[i] = Convert.ToByte(i);
                    }
                }

                #endregion

                #region * 領導事件接觸
                uDestNpc.LeadEveNoNum = uSrcNpc.LeadEveNoNum;
                if (uDestNpc.LeadEveNoNum > 0)
                {
                    // Lead events are copied over a fixed range of 10 slots whatever LeadEveNoNum
                    // says. Zero entries are skipped, so those destination slots keep whatever
                    // they held. Nothing is copied when the count is 0.
                    for (int i = 1; i <= 10; i++)
                    {
                        if (uSrcNpc.LeadEveNoAry[i] == 0)
                        {
                            continue;
                        }
                        uDestNpc.LeadEveNoAry[i] = uSrcNpc.LeadEveNoAry[i];
                    }
                }

                #endregion

                #region * Para 事件 初始化
                uDestNpc.ParaNodeNum = uSrcNpc.ParaNodeNum;
                if (uDestNpc.ParaNodeNum > 0)
                {

                    // Parameter nodes follow the same pattern over 10 slots, copying only those
                    // flagged Used and leaving the others as they were.
                    for (int i = 1; i <= 10; i++) // ([[10]]個參數)
                    {
                        if (uSrcNpc.ParaNodeAry[i].Used == false)
                        {
                            continue;
                        }
                        uDestNpc.ParaNodeAry[i] = uSrcNpc.ParaNodeAry[i];
                    }
                }

                #endregion
                // These are the last fields written; an exception earlier in the try leaves them
                // unchanged.
                uDestNpc.BaseOffSetY = uSrcNpc.BaseOffSetY;
                uDestNpc.SignIcon = uSrcNpc.SignIcon;
                bRtn = true;
            }
            catch (Exception)
            {
            }
            return bRtn;
        }
        #endregion

        #region  轉換 位置相關

        /// <summary>
        /// 滑鼠位置轉 GridXY
        /// </summary>
        /// <param name="MousePt">滑鼠位置</param>
        /// <param name="GridW">一格寬</param>
        /// <param name="GridH">一格高</param>
        /// <param name="BaseX">基底Ｘ</param>
        /// <param name="BaseY">基底Ｙ</param>
        /// <returns>GridXY</returns>
        public static TPoint PtTransGrid(TPoint MousePt, int GridW, int GridH, int BaseX, int BaseY)
        {
            // Subtracts the base, then divides each axis by the cell size and rounds up. With a
            // 20-pixel cell, x 0 gives 0, x 1 to 20 give 1, x 21 gives 2, and a negative x such as
            // -5 gives 0. Because TPoint is a value type, the subtraction changes only the local
            // copy, not the caller's point.
            MousePt.x = MousePt.x - BaseX;
            MousePt.y = MousePt.y - BaseY;
            TPoint GridPoint;
            GridPoint.x = UnityEngine.Mathf.CeilToInt((float)MousePt.x / (float)GridW);
            GridPoint.y = UnityEngine.Mathf.CeilToInt((float)MousePt.y / (float)GridH);
            return GridPoint;
        }

        /// <summary>
        /// 滑鼠位置轉 GridXY
        /// </summary>
        /// <param name="MousePt">滑鼠位置</param>
        /// <param name="GridW">一格寬</param>
        /// <param name="GridH">一格高</param>
        /// <returns>GridXY</returns>
        public static TPoint PtTransGrid(TPoint MousePt, int GridW, int GridH)
        {
            // This overload and the one below pass 0 for the missing bases, so this call equals
            // PtTransGrid(MousePt, GridW, GridH, 0, 0).
            return PtTransGrid(MousePt, GridW, GridH, 0);
        }

        /// <summary>
        /// 滑鼠位置轉 GridXY
        /// </summary>
        /// <param name="MousePt">滑鼠位置</param>
        /// <param name="GridW">一格寬</param>
        /// <param name="GridH">一格高</param>
        /// <param name="BaseX">基底Ｘ</param>
        /// <returns>GridXY</returns>
        public static TPoint PtTransGrid(TPoint MousePt, int GridW, int GridH, int BaseX)
        {
            return PtTransGrid(MousePt, GridW, GridH, BaseX, 0);
        }

        /// <summary>
        /// GridXY轉 滑鼠位置
        /// </summary>
        /// <param name="GridPt">Grid位置</param>
        /// <param name="GridW">一格寬</param>
        /// <param name="GridH">一格高</param>
        /// <returns>滑鼠位置</returns>
        public static TPoint GridTransPt(TPoint GridPt, int GridW, int GridH)
        {
            TPoint MousePt;
            // Returns the top-left pixel of a 1-based cell: cell (3, 2) with 20 by 20 cells gives
            // (40, 20). It does not exactly invert PtTransGrid. Feeding 40 back gives cell 2,
            // because an exact multiple is not rounded up, while any pixel from 41 to 60 gives
            // cell 3.
            MousePt.x = (GridPt.x - 1) * GridW;
            MousePt.y = (GridPt.y - 1) * GridH;
            return MousePt;
        }
        #endregion

        #region  轉換 事件結構

        /// <summary>
        /// 時間條件 Day/Month/... 到 TimeRd
        /// </summary>
        /// <param name="aSrcCdn">來源條件</param>
        /// <returns>時間結構</returns>
        public static rd_TimeRd CdnRdTransTimeRd(rdCdn aSrcCdn)
        {
            rd_TimeRd TimeRdInfo;
            // The record starts at its defaults. If a conversion throws, the method returns the
            // fields set so far with the rest at default, and no exception reaches the caller.
            TimeRdInfo = new rd_TimeRd();
            try
            {
                // The range is packed into four source fields. ParaKind holds Kind in its high
                // byte and Year1 in its low byte, so ParaKind 535 gives Kind 2 and Year1 23.
                // ParaStyle and ParaType split the same way into Month1 and Day1, and Hour1 and
                // Min1. ToByte throws if the shifted high part exceeds 255.
                TimeRdInfo.Kind = Convert.ToByte(aSrcCdn.ParaKind >> 8);
                TimeRdInfo.Year1 = Convert.ToByte(aSrcCdn.ParaKind & 255);
                TimeRdInfo.Month1 = Convert.ToByte(aSrcCdn.ParaStyle >> 8);
                TimeRdInfo.Day1 = Convert.ToByte(aSrcCdn.ParaStyle & 255);
                TimeRdInfo.Hour1 = Convert.ToByte(aSrcCdn.ParaType >> 8);
                TimeRdInfo.Min1 = Convert.ToByte(aSrcCdn.ParaType & 255);
                // ParaClass1 and ParaClass2 each hold four bytes, highest first: Sec1, Year2,
                // Month2 and Day2, then Hour2, Min2, Sec2 and Kind2. The masks 16711680 and 65280
                // keep bits 16 to 23 and 8 to 15 before shifting. Any byte that does not convert
                // stops the unpacking at that field.
                TimeRdInfo.Sec1 = Convert.ToByte(aSrcCdn.ParaClass1 >> 24);
                TimeRdInfo.Year2 = Convert.ToByte((aSrcCdn.ParaClass1 & 16711680) >> 16);
                TimeRdInfo.Month2 = Convert.ToByte((aSrcCdn.ParaClass1 & 65280) >> 8);
                TimeRdInfo.Day2 = Convert.ToByte(aSrcCdn.ParaClass1 & 255);
                TimeRdInfo.Hour2 = Convert.ToByte(aSrcCdn.ParaClass2 >> 24);
                TimeRdInfo.Min2 = Convert.ToByte((aSrcCdn.ParaClass2 & 16711680) >> 16);
                TimeRdInfo.Sec2 = Convert.ToByte((aSrcCdn.ParaClass2 & 65280) >> 8);
                TimeRdInfo.Kind2 = Convert.ToByte(aSrcCdn.ParaClass2 & 255);
            }
            catch (Exception)
            {
            }
            return TimeRdInfo;
        }


        #endregion

        #region  讀取 檔案結構

        /// <summary>
        /// 場景第二代以後 : 0多人場景 3多人場景 4多人場景 1Sword場景 64444(戰盟)
        /// </summary>
        /// <param name="aSceneNum">場景編號<2.0向上相容</param>
        /// <returns>屬於二代場景為 true , 反之為 false</returns>
        public static bool IsFurSysSceneNum(ushort aSceneNum)
        {
            // True only for 63501 to 65500 inclusive. 63500 and 65501 give false, while 63501 and
            // 65500 give true.
            bool bRtn = false;
            if (aSceneNum < 63501) // 63501 為戰盟場景起始
            {
                return bRtn;
            }
            if (aSceneNum > 65500)
            {
                return bRtn;
            }
            bRtn = true;
            return bRtn;
        }

        /// <summary>
        /// 讀分類檔
        /// </summary>
        /// <param name="aryDataBytes">讀取的來源資料陣列</param>
        /// <param name="iReadPos">讀取位置</param>
        /// <param name="ClsType">讀取種類</param>
        /// <param name="DestScene">讀取的目的場景</param>
        /// <param name="Check_Kind">特殊檢查的類型</param>
        /// <returns>成功true</returns>
        public static bool ReadClsFmt(byte[] aryDataBytes, ref int iReadPos, 
            E_ClsType ClsType, ref TRE_Scene DestScene, E_ItrCheckKind Check_Kind
            )
        {
            // Reads one section, chosen by ClsType, into DestScene from the shared position
            // iReadPos. The next section starts wherever this one stopped, so callers must request
            // sections in the order they appear in the buffer. sErrorMark and the three counters
            // only record how far the read got, for the warning written in the catch.
            bool bRtn = false;
            // Holds the slot number read before each record. Records are stored at that number
            // rather than at the loop count, so the data decides which array slots are filled.
            ushort StageIDCount = 0;
            int iErrorInt1 = 0;
            int iErrorInt2 = 0;
            int iErrorInt3 = 0;
            string sErrorMark = string.Empty;
            try
            {
                switch (ClsType)
                {
                    case E_ClsType.Npc:
                        sErrorMark = "Read Npc.";
                        // The count comes first, then that many records. Each record begins with
                        // its slot number. The slot's object is created if missing and reused
                        // otherwise, and its No is set from the slot number.
                        gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out DestScene.NpcNum);
                        for (int i = 1; i <= DestScene.NpcNum; i++)
                        {
                            iErrorInt1 = i;
                            gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out StageIDCount);
                            if (!DestScene.NpcAry[StageIDCount])
                            {
                                DestScene.NpcAry[StageIDCount] = ScriptableObject.CreateInstance<TRe_Npc>();
                            }
                            TRe_Npc uNpc = DestScene.NpcAry[StageIDCount];
                            uNpc.No = StageIDCount;

                            // The shared vendor fields follow the slot number. ReadVenderVal
                            // reports errors only through its return value, which is not tested
                            // here, so reading continues from the position it reached.
                            ReadVenderVal(aryDataBytes, ref iReadPos, uNpc);

                            gDataFunc.ReadData<int>(aryDataBytes, ref iReadPos, out uNpc.ID);

                            gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out uNpc.Dir);
                            gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out uNpc.MoveMode);
                            gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out uNpc.GoBackMode);
                            gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out uNpc.NodeNum);
                            // Each path node is a TPoint read from the buffer, followed by an int
                            // wait time; nodes fill indexes 1 to NodeNum.
                            for (int j = 1; j <= uNpc.NodeNum; j++)
                            {
                                iErrorInt2 = j;
                                uNpc.NodeAry[j] = new TPoint(aryDataBytes, ref iReadPos);

                                int tempPeriod = 0;
                                gDataFunc.ReadData<int>(aryDataBytes, ref iReadPos, out tempPeriod);
                                uNpc.NodeWaitTime[j] = tempPeriod;
                            }
                            gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out uNpc.MoveSpeed);
                            gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out uNpc.TraceMode);
                            gDataFunc.ReadData<int>(aryDataBytes, ref iReadPos, out uNpc.TraceRangeW);
                            gDataFunc.ReadData<int>(aryDataBytes, ref iReadPos, out uNpc.TraceRangeH);
                            gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out uNpc.TraceGapTime);
                            gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out uNpc.BuyKind);


                            sErrorMark = "Read Npc:: ParaNode";
                            gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out uNpc.ParaNodeNum);

                            // Parameter nodes are placed at the slot number stored in each node,
                            // not at j. Nodes may therefore arrive in any order, and slots that
                            // are not listed stay untouched.
                            for (int j = 1; j <= uNpc.ParaNodeNum; j++)
                            {
                                iErrorInt2 = j;
                                rd_ReParaNode tempParaNode = new rd_ReParaNode(aryDataBytes, ref iReadPos);
                                uNpc.ParaNodeAry[tempParaNode.No] = tempParaNode;
                            }




                            gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out uNpc.AssignPose);
                            gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out uNpc.AssignStep);
                            gDataFunc.ReadData<int>(aryDataBytes, ref iReadPos, out uNpc.BaseOffSetY);
                        }
                        break;
                    case E_ClsType.Door:
                        // The error counters are reset at the start of each section, so a logged
                        // failure shows positions within the section being read.
                        iErrorInt1 = 0;
                        iErrorInt2 = 0;
                        iErrorInt3 = 0;

                        sErrorMark = "Read Door.";
                        gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out DestScene.DoorNum);
                        for (int i = 1; i <= DestScene.DoorNum; i++)
                        {
                            iErrorInt1 = i;
                            gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out StageIDCount);
                            if (!DestScene.DoorAry[StageIDCount])
                            {
                                DestScene.DoorAry[StageIDCount] = ScriptableObject.CreateInstance<TRE_Door>();
                            }
                            TRE_Door uDoor = DestScene.DoorAry[StageIDCount];
                            uDoor.No = StageIDCount;

                            ReadVenderVal(aryDataBytes, ref iReadPos, uDoor);

                            // Doors add their right and bottom edges after the shared fields, then
                            // a sign type and its position.
                            gDataFunc.ReadData<int>(aryDataBytes, ref iReadPos, out uDoor.Right);
                            gDataFunc.ReadData<int>(aryDataBytes, ref iReadPos, out uDoor.Bottom);

                            gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out uDoor.SignType);
                            gDataFunc.ReadData<int>(aryDataBytes, ref iReadPos, out uDoor.SignX);
                            gDataFunc.ReadData<int>(aryDataBytes, ref iReadPos, out uDoor.SignY);
                        }
                        break;
                    case E_ClsType.Mine:
                        iErrorInt1 = 0;
                        iErrorInt2 = 0;
                        iErrorInt3 = 0;
                        sErrorMark = "Read Mine.";
                        gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out DestScene.MineNum);
                        for (int i = 1; i <= DestScene.MineNum; i++)
                        {
                            iErrorInt1 = i;
                            gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out StageIDCount);
                            if (!DestScene.MineAry[StageIDCount])
                            {
                                DestScene.MineAry[StageIDCount] = ScriptableObject.CreateInstance<TRE_Mine>();
                            }
                            TRE_Mine uMine = DestScene.MineAry[StageIDCount];
                            uMine.No = StageIDCount;

                            ReadVenderVal(aryDataBytes, ref iReadPos, uMine);

                            // Mines store right and bottom edges after the shared fields, then a
                            // size/type byte and an occurrence byte.
                            gDataFunc.ReadData<int>(aryDataBytes, ref iReadPos, out uMine.Right);
                            gDataFunc.ReadData<int>(aryDataBytes, ref iReadPos, out uMine.Bottom);

                            gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out uMine.MineSize_Type);
                            gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out uMine.OccurPercent);
                        }
                        break;
                    case E_ClsType.Goods:
                        iErrorInt1 = 0;
                        iErrorInt2 = 0;
                        iErrorInt3 = 0;
                        sErrorMark = "Read Goods.";
                        gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out DestScene.GoodsNum);
                        for (int i = 1; i <= DestScene.GoodsNum; i++)
                        {
                            iErrorInt1 = i;
                            gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out StageIDCount);
                            if (!DestScene.GoodsAry[StageIDCount])
                            {
                                DestScene.GoodsAry[StageIDCount] = ScriptableObject.CreateInstance<TRE_Goods>();
                            }
                            TRE_Goods uGoods = DestScene.GoodsAry[StageIDCount];
                            uGoods.No = StageIDCount;

                            ReadVenderVal(aryDataBytes, ref iReadPos, uGoods);

                            // Goods add an ID, a rebirth time, an event-enabled flag and a Y
                            // offset after the shared fields.
                            gDataFunc.ReadData<int>(aryDataBytes, ref iReadPos, out uGoods.ID);
                            gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out uGoods.RebornTime);
                            gDataFunc.ReadData<bool>(aryDataBytes, ref iReadPos, out uGoods.bEnableEve);
                            gDataFunc.ReadData<int>(aryDataBytes, ref iReadPos, out uGoods.BaseOffSetY);
                        }
                        break;
                    case E_ClsType.Event:
                        iErrorInt1 = 0;
                        iErrorInt2 = 0;
                        iErrorInt3 = 0;
                        sErrorMark = "Read Eve.";
                        gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out DestScene.EveNum);
                        for (int i = 1; i <= DestScene.EveNum; i++)
                        {
                            iErrorInt1 = i;
                            gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out StageIDCount);
                            if (!DestScene.EveAry[StageIDCount])
                            {
                                DestScene.EveAry[StageIDCount] = ScriptableObject.CreateInstance<TEveData>();
                            }
                            TEveData uEvent = DestScene.EveAry[StageIDCount];
                            uEvent.No = StageIDCount;
                            // Event records have no vendor fields. The occurrence bits, a name and
                            // the condition count follow the slot number directly.
                            gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out uEvent.OccurType);
                            gDataFunc.ReadData<string>(aryDataBytes, ref iReadPos, out uEvent.Name, 20);
                            gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out uEvent.CdnNum);

                            sErrorMark = "Read Eve->Cdn.";
                            for (int CdnCount = 1; CdnCount <= uEvent.CdnNum; CdnCount++)
                            {

                                iErrorInt2 = CdnCount;
                                if (!uEvent.CdnAry[CdnCount])
                                {
                                    uEvent.CdnAry[CdnCount] = ScriptableObject.CreateInstance<TCdnData>();
                                }
                                TCdnData uCdn = uEvent.CdnAry[CdnCount];
                                // Each condition record is read by the rdCdn constructor, followed
                                // by its result count and that many results.
                                uCdn.Data = new rdCdn(aryDataBytes, ref iReadPos);

                                gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out uCdn.ResultNum);

                                sErrorMark = "Read Eve->Cdn->Result.";
                                for (int Rcount = 1; Rcount <= uCdn.ResultNum; Rcount++)
                                {

                                    iErrorInt3 = Rcount;

                                    // In this section every result slot gets a new TResultData,
                                    // replacing any earlier one. The LeadEve section below reuses
                                    // existing slots instead.
                                    uCdn.ResultAry[Rcount] = ScriptableObject.CreateInstance<TResultData>();
                                    uCdn.ResultAry[Rcount].ReadFromBytes(aryDataBytes, ref iReadPos);


                                    TResultData uResult = uCdn.ResultAry[Rcount];
                                    // The link-count pass looks at each result just read. ParaMain
                                    // 1 with ParaKind 4 counts a reference to interact ParaStyle,
                                    // and ParaMain 2 with ParaStyle 6 counts interact ParaType.
                                    // ReadEve applies the counts after the Interact section is
                                    // read. The index must be 0 to 100, or the increment throws
                                    // and this section fails.
                                    switch (Check_Kind)
                                    {
                                        // 計算連線
                                        case E_ItrCheckKind.ItrLink:
                                            if (uResult.Data.ParaMain == 1) // 事件
                                            {
                                                if (uResult.Data.ParaKind == 4)  // 互動
                                                {
                                                    aIntAry[uResult.Data.ParaStyle]++;
                                                }
                                            }
                                            else if (uResult.Data.ParaMain == 2) // 互動
                                            {
                                                if (uResult.Data.ParaStyle == 6) // 增加連線
                                                {
                                                    aIntAry[uResult.Data.ParaType]++;
                                                }
                                            }

                                            break;
                                        default:
                                            break;

                                    }
                                }
                            }
                        }
                        break;
                    case E_ClsType.Group:
                        iErrorInt1 = 0;
                        iErrorInt2 = 0;
                        iErrorInt3 = 0;
                        sErrorMark = "Read Group.";
                        if (DestScene.GroupMng == null)
                        {
                            DestScene.GroupMng = ScriptableObject.CreateInstance<TGroupMng>();
                        }
                        // Group data is read by TGroupMng itself; the manager is created only if
                        // the scene has none yet.
                        DestScene.GroupMng.ReadFromBytes(aryDataBytes, ref iReadPos);
                        break;
                    case E_ClsType.Cvy:
                        iErrorInt1 = 0;
                        iErrorInt2 = 0;
                        iErrorInt3 = 0;
                        sErrorMark = "Read Convey.";
                        if (DestScene.CvyMng == null)
                        {
                            DestScene.CvyMng = ScriptableObject.CreateInstance<TCvyMng>();
                        }
                        TCvyMng uConveny = DestScene.CvyMng;
                        // Convey records carry no vendor fields. After the slot number come a
                        // name, a destination, an appearance position and direction, and a link
                        // count.
                        gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out uConveny.CvyNum);
                        for (int i = 1; i <= uConveny.CvyNum; i++)
                        {
                            iErrorInt1 = i;
                            gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out StageIDCount);
                            if (!uConveny.CvyAry[StageIDCount])
                            {
                                uConveny.CvyAry[StageIDCount] = ScriptableObject.CreateInstance<TConvey>();
                            }
                            TConvey uConvey = uConveny.CvyAry[StageIDCount];
                            uConvey.No = StageIDCount;

                            gDataFunc.ReadData<string>(aryDataBytes, ref iReadPos, out uConvey.Name, 20);

                            gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out uConvey.DestNo);
                            gDataFunc.ReadData<int>(aryDataBytes, ref iReadPos, out uConvey.AppearX);
                            gDataFunc.ReadData<int>(aryDataBytes, ref iReadPos, out uConvey.AppearY);
                            gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out uConvey.AppearDir);
                            gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out uConvey.LinkNum);
                        }
                        break;
                    case E_ClsType.Itr:
                        iErrorInt1 = 0;
                        iErrorInt2 = 0;
                        iErrorInt3 = 0;
                        sErrorMark = "Read Interact.";
                        if (DestScene.ItrMng == null)
                        {
                            DestScene.ItrMng = ScriptableObject.CreateInstance<TItrMng>();
                        }
                        TItrMng uInteract = DestScene.ItrMng;
                        gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out uInteract.ItrNum);
                        for (int i = 1; i <= uInteract.ItrNum; i++)
                        {

                            iErrorInt1 = i;
                            gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out StageIDCount);
                            if (!uInteract.ItrAry[StageIDCount])
                            {
                                uInteract.ItrAry[StageIDCount] = ScriptableObject.CreateInstance<TInteract>();
                            }
                            TInteract uItem = uInteract.ItrAry[StageIDCount];
                            uItem.No = StageIDCount;
                            // Interact records hold a name, a form kind, a link count and a
                            // sub-item count, then the sub-items themselves.
                            gDataFunc.ReadData<string>(aryDataBytes, ref iReadPos, out uItem.Name, 20);
                            gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out uItem.FormKind);
                            gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out uItem.LinkNum);
                            gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out uItem.SubItemNum);
                            // With the link-count pass on, slot No + 50 gets LinkNum + 10. LinkNum
                            // is an unsigned value, so the slot holds 10 or more exactly when this
                            // interact was read, and ReadEve uses that as its presence test. An
                            // interact numbered above 50 indexes past the 101-entry table and
                            // fails this section.
                            switch (Check_Kind)
                            {

                                // 計算連線
                                case E_ItrCheckKind.ItrLink:
                                    aIntAry[uItem.No + 50] = uItem.LinkNum + 10;
                                    break;

                            }
                            // Sub-items are read into slots 1 to SubItemNum by the rdItrSubItem
                            // constructor.
                            for (int k = 1; k <= uItem.SubItemNum; k++)
                            {
                                iErrorInt2 = k;
                                uItem.SubItemAry[k] = new rdItrSubItem(aryDataBytes, ref iReadPos);
                            }
                        }
                        break;
                    case E_ClsType.Battle:
                        iErrorInt1 = 0;
                        iErrorInt2 = 0;
                        iErrorInt3 = 0;
                        sErrorMark = "Read Battle.";
                        if (DestScene.BattleMng == null)
                        {
                            DestScene.BattleMng = ScriptableObject.CreateInstance<TBattleMng>();
                        }
                        TBattleMng uBattle = DestScene.BattleMng;

                        gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out uBattle.BattleNum);
                        for (int i = 1; i <= uBattle.BattleNum; i++)
                        {
                            iErrorInt1 = i;
                            gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out StageIDCount);
                            if (!uBattle.BattleAry[StageIDCount])
                            {
                                uBattle.BattleAry[StageIDCount] = ScriptableObject.CreateInstance<TBattle>();
                            }
                            TBattle uFigh = uBattle.BattleAry[StageIDCount];
                            uFigh.No = StageIDCount;

                            // Battle records do use the shared vendor fields, followed by a music
                            // type, a link count and the cannot-join flag.
                            ReadVenderVal(aryDataBytes, ref iReadPos, uFigh);

                            gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out uFigh.MusicType);
                            gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out uFigh.LinkNum);
                            gDataFunc.ReadData<bool>(aryDataBytes, ref iReadPos, out uFigh.bCantJoin);

                            sErrorMark = "Read Battle.MemberAry[Left]";
                            // Left-side members go to row 1 and right-side members to row 2 of
                            // MemberAry, each starting at column 1. bCantWin is read only after
                            // both lists.
                            gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out uFigh.LeftMemberNum);
                            for (int j = 1; j <= uFigh.LeftMemberNum; j++)
                            {
                                iErrorInt2 = j;
                                uFigh.MemberAry[1, j] = new rdBattleMember(aryDataBytes, ref iReadPos);
                            }

                            sErrorMark = "Read Battle.MemberAry[Right]";
                            gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out uFigh.RightMemberNum);
                            for (int j = 1; j <= uFigh.RightMemberNum; j++)
                            {
                                iErrorInt2 = j;
                                uFigh.MemberAry[2, j] = new rdBattleMember(aryDataBytes, ref iReadPos);
                            }
                            gDataFunc.ReadData<bool>(aryDataBytes, ref iReadPos, out uFigh.bCantWin);
                        }
                        break;
                    case E_ClsType.LeadEve:
                        iErrorInt1 = 0;
                        iErrorInt2 = 0;
                        iErrorInt3 = 0;
                        sErrorMark = "Read LeadEve.";
                        // LeadEve records use the same layout as Event records but are stored in
                        // LeadEveAry.
                        gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out DestScene.LeadEveNum);
                        for (int i = 1; i <= DestScene.LeadEveNum; i++)
                        {
                            iErrorInt1 = i;
                            gDataFunc.ReadData<ushort>(aryDataBytes, ref iReadPos, out StageIDCount);
                            if (!DestScene.LeadEveAry[StageIDCount])
                            {
                                DestScene.LeadEveAry[StageIDCount] = ScriptableObject.CreateInstance<TEveData>();
                            }
                            TEveData uEvent = DestScene.LeadEveAry[StageIDCount];
                            uEvent.No = StageIDCount;
                            gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out uEvent.OccurType);
                            gDataFunc.ReadData<string>(aryDataBytes, ref iReadPos, out uEvent.Name, 20);

                            gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out uEvent.CdnNum);

                            sErrorMark = "Read LeadEve->Cdn.";
                            for (int CdnCount = 1; CdnCount <= uEvent.CdnNum; CdnCount++)
                            {

                                iErrorInt2 = CdnCount;
                                if (!uEvent.CdnAry[CdnCount])
                                {
                                    uEvent.CdnAry[CdnCount] = ScriptableObject.CreateInstance<TCdnData>();
                                }
                                TCdnData uCdn = uEvent.CdnAry[CdnCount];
                                uCdn.Data = new rdCdn(aryDataBytes, ref iReadPos);

                                gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out uCdn.ResultNum);

                                sErrorMark = "Read LeadEve->Cdn->Result.";
                                // Unlike the Event section, results here reuse existing slots and
                                // no link counting is done, so lead events never affect interact
                                // link counts.
                                for (int Rcount = 1; Rcount <= uCdn.ResultNum; Rcount++)
                                {
                                    iErrorInt3 = Rcount;
                                    if (!uCdn.ResultAry[Rcount])
                                    {
                                        uCdn.ResultAry[Rcount] = ScriptableObject.CreateInstance<TResultData>();
                                    }
                                    uCdn.ResultAry[Rcount].ReadFromBytes(aryDataBytes, ref iReadPos);
                                }
                            }
                        }
                        break;
                    case E_ClsType.LeadGroup:
                        iErrorInt1 = 0;
                        iErrorInt2 = 0;
                        iErrorInt3 = 0;
                        sErrorMark = "Read LeadGroup.";
                        if (DestScene.LeadGroupMng == null)
                        {
                            DestScene.LeadGroupMng = ScriptableObject.CreateInstance<TGroupMng>();
                        }
                        // LeadGroup uses the same TGroupMng reader as Group, into a separate
                        // manager.
                        DestScene.LeadGroupMng.ReadFromBytes(aryDataBytes, ref iReadPos);
                        break;
                }
                // Reached only when the chosen section was read without an exception. A ClsType
                // that the switch does not list reads nothing and still returns true.
                bRtn = true;
            }
            catch (Exception)
            {
                // The message carries the section label and the loop counters at the time of
                // failure. ErrNo1 3 with ErrNo2 2 in the Eve->Cdn stage means the second condition
                // of the third event record read.
                WL.DebugLog.AddWarningLog("發生錯誤!! TMainForm.ReadClsFmt()" + '\r' + sErrorMark
                    + "; ErrNo1: " + iErrorInt1 + "; ErrNo2: " + iErrorInt2 + "; ErrNo3: " + iErrorInt3);
            }
            return bRtn;
        }

        /// <summary>
        /// 讀分類檔
        /// </summary>
        /// <param name="aryDataBytes">讀取的來源資料陣列</param>
        /// <param name="iReadPos">讀取位置</param>
        /// <param name="ClsType">讀取種類</param>
        /// <param name="DestScene">讀取的目的場景</param>
        /// <returns>成功true</returns>
        public static bool ReadClsFmt(byte[] aryDataBytes, ref int iReadPos, E_ClsType ClsType, ref TRE_Scene DestScene)
        {
            // Calls the full overload with the link-count pass off.
            return ReadClsFmt(aryDataBytes, ref iReadPos, ClsType, ref DestScene, E_ItrCheckKind.None);
        }

        /// <summary>
        /// 讀分類檔事件共用表格結構資訊
        /// </summary>
        /// <param name="aryDataBytes">讀取的來源資料陣列</param>
        /// <param name="iReadPos">讀取位置</param>
        /// <param name="DestVender">讀取的目的場景表格物件</param>
        /// <param name="VerFmt">指定版本</param>
        /// <returns>成功true</returns>
        public static bool ReadVenderVal(byte[] aryDataBytes, ref int iReadPos, TEveVender DestVender, ushort VerFmt)
        {
            // Reads the fields that ReadClsFmt uses for NPC, door, mine, goods and battle records,
            // in this order: name, base flags, Left, Top, the event number list, the lead event
            // number list, and finally SignIcon. Each list is a byte count followed by that many
            // byte numbers, stored from index 1.
            bool bRtn = false;
            byte Count1 = 0;
            try
            {

                gDataFunc.ReadData<string>(aryDataBytes, ref iReadPos, out DestVender.Name, 20, false, false);// 讀取名稱
                gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out DestVender.BaseDefine);// 讀取基底
                gDataFunc.ReadData<int>(aryDataBytes, ref iReadPos, out DestVender.Left);// 讀取左方位置
                gDataFunc.ReadData<int>(aryDataBytes, ref iReadPos, out DestVender.Top);// 讀取上方位置
                gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out DestVender.EveNoNum);// 讀取事件關聯數量
                for (int i = 1; i <= DestVender.EveNoNum; i++)
                {
                    gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out Count1);
                    DestVender.EveNoAry[i] = Count1;
                } // 讀取事件關聯的編號陣列
                gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out DestVender.LeadEveNoNum);// 讀取事件關聯數量
                for (int i = 1; i <= DestVender.LeadEveNoNum; i++)
                {
                    gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out Count1);
                    DestVender.LeadEveNoAry[i] = Count1;
                } // 讀取事件關聯的編號陣列
                // The sign icon byte is read for VerFmt 0, which the short overload passes, and
                // for any version from 110 on. Versions 1 to 109 set SignIcon to 0 and consume
                // nothing, so after VerFmt 105 iReadPos ends one byte earlier than after VerFmt
                // 110.
                if (VerFmt != 0 && VerFmt < 110)
                {
                    DestVender.SignIcon = 0;
                }
                else
                {
                    gDataFunc.ReadData<byte>(aryDataBytes, ref iReadPos, out DestVender.SignIcon);// 讀取標識符號
                }
                bRtn = true;
            }
            catch { }
            // Any error is swallowed and reported only through the false result, with iReadPos
            // left after the last field read.
            return bRtn;
        }

        /// <summary>
        /// 讀分類檔事件共用表格結構資訊(指定類別，預設版本)
        /// </summary>
        /// <param name="aryDataBytes">讀取的來源資料陣列</param>
        /// <param name="iReadPos">讀取位置</param>
        /// <param name="DestVender">讀取的目的場景表格物件</param>
        /// <returns>成功true</returns>
        public static bool ReadVenderVal(byte[] aryDataBytes, ref int iReadPos, TEveVender DestVender)
        {
            return ReadVenderVal(aryDataBytes, ref iReadPos, DestVender, 0);
        }

        /// <summary>
        /// 讀取事件轉換用檔 [Eve.bin]
        /// </summary>
        /// <param name="iReadPos">讀取位置</param>
        /// <param name="DesTRE_Scene">讀取的場景</param>
        /// <param name="Check_Kind">特殊檢查的類型</param>
        /// <returns>成功true </returns>
        public static bool ReadEve(ref int iReadPos, out TRE_Scene DesTRE_Scene,
            E_ItrCheckKind Check_Kind
            )
        {
            // The out scene is null if no event buffer is loaded. Otherwise a new scene is created
            // before reading, and the caller keeps it even when a later check fails; only an
            // exception destroys it and sets it back to null.
            DesTRE_Scene = null;
            if ((DataMgrs.EveData == null) || DataMgrs.EveData.EmgDataBytes == null)
            {
                return false;
            }
            byte[] aryDataBytes = DataMgrs.EveData.EmgDataBytes;
            bool bRtn = false;
            int i = 0;
            rdSceneHead uSceneHead;
            string sErrorMark = string.Empty;
            bool bAass = false;
            DesTRE_Scene = ScriptableObject.CreateInstance<TRE_Scene>();
            try
            {
                // InitReadDecrypt runs before the header is read. The link table is cleared so
                // that counts from an earlier read do not carry over.
                gDataFunc.InitReadDecrypt();
                Array.Clear(aIntAry, 0, aIntAry.Length);
                //---------------讀取場景Head
                sErrorMark = "Read SceneHead.";
                uSceneHead = new rdSceneHead(aryDataBytes, ref iReadPos);
                DesTRE_Scene.Data.MapNo = uSceneHead.MapNo;
                DesTRE_Scene.Data.VerEveFmt = uSceneHead.VerEveFmt;
                // Only format 112 is accepted. Any other version logs a warning and returns false,
                // with the header fields already set in the scene.
                if (DesTRE_Scene.Data.VerEveFmt != 112)
                {
                    WL.DebugLog.AddWarningLog("所要開啟的事件檔版本: " + DesTRE_Scene.Data.VerEveFmt.ToString() + " 與編輯器事件版本: " +
                        112.ToString() + "不符!!");
                    return bRtn;
                }
                //---------------讀取分類檔
                // 讀取分類檔NPC
                sErrorMark = "Read Npc.";
                // Sections are read back to back from the same position in this fixed order: Npc,
                // Door, Mine, Goods, Event, Group, Convey, Interact, Battle, LeadEve, LeadGroup.
                // Moving or skipping a call shifts every later read. The first section that fails
                // stops the read with false.
                if (!ReadClsFmt(aryDataBytes, ref iReadPos, E_ClsType.Npc, ref DesTRE_Scene, Check_Kind))
                {
                    WL.DebugLog.AddWarningLog("Fail!! When " + sErrorMark);
                    return false;
                }

                // 讀取分類檔Door
                sErrorMark = "Read Door.";
                if (!ReadClsFmt(aryDataBytes, ref iReadPos, E_ClsType.Door, ref DesTRE_Scene, Check_Kind))
                {

                    WL.DebugLog.AddWarningLog("Fail!! When " + sErrorMark);
                    return false;
                }

                // 讀取分類檔Mine
                sErrorMark = "Read Mine.";
                if(!ReadClsFmt(aryDataBytes, ref iReadPos, E_ClsType.Mine, ref DesTRE_Scene, Check_Kind))
                 {

                     WL.DebugLog.AddWarningLog("Fail!! When " + sErrorMark);
                     return false;
                 }

                // 讀取分類檔Goods
                sErrorMark = "Read Goods.";
                 if(!ReadClsFmt(aryDataBytes, ref iReadPos, E_ClsType.Goods, ref DesTRE_Scene, Check_Kind))
                 {

                     WL.DebugLog.AddWarningLog("Fail!! When " + sErrorMark);
                     return false;
                 }

                // 讀取分類檔Event
                sErrorMark = "Read Eve.";
                // For the link-count pass, the Event section must come before Interact: events
                // fill the counts, then the interact section marks which interacts exist.
                if(!ReadClsFmt(aryDataBytes, ref iReadPos, E_ClsType.Event, ref DesTRE_Scene, Check_Kind))
                 {

                     WL.DebugLog.AddWarningLog("Fail!! When " + sErrorMark);
                     return false;
                 }

                // 讀取分類檔Group
                sErrorMark = "Read Group.";
                 
                if(!ReadClsFmt(aryDataBytes, ref iReadPos, E_ClsType.Group, ref DesTRE_Scene, Check_Kind))
                 {

                     WL.DebugLog.AddWarningLog("Fail!! When " + sErrorMark);
                     return false;
                 }

                // 讀取分類檔Convey
                sErrorMark = "Read Convey.";
                if(!ReadClsFmt(aryDataBytes, ref iReadPos, E_ClsType.Cvy, ref DesTRE_Scene, Check_Kind))
                 {

                     WL.DebugLog.AddWarningLog("Fail!! When " + sErrorMark);
                     return false;
                 }

                // 讀取分類檔Interact
                sErrorMark = "Read Interact.";
                if(!ReadClsFmt(aryDataBytes, ref iReadPos, E_ClsType.Itr, ref DesTRE_Scene, Check_Kind))
                 {

                     WL.DebugLog.AddWarningLog("Fail!! When " + sErrorMark);
                     return false;
                 }

                // 讀取分類檔Battle
                sErrorMark = "Read Battle.";
                 
                if(!ReadClsFmt(aryDataBytes, ref iReadPos, E_ClsType.Battle, ref DesTRE_Scene, Check_Kind))
                 {

                     WL.DebugLog.AddWarningLog("Fail!! When " + sErrorMark);
                     return false;
                 }

                // 讀取分類檔LeadEvent
                sErrorMark = "Read LeadEve.";
                 
                if(!ReadClsFmt(aryDataBytes, ref iReadPos, E_ClsType.LeadEve, ref DesTRE_Scene, Check_Kind))
                 {

                     WL.DebugLog.AddWarningLog("Fail!! When " + sErrorMark);
                     return false;
                 }

                // 讀取分類檔LeadGroup
                sErrorMark = "Read LeadGroup.";
                 
                if(!ReadClsFmt(aryDataBytes, ref iReadPos, E_ClsType.LeadGroup, ref DesTRE_Scene, Check_Kind))
                 {

                     WL.DebugLog.AddWarningLog("Fail!! When " + sErrorMark);
                     return false;
                 }

                //-------------

                switch (Check_Kind)
                {
                    // 計算連線
                    case E_ItrCheckKind.ItrLink:
                        // Applies the link counts. For each interact 1 to 50 that was read (marker
                        // of 10 or more), LinkNum is replaced by the number of event results
                        // pointing at it. If interact 3 was stored with LinkNum 5 and two results
                        // reference it, slot 53 holds 15 and slot 3 holds 2, so LinkNum becomes 2.
                        // An interact with no references gets 0.
                        for (i = 1; i <= 50; i++)
                        {
                            if (aIntAry[i + 50] >= 10)
                            {
                                if (DesTRE_Scene.ItrMng.ItrAry[i].LinkNum != aIntAry[i])
                                {
                                    DesTRE_Scene.ItrMng.ItrAry[i].LinkNum = Convert.ToUInt16(aIntAry[i]);
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
                // bAass marks full success. Every early return leaves it false, so the finally
                // block logs the failure with the last section label.
                bAass = true;
                bRtn = true;
            }
            catch (Exception Ex)
            {
                // On an exception the partly read scene is passed to g_Func.DestroyAndGC and the
                // out parameter is cleared, so callers see null.
                WL.DebugLog.AddErrLog(Ex.Message + "Trace:" + Ex.StackTrace);
                g_Func.DestroyAndGC(DesTRE_Scene, false, false, false);
                DesTRE_Scene = null;
            }
            finally
            {
                // Runs after every return inside the try, including the version mismatch and
                // section failures. Those failures are therefore logged twice: once with their own
                // message and once here.
                if (bAass == false)
                {
                    WL.DebugLog.AddWarningLog("讀檔失敗!!!" + '\r' + sErrorMark);
                }
            }
            return bRtn;
        }

        /// <summary>
        /// 讀取事件轉換用檔 [Eve.bin]
        /// </summary>
        /// <param name="iReadPos">讀取位置</param>
        /// <param name="DesTRE_Scene">讀取的場景</param>
        /// <returns>成功true </returns>
        public static bool ReadEve(ref int iReadPos, out TRE_Scene DesTRE_Scene)
        {
            // Reads without the link-count pass, so aIntAry is cleared but not filled.
            return ReadEve(ref iReadPos, out DesTRE_Scene, E_ItrCheckKind.None);
        }
        #endregion
    }
}

/*
 * Keeps, for each database entry, a list of game-server names and addresses, adds addresses
 * without duplicates, and picks one at random. COneDBInfo owns GSIpList; AddGSIp fills it and
 * GetOneRandomGSIp reads from it.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime;

using UnityEngine;
using Game.Type;
using Game.Download;

namespace Game.Data
{
    struct SManualConnetingServerInfo
    {
        public bool MarkOfREConnectToDelphiServer;
        public int ConnectServerIndex;
        /// <summary>
        /// Resets both fields to false and 0.
        /// </summary>
        public void InitData()
        {
            MarkOfREConnectToDelphiServer = false;
            ConnectServerIndex = 0;
        }
    }

    public struct GSInfo
    {
        [SerializeField]
        public string Name;
        public string IPAddr;
        public GSInfo(string strName, string strIP)
        {
            Name = strName;
            IPAddr = strIP;
        }
    }

    public class COneDBInfo
    {
        [SerializeField]
        public int DBNo;
        public string DBName = string.Empty;
        public bool NEWDBIdentifyCode = false;
        public List<GSInfo> GSIpList;
        public COneDBInfo()
        {
            GSIpList = new List<GSInfo>();
        }
        ~COneDBInfo()
        {
            GSIpList.Clear();
            GSIpList = null;
        }
        /// <summary>
        /// Rejects a null or empty address, and one already in the list by exact case-sensitive
        /// match. Names are not compared, so the first name given for an address is kept.
        /// </summary>
        public bool AddGSIp(string strGSName, string strNewGSIp)
        {
            if (string.IsNullOrEmpty(strNewGSIp))
            {
                return false;
            }
            for (int i = 0; i < GSIpList.Count; i++)
            {
                if (string.Equals(GSIpList[i].IPAddr, strNewGSIp))
                {
                    return false;
                }
            }
            GSIpList.Add(new GSInfo(strGSName, strNewGSIp));
            return true;
        }

        /// <summary>
        /// An empty list gives false, and a single entry is returned without randomness. Otherwise
        /// at most ten random picks are made with Random.Range(0, Count), whose upper bound is
        /// exclusive, and the first non-empty address is returned; if none is found, false is
        /// returned.
        /// </summary>
        public bool GetOneRandomGSIp(out string strIpAddr)
        {
            strIpAddr = string.Empty;

            if ((GSIpList == null) || (GSIpList.Count <= 0))
            {
                return false;
            }

            if (GSIpList.Count == 1)
            {
                strIpAddr = GSIpList[0].IPAddr;
                return (string.IsNullOrEmpty(strIpAddr) == false);
            }

            int nIndx = 0;
            int nGenCnt = 0;
            while (strIpAddr == string.Empty)
            {
                nGenCnt++;
                if (nGenCnt > 10)
                {                  
                    break;
                }

                nIndx = UnityEngine.Random.Range(0, GSIpList.Count);
                strIpAddr = GSIpList[nIndx].IPAddr;
                if (!string.IsNullOrEmpty(strIpAddr))
                {
                    return true;
                }
            }

            return false;
        }
    }
}

/*
 * Unity component whose only member is a constant package name string.
 */
using UnityEngine;
using Game.Data;
using Game.Type;
using Game.Utility;

public class CDownloadObb2Disk : MonoBehaviour
{
    private const string C_STR_PackageName = "com.mironex.ugonline";
}

using UnityEngine;
using Prime31;
using Net;


public class GoogleIABManager : AbstractManager 
{
	
}

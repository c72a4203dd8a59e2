// Stand-in of the Prime31 plug-in base class (Prime31.AbstractManager), which the store plug-ins' event managers
// derive from: written for this project's build, not the plug-in itself. Billing is not rebuilt here; no store event
// is ever raised.
using UnityEngine;

namespace Prime31
{
    public class AbstractManager : MonoBehaviour
    {
    }
}

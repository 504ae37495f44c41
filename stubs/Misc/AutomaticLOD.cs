// Stand-in for the Automatic LOD plug-in (AutomaticLOD, AutomaticLODEnabler): mesh level-of-detail components, no rendering.
using UnityEngine;

public class AutomaticLOD : MonoBehaviour
{
}

public class AutomaticLODEnabler : MonoBehaviour
{
}

// Stand-in for Unity Standard Assets water (UnityStandardAssets.Water): the animated water component, no rendering.
using UnityEngine;

namespace UnityStandardAssets.Water
{
    public class Water : MonoBehaviour
    {
    }
}

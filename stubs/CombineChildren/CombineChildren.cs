// Stand-in for the CombineChildren mesh-combining component: an empty component (CombineChildrenV2 does the combining).
using UnityEngine;

public class CombineChildren : MonoBehaviour {
}

/*
 * Empty MonoBehaviour: its Start does nothing and it holds no state.
 */
using UnityEngine;
public class TrackFactory : MonoBehaviour
{
	void Start ()
	{
	}

}

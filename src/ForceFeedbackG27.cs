/*
 * Four static force-feedback setters, each with an empty body, so every call has no effect.
 */
using UnityEngine;

public class ForceFeedbackG27 : MonoBehaviour
{
	public static void setMaxForce(float _maxForce) {}
	public static void setPosition(float _pos) {}
	public static void setForce(float _force) {}
	public static void setVibes(float _vib) {}
}

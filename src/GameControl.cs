using UnityEngine;

/// <summary>
/// A global control script.
/// </summary>
public class GameControl : MonoBehaviour
{
	/// <summary>
	/// Empty Unity callback, so this component does nothing each frame.
	/// </summary>
	void Start()
	{
	}
	
	void Update()
	{
	}
}

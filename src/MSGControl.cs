using UnityEngine;

public class MSGControl : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
	
	}
	
	/// <summary>
	/// Does nothing with either argument, so callers see no message.
	/// </summary>
	public static void showMessage(string _txt, int _id)
	{		
	}
}

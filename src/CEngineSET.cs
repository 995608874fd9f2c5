/*
 * Builds a child component cluster named SetCluster when the scene starts and adds one main button
 * to it; Awake keeps the latest instance in a static field.
 */
using UnityEngine;

public class CEngineSET : MonoBehaviour {
	private bool isActive;
	private static CEngineSET me;

	private ARCompCluster compCluster;
	
	private ARButton btn11;

	private void Awake(){
		me = this;
	}
	
	private void Start(){
		init();
	}

	public static void ShowSettings(){
	}
	
	public void init(){
		compCluster = new GameObject("SetCluster").AddComponent(typeof(ARCompCluster)) as ARCompCluster;
		compCluster.transform.parent = transform;
		
		int cols = GridControl.GetNumColumns();
		int rows = GridControl.GetNumRows();
		
		btn11		      = compCluster.addMainButton(new Rect(0,-3,1,3));
	}
}

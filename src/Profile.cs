/*
 * Copies the assigned profile mesh's vertices into an array on Awake; UpdateDebug joins
 * consecutive vertices with black debug lines.
 */
using UnityEngine;
using System.Collections.Generic;

public class Profile : MonoBehaviour {
	
	public Mesh M_H_Profile;
	Vector3[] vertexList;
	
	void Awake() {
		// M_H_Profile must be assigned before Awake, because its vertices are read here.
		vertexList = GetVertexList(M_H_Profile);
	}
	void Start () {
	}
	
	void UpdateDebug() {
		for (int i = 0; i < vertexList.Length-1; i++) {
			Debug.DrawLine(vertexList[i], vertexList[i+1], Color.black);
		}
	}
		
	public Vector3[] GetVertexList(Mesh mesh) {
		Vector3[] vertices = new Vector3[mesh.vertices.Length];
		List<Vector3> line = new List<Vector3>();
		for (int i = 0; i < mesh.vertices.Length; i++) {
			vertices[i] = mesh.vertices[i];
		}
		return vertices;
	}
}

/*
 * Responds to PathCreator events. When a path is created, it clears this object's children and
 * fades the object out over half a second. iTween then calls onTrackCreated by name, which raises
 * OnTrackCreatedEvent. When a path is destroyed, it clears the children as well.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TrackCreator : MonoBehaviour {
	private static TrackCreator me;

	private Track track;
	private string dna;
	public State state;
	bool isActive = false;
	bool pathCreated = false;
	public List<Replicator> replicators = new List<Replicator>();
	
	public static event System.Action OnTrackCreatedEvent;

	public static void AddReplicator(Replicator rep) {
		// Uses the instance stored in Awake, so a call before any Awake throws.
		me.replicators.Add(rep);
	}
	
	public static void OnReplicatorFinished(Replicator rep) {
	}

	void Awake () {
		me = this;
		
	}
	
	void Start() {
		PathCreator.OnRomeCreatedEvent += OnRomeCreated;
		PathCreator.OnPathCreatedEvent += OnPathCreated;
		PathCreator.OnPathDestroyedEvent += OnPathDestroyed;
	}

	void OnDestroy() {
		PathCreator.OnRomeCreatedEvent -= OnRomeCreated;
		PathCreator.OnPathCreatedEvent -= OnPathCreated;
		PathCreator.OnPathDestroyedEvent -= OnPathDestroyed;
	}
	
	void OnRomeCreated() {
		state = State.romeCreated;
	}
	
	void buildNext() {
	}
	
	void OnPathCreated() {
		pathCreated = true;
		isActive = true;
		killAllReplicants();

		track = PathCreator.track;
		string curDNA = track.getDNA();
		
		iTween.FadeTo(gameObject, iTween.Hash("time", 0.5f, "alpha", 0, "oncompletetarget", gameObject, "oncomplete", "onTrackCreated"));
	}

	void onTrackCreated() {
		if (OnTrackCreatedEvent != null) {
			OnTrackCreatedEvent();
		}	
	}

	void OnPathDestroyed() {
		isActive = false;
		pathCreated = false;
		killAllReplicants();
	}

	void killAllReplicants() {
		if (transform == null)
			return;
		
		int cnt = transform.GetChildCount();
		for (int i = 0; i < cnt; i++) {
			// Destroy takes effect at the end of the frame. The children therefore keep their
			// indices while this loop runs over the count read beforehand.
			Destroy(transform.GetChild(i).gameObject);
		}
	}
	

	public enum State {
		idle,
		romeCreated,
		buildReplicators,
		trackbuildFinished
	}
}

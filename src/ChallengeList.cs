/*
 * Holds challenges fetched from Storage: loadRange clears the list, flags loading and subscribes
 * to Storage's static loaded event, then the callback unsubscribes, clears the flag and takes over
 * the loaded list. Length returns -1 while a load is pending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeList : MonoBehaviour {

    public List<Challenge> challengeList = new List<Challenge>();
    private bool isLoading = false;

    public ChallengeList(){}

    public void AddChallenge(Challenge challenge)
    {
        challengeList.Add(challenge);
    }

    public Challenge getChallenge(int id)
    {
        // An index at or past the end gives null instead of throwing.
        if (id >= challengeList.Count) return null;
        else return challengeList[id];
    }

    public int Length()
    {
        if (isLoading) return -1;

        return challengeList.Count;
    }

    public void loadRange(int _start, int _range, bool openChallenge)
    {
        isLoading = true;
        challengeList.Clear();
        Storage.OnChallengeListLoadedEvent += this.onChallengeListLoaded;
        Storage.LoadChallenges(_start, _range, openChallenge);
    }

    void onChallengeListLoaded(ChallengeList _challengeList){
        isLoading = false;
        Storage.OnChallengeListLoadedEvent -= this.onChallengeListLoaded;
        challengeList = _challengeList.challengeList;
    }
    
}

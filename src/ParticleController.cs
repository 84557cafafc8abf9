/*
 * Enables particle emission only in the listed room states, with extra rules for objects named
 * Snow and Rain, and has the Rain object start or stop the rain sound on SoundManager to match.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

public class ParticleController : MonoBehaviour {

    ParticleSystem system;

    public RoomManager.OverallRoomState[] States;

	// Use this for initialization
	void Start () {
        system = GetComponent<ParticleSystem>();
    }
	
	// Update is called once per frame
	void Update () {

        ParticleSystem.EmissionModule emission = system.emission;
        emission.enabled = States.Contains(RoomManager.Instance.State);

        // Snow stops once SecondStag is set, except in the Release state.
        if(gameObject.name == "Snow" && RoomManager.Instance.Flags["SecondStag"]
            && RoomManager.Instance.State != RoomManager.OverallRoomState.Release) {
            emission.enabled = false;
        }

        // Rain stays off in Tree and Pump until SecondStag is set.
        if(gameObject.name == "Rain") {
            if(RoomManager.Instance.State == RoomManager.OverallRoomState.Tree || 
                RoomManager.Instance.State == RoomManager.OverallRoomState.Pump) { 
                if(!RoomManager.Instance.Flags["SecondStag"]) {
                    emission.enabled = false;
                }
            }
        }

        // This runs every frame, so StartRaining or StopRaining is requested again on each frame.
        if(gameObject.name == "Rain" && emission.enabled == true) {
            SoundManager.Instance.StartRaining();
        } else if(gameObject.name == "Rain" && emission.enabled == false) {
            SoundManager.Instance.StopRaining();
        }
	}
}

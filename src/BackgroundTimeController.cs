/*
 * Once the TimeForward room flag is set, any wall sprite whose name starts with WallSections is
 * swapped each frame for the matching TimeRavagedWallSections sprite.
 */
using UnityEngine;
using System;

public class BackgroundTimeController : MonoBehaviour {

    tk2dSprite sprite;
	// Use this for initialization
	void Start () {
        sprite = GetComponent<tk2dSprite>();
	}
	
	// Update is called once per frame
	void Update () {

        if(RoomManager.Instance.Flags["TimeForward"]) {

            string sn = sprite.CurrentSprite.name;

            if(sn.StartsWith("WallSections")) { 
                sn = sn.Replace("WallSections", "TimeRavagedWallSections");
                sprite.SetSprite(sn);
            }
        }
	}
}

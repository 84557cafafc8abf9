/*
 * In the Clock state with WindingClock set, plays the Time clip and sets TimeForward one second
 * later. In the Time state, the first frame where the player is interacting and nothing is moving
 * ends the player's interact pose, stops the clip and sets SecondStag. playClockAudio switches
 * between ticking and winding sounds while in Clock.
 */
using UnityEngine;

public class ClockController : MonoBehaviour {

    public AudioSource tickingSource;
    public AudioSource windingSource;

    tk2dSpriteAnimator anim;
    bool interactReleased = false;
    bool cowering = false;

	// Use this for initialization
	void Start () {

        anim = GetComponent<tk2dSpriteAnimator>();
        anim.AnimationCompleted += AnimationCompleted;
	}
	
	// Update is called once per frame
	void Update () {

        if(RoomManager.Instance.State == RoomManager.OverallRoomState.Clock) { 

            // The IsPlaying check keeps Invoke from being queued again on every frame while the
            // clip runs; each start of the clip queues one ChangeTime call.
            if(RoomManager.Instance.Flags["WindingClock"] && !anim.IsPlaying("Time")) {
                anim.Play("Time");
                Invoke("ChangeTime", 1f);
            }
        }

        // interactReleased makes this run once; the IsAnythingMoving check holds it back until
        // RoomManager reports no props or rooms easing.
        if(!interactReleased && RoomManager.Instance.State == RoomManager.OverallRoomState.Time && 
            Player.Instance.IsInteracting && !RoomManager.Instance.IsAnythingMoving) {
            Player.Instance.ExitInteractAnim();
            anim.Stop();
            RoomManager.Instance.SetFlag("SecondStag", true);
            interactReleased = true;
        }

        playClockAudio();
	}

    void AnimationCompleted(tk2dSpriteAnimator tk2DSpriteAnimator, tk2dSpriteAnimationClip tk2DSpriteAnimationClip) {
        
    }

    void playClockAudio() {
        // Winding takes priority while the flag is set; ticking restarts only when neither source
        // is playing, so a winding sound finishes before ticking resumes.
        if (RoomManager.Instance.State == RoomManager.OverallRoomState.Clock && RoomManager.Instance.Flags["WindingClock"] && !windingSource.isPlaying) {
            tickingSource.Stop();
            windingSource.Play();
        } else if (RoomManager.Instance.State == RoomManager.OverallRoomState.Clock && !tickingSource.isPlaying && !windingSource.isPlaying) {
            windingSource.Stop();
            tickingSource.Play();
        }
    }

    void ChangeTime() { 
        RoomManager.Instance.SetFlag("TimeForward", true);
    }
}

/*
 * Controls the second stag from the time it appears. It acts only in the Altar, Time, Apple,
 * Release and End states, and only while the SecondStag flag is set. In those states it enables
 * the stag's movement and now and then plays a random idle clip. In the Altar and Apple states it
 * also lets the player out of the interaction once and keeps the apple-eating flags in step.
 * Handlers for the tk2d animator, hooked up in Start, clear or set the eating flags when clips end
 * or reach event frames.
 */
using UnityEngine;

public class SecondStagController : MonoBehaviour {

	tk2dSpriteAnimator anim;
	bool releasedComfort = false;
	bool releasedFeed = false;

	// Use this for initialization
	void Start () {
		anim = GetComponent<tk2dSpriteAnimator>();
		anim.AnimationCompleted += AnimationCompleted;
		anim.AnimationEventTriggered += AnimationEventTriggered;
	}

	// Update is called once per frame
	void Update () {
		// The && conditions bind before ||, so this returns if the state is none of the five
		// listed or if SecondStag is false.
		if (RoomManager.Instance.State != RoomManager.OverallRoomState.Altar 
			&& RoomManager.Instance.State != RoomManager.OverallRoomState.Time
			&& RoomManager.Instance.State != RoomManager.OverallRoomState.Apple
			&& RoomManager.Instance.State != RoomManager.OverallRoomState.Release
			&& RoomManager.Instance.State != RoomManager.OverallRoomState.End
			|| !RoomManager.Instance.Flags["SecondStag"]) 
		{
			return;
		}
		GetComponent<PropMovement> ().enabled = true;

		//Idle play whenever, but don't interrupt hug
		if (!anim.IsPlaying ("Idle") && Random.Range (0, 300) == 0) {
			anim.Play (Random.Range (0, 2) == 0 ? "Idle" : "Idle2");
		}

		//Comfort Stag
		if (RoomManager.Instance.State == RoomManager.OverallRoomState.Altar) {
			// The player is released only after the scenery has stopped moving, and the flag makes
			// this happen once.
			if (Player.Instance.IsInteracting && !RoomManager.Instance.IsAnythingMoving && !releasedComfort) {
				Player.Instance.ExitInteractAnim ();
				releasedComfort = true;
			}
			if (RoomManager.Instance.Flags ["FeedingStag"] && !anim.IsPlaying ("Idle2")) {
				anim.Play ("Idle2");
			}
		}

		if (RoomManager.Instance.State == RoomManager.OverallRoomState.Apple) {
			if (Player.Instance.IsInteracting && !RoomManager.Instance.IsAnythingMoving && !releasedFeed) {
				Player.Instance.ExitInteractAnim ();
				releasedFeed = true;
			}
			// In this state the eating flag is cleared each frame and not kept.
			if (RoomManager.Instance.Flags ["StagEatingApple"]) {
				RoomManager.Instance.SetFlag ("StagEatingApple", false);
			}
		}
	}

	void AnimationCompleted(tk2dSpriteAnimator tk2DSpriteAnimator, tk2dSpriteAnimationClip tk2DSpriteAnimationClip) {
		// Reaching the end of Idle counts as finishing the current bite.
		if (tk2DSpriteAnimationClip.name=="Idle") {
			RoomManager.Instance.SetFlag ("StagEating", false);
		}
	}

	void AnimationEventTriggered(tk2dSpriteAnimator Animator, tk2dSpriteAnimationClip clip, int frameNo) {
		tk2dSpriteAnimationFrame frame = clip.GetFrame(frameNo);

		//full eat animation is in altar room
		if (RoomManager.Instance.State == RoomManager.OverallRoomState.Altar) {
			if (RoomManager.Instance.Flags ["FeedingStag"]) {
				RoomManager.Instance.SetFlag ("StagEatingApple", true);
			}
		}
	}
}

/*
 * While PumpingPump is set, plays the Pump clip, emitting water particles and the pump sound on
 * its first and third frames. When the clip ends it clears the flag, releases the player's
 * interaction, and after one second moves the room from Pump to Tree, or from any other state to
 * Clock.
 */
using UnityEngine;

public class Pumpcontroller : MonoBehaviour {

    public AudioSource pumpAudioSource;
    ParticleSystem system;
    tk2dSpriteAnimator anim;

    // Use this for initialization
    void Start () {
        system = transform.FindChild("Water Particles").GetComponent<ParticleSystem>();
        anim = GetComponent<tk2dSpriteAnimator>();

        anim.AnimationEventTriggered += AnimationEventTriggered;
    }
	
	// Update is called once per frame
	void Update () {

        if (RoomManager.Instance.Flags["PumpingPump"]) {
            anim.Play("Pump");

            // Runs on every rendered frame while the clip is on frame 0 or 2, so several bursts of
            // 5 particles may come from one clip frame.
            if(anim.CurrentFrame == 0 || anim.CurrentFrame == 2) {
                system.Emit(5);
                if(!pumpAudioSource.isPlaying)
                    pumpAudioSource.Play();
            }

            // The same handler is reassigned every frame and replaces any earlier completion
            // handler.
            anim.AnimationCompleted = (animator, clip) => {
                RoomManager.Instance.SetFlag("PumpingPump", false);
                Player.Instance.ExitInteractAnim();
                RoomManager.Instance.SetState(RoomManager.Instance.State == RoomManager.OverallRoomState.Pump ?
                    RoomManager.OverallRoomState.Tree : RoomManager.OverallRoomState.Clock, 1f);
            };
        }


    }

    void AnimationEventTriggered(tk2dSpriteAnimator tk2DSpriteAnimator, tk2dSpriteAnimationClip tk2DSpriteAnimationClip, int frameNo) {
        Debug.Log("pump!");
    }
}

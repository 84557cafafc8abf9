/*
 * Plays the Freeing clip once the DoeReleased flag appears, then, in the Release or End states,
 * now and then starts one of two idle clips.
 */
using UnityEngine;

public class DoeController : MonoBehaviour {

    tk2dSpriteAnimator anim;
    bool released = false;
	// Use this for initialization
	void Start () {
        anim = GetComponent<tk2dSpriteAnimator>();
        anim.AnimationCompleted += AnimationCompleted;
    }
	
	// Update is called once per frame
	void Update () {

        if (released == true) { 
            if(RoomManager.Instance.State == RoomManager.OverallRoomState.Release || 
                RoomManager.Instance.State == RoomManager.OverallRoomState.End) {

                // Random.Range with ints returns 0 to 299, so each frame has a 1 in 300 chance;
                // Idle or Idle2 is then picked with equal odds.
                if (!anim.IsPlaying("Idle") && !anim.IsPlaying("Idle2") && Random.Range(0, 300) == 0) {
                    anim.Play(Random.Range(0, 2) == 0 ? "Idle" : "Idle2");
                }
            }

        }

        // released latches so Freeing plays only once; it also enables the idle block above, which
        // starts on the next frame.
        if (!released && RoomManager.Instance.Flags["DoeReleased"]) {
            Debug.Log("RELEASED");
            released = true;
            anim.Play("Freeing");
        }
	}

    void AnimationCompleted(tk2dSpriteAnimator tk2DSpriteAnimator, tk2dSpriteAnimationClip tk2DSpriteAnimationClip) {
    
    }
}

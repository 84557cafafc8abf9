/*
 * Plays the Phone clip while PhonePickedUp is set, with the pickup sound only before PhoneAnswered
 * is set. A frame event in the clip plays the put-down sound and releases the player's
 * interaction, and the clip's completion clears PhonePickedUp.
 */
using UnityEngine;

public class PhoneController : MonoBehaviour {

    public AudioSource pickUpPhoneAudioSource;
    public AudioSource putDownPhoneAudioSource;

    tk2dSpriteAnimator anim;
    // Use this for initialization
    void Start () {
        anim = GetComponent<tk2dSpriteAnimator>();

        anim.AnimationCompleted = (animator, clip) => {
            RoomManager.Instance.SetFlag("PhonePickedUp", false);

            if (pickUpPhoneAudioSource.isPlaying)
                pickUpPhoneAudioSource.Stop();
        };

        anim.AnimationEventTriggered = (animator, clip, frameNo) => {
            Debug.Log("Put down Phone");

            if (!putDownPhoneAudioSource.isPlaying)
                putDownPhoneAudioSource.Play();

            Player.Instance.ExitInteractAnim();
        };
    }
	
	// Update is called once per frame
	void Update () {

        if (RoomManager.Instance.Flags["PhonePickedUp"]) {
            // PhoneAnswered is set just below, so the pickup sound plays only on the first pickup.
            if (!pickUpPhoneAudioSource.isPlaying && RoomManager.Instance.Flags["PhoneAnswered"] == false) {
                pickUpPhoneAudioSource.Play();
            }

            // Play is called every frame while the flag holds; the completion handler clears the
            // flag and ends this.
            anim.Play("Phone");
            RoomManager.Instance.SetFlag("PhoneAnswered", true);
        }
	}
}

/*
 * Drives the fawn's animations and sounds from the room state and the player's distance. In Stag
 * and Clock it cowers while the player is within 2 units, whimpering at random, and in Apple,
 * Release and End it idles and jumps at random. In Clock and in Release it ends the player's
 * interact pose once each, when nothing is moving. Cowering and distress sounds share one
 * chance-plus-cooldown rule in two helpers.
 */
using UnityEngine;

public class FawnController : MonoBehaviour {

    tk2dSpriteAnimator anim;

    bool cowering = false;

    /// <summary>
    /// Percent chance per call, compared with an integer roll of 0 to 99, so 2 passes on rolls 0
    /// and 1; whimperingInterval is the minimum seconds between sounds.
    /// </summary>
    public float chanceOfWhimpering = 2f;
    public float whimperingInterval = 2f;
    public AudioSource coweringAudioSource;
    public AudioSource distressedAudioSource;

    bool releasedCrouch = false;
    bool releasedSecondCrouch = false;

    /// <summary>
    /// Both start at 0, so the first sound can play only after whimperingInterval seconds of calls
    /// have built up.
    /// </summary>
    float wimperingCoolDown;
    float distressedCoolDown;

	// Use this for initialization
	void Start () {
        anim = GetComponent<tk2dSpriteAnimator>();
        anim.AnimationCompleted += AnimationCompleted;
	}
	
	// Update is called once per frame
	void Update () {

        if(RoomManager.Instance.State == RoomManager.OverallRoomState.Stag || RoomManager.Instance.State == RoomManager.OverallRoomState.Clock) {

            if (!cowering && !anim.IsPlaying("Idle") && Random.Range(0, 300) == 0) {
                anim.Play("Idle");
            }

            // Within 2 units the fawn enters or stays cowering; moving away plays CowerOut once,
            // since cowering is cleared at the same time.
            if(Vector3.Distance(transform.position, Player.Instance.transform.position) < 2f) {

                if (!cowering && !anim.IsPlaying("CowerIn")) {
                    anim.Play("CowerIn");
                }

                cowering = true;
                playCoweringAudio();

            } else if(cowering) {
                cowering = false;
                anim.Play("CowerOut");
                stopCoweringAudio();
            }
        }

        if(RoomManager.Instance.State == RoomManager.OverallRoomState.Apple || RoomManager.Instance.State == RoomManager.OverallRoomState.Release 
            || RoomManager.Instance.State == RoomManager.OverallRoomState.End) {

            cowering = false;

            if(!anim.IsPlaying("Jump") && !anim.IsPlaying("Idle") 
                && Random.Range(0, 300) == 0) {
                anim.Play("Jump");
            }

            // Both random checks run each frame; if the first starts Jump, the second sees it
            // playing, so at most one clip starts per frame.
            if (!anim.IsPlaying("Idle") && !anim.IsPlaying("Jump") &&
                Random.Range(0, 300) == 0) {
                anim.Play("Idle");
            }
        }

        // releasedCrouch limits this to one release in Clock; releasedSecondCrouch does the same
        // in Release.
        if(RoomManager.Instance.State == RoomManager.OverallRoomState.Clock && 
            Player.Instance.IsInteracting && !RoomManager.Instance.IsAnythingMoving && !releasedCrouch) {
            Player.Instance.ExitInteractAnim();
            releasedCrouch = true;
        }

        if(RoomManager.Instance.State == RoomManager.OverallRoomState.Release &&
            Player.Instance.IsInteracting && !RoomManager.Instance.IsAnythingMoving && !releasedSecondCrouch) {
            Player.Instance.ExitInteractAnim();
            releasedSecondCrouch = true;
        }

        // The distress sound is tried only in Stag after StagDead is set, and only while the fawn
        // is not cowering.
        if(!cowering && RoomManager.Instance.State == RoomManager.OverallRoomState.Stag &&
            RoomManager.Instance.Flags["StagDead"]) {
            playDistressedAudio();
        }
	}

    void AnimationCompleted(tk2dSpriteAnimator tk2DSpriteAnimator, tk2dSpriteAnimationClip tk2DSpriteAnimationClip) {

    }

    void playCoweringAudio() {
        float randomChance = Random.Range(0, 100);

        // The cooldown grows by Time.deltaTime on every call, so with an interval of 2 a second
        // sound needs at least 2 seconds of calls after the last one.
        if (!coweringAudioSource.isPlaying && randomChance < chanceOfWhimpering && wimperingCoolDown >= whimperingInterval) {
            coweringAudioSource.pitch = Random.Range(0.95f, 1f);
            coweringAudioSource.Play();
            wimperingCoolDown = 0;
        }

        wimperingCoolDown += Time.deltaTime;
    }

    void stopCoweringAudio() {
        if(coweringAudioSource.isPlaying && !cowering) {
            coweringAudioSource.Stop();
        }
    }

    void playDistressedAudio() {
        float randomChance = Random.Range(0, 100);

        if (!distressedAudioSource.isPlaying && randomChance < chanceOfWhimpering && distressedCoolDown >= whimperingInterval) {
            distressedAudioSource.pitch = Random.Range(0.95f, 1f);
            distressedAudioSource.Play();
            distressedCoolDown = 0;
        }

        distressedCoolDown += Time.deltaTime;
    }
}

/*
 * Moves the player from horizontal input and runs the interaction steps with props. PropTrigger
 * calls SetInteract to offer an interaction; Fire1 plays an in clip whose completion runs
 * DoInteract, which calls the stored callback and, unless the rule holds the pose,
 * ExitInteractAnim. Other controllers call ExitInteractAnim to release a held pose. Movement is
 * blocked while IsInteracting is true, and once TimeForward is set a second animator takes over.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour {

    /// <summary>
    /// Set in Start, so other scripts can use it only after this object's Start has run.
    /// </summary>
    public static Player Instance;

    public float WalkSpeed;

    public enum CanInteractType {
        None = 0,
        Stand = 1,
        Crouch = 2
    }

    public CanInteractType CanInteract;
    public System.Action<PropRule> InteractCallback;
    public bool IsInteracting;

    //WALKING AUDIO
    int ANIMATE_1 = 1;
    int ANIMATE_2 = 2;
    /// <summary>
    /// Each footstep event plays its own source, but only when the other is not playing, so steps
    /// never overlap.
    /// </summary>
    public AudioSource walkingAudioSourceLeft1;
    public AudioSource walkingAudioSourceLeft2;


    public tk2dSpriteAnimator Animator1;
    public tk2dSpriteAnimator Animator2;

    tk2dSpriteAnimator currentAnimator;
    Rigidbody2D rb;

    PropRule callbackPR;

    // Use this for initialization
    void Start () {
        Instance = this;
        rb = GetComponent<Rigidbody2D>();
        currentAnimator = Animator1;

        Animator1.AnimationEventTriggered = HandleAnimationEvent;
        Animator2.AnimationEventTriggered = HandleAnimationEvent;
    }
	
    void FixedUpdate() {

        // Input is ignored while interacting or during OpeningFade, and the current clip is then
        // left as it is.
        if(!IsInteracting && !RoomManager.Instance.Flags["OpeningFade"] ) {

            if(Mathf.Abs(Input.GetAxis("Horizontal")) > 0.1f) {
                // Moves up to WalkSpeed units per fixed step at full input, keeping y.
                rb.MovePosition(new Vector2(transform.position.x + Input.GetAxis("Horizontal") * WalkSpeed, transform.position.y));

                if (Input.GetAxis("Horizontal") > 0.1f) {
                    // Moving right mirrors the sprite with a negative x scale; the unflipped
                    // sprite faces left.
                    transform.localScale = new Vector3(-1, 1, 1);
                }

                if (Input.GetAxis("Horizontal") < -0.1f) {
                    transform.localScale = new Vector3(1, 1, 1);
                }

                currentAnimator.Play("Walk");

            } else {
                currentAnimator.Play("Idle");
            }
        }

        // Invoke is queued on every fixed step until StagArrow is set, so several calls may be
        // pending; each only sets the same flag to true.
        if(RoomManager.Instance.State == RoomManager.OverallRoomState.Pump && !RoomManager.Instance.Flags["StagArrow"]) {
            Invoke("StagArrow", 4f);
        }

        // The check against Animator2 makes this switch happen once.
        if(RoomManager.Instance.Flags["TimeForward"] && currentAnimator != Animator2) {
            currentAnimator = Animator2;
            Animator1.enabled = false;
            Animator2.enabled = true;
            GetComponent<tk2dSprite>().SetSprite("TimeRavagedPlayer/12");
        }
    }

	// Update is called once per frame
	void Update () {

        if(!IsInteracting && CanInteract != CanInteractType.None && Input.GetButtonUp("Fire1")) {
            Debug.Log("Begin interact");
            // Stand offers use InteractIn and Crouch offers CrouchIn; assigning AnimationCompleted
            // replaces any earlier handler.
            currentAnimator.Play(CanInteract == CanInteractType.Stand ? "InteractIn" : "CrouchIn");
            currentAnimator.AnimationCompleted = DoInteract;
            IsInteracting = true;
        }

    }

    void DoInteract(tk2dSpriteAnimator tk2DSpriteAnimator, tk2dSpriteAnimationClip tk2DSpriteAnimationClip) {

        // If the trigger was left while the In clip played, the callback is skipped and the
        // interaction ends.
        if (CanInteract == CanInteractType.None) {
            IsInteracting = false;
            return;
        }

        // Uses the callback and rule from the last SetInteract call.
        InteractCallback(callbackPR);

        if (!callbackPR.HoldInteractAnim) {
            ExitInteractAnim();
        }
    }

    public void ExitInteractAnim() {
        Debug.Log("Exit interact");
        // The out clip is chosen from CanInteract before it is reset to None, so this order
        // matters; IsInteracting stays true until the out clip ends.
        currentAnimator.Play(CanInteract == CanInteractType.Stand ? "InteractOut" : "CrouchOut");
        currentAnimator.AnimationCompleted = (spriteAnimator, clip) => {
            IsInteracting = false;
        };
        CanInteract = CanInteractType.None;
    }

    public void SetInteract(CanInteractType type, PropRule pr, System.Action<PropRule> callback) {
        CanInteract = type;
        InteractCallback = callback;
        callbackPR = pr;
    }

    void StagArrow() {
        RoomManager.Instance.SetFlag("StagArrow", true);
    }
    void HandleAnimationEvent(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip, int frameNo) {
        tk2dSpriteAnimationFrame eventFrame = clip.GetFrame(frameNo);

        // No footstep sounds in the End state.
        if (RoomManager.Instance.State == RoomManager.OverallRoomState.End) 
            return;
     
        if (eventFrame.eventInt == ANIMATE_1) {
            if (!walkingAudioSourceLeft2.isPlaying) {
                walkingAudioSourceLeft1.Play();
            }
        }
     
        if (eventFrame.eventInt == ANIMATE_2) {
            if (!walkingAudioSourceLeft1.isPlaying) {
                walkingAudioSourceLeft2.Play();
            }
        }
    }
}

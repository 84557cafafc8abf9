// The host's part that Unity's scene would do: creates the room's objects with src/'s components and
// sets their fields as the scene sets them, as shared/scene.md lays out. There is no art: sprites are names.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using S = RoomManager.OverallRoomState;
using Wrap = tk2dSpriteAnimationClip.WrapMode;

/// <summary>
/// Builds the scene by hand and keeps each created object by name, so the host can read any
/// object's components after frames have run.
/// </summary>
public class Room {
    public readonly Dictionary<string, GameObject> Objects = new Dictionary<string, GameObject>();

    /// <summary>
    /// Throws KeyNotFoundException for a name that Create never made.
    /// </summary>
    public GameObject this[string name] => Objects[name];

    public static Room Build() {
        // Reset must come first: every GameObject adds itself to Engine.objects when it is built,
        // so without the reset a second Build would run the old room's scripts alongside the new
        // one's.
        Engine.Reset();
        Room room = new Room();
        room.Create();
        return room;
    }

    void Create() {
        RoomManager manager = Make("RoomManager").AddComponent<RoomManager>();
        manager.Tooltip = Make("Tooltip").AddComponent<Text>();
        manager.Tooltip.color = new Color(1, 1, 1, 0);
        manager.FadeImage = Make("Fade").AddComponent<Image>();
        manager.FadeImage.color = new Color(0, 0, 0, 1);

        GameObject sounds = Make("SoundManager");
        SoundManager sound = sounds.AddComponent<SoundManager>();
        // Sound gives the clip a length in seconds; a non-looping source stops counting as playing
        // once that length has passed, so these numbers set how long each sound lasts.
        sound.MovingScenerySoundSource = Sound(Make("MovingScenery", parent: sounds), "creaking", 2);
        sound.phoneSoundSource = Sound(Make("phone ring", parent: sounds), "ring", 2, true);
        sound.stagArrowSoundSource = Sound(Make("stag arrow", parent: sounds), "arrow", 1);
        sound.mainThemeSource = Sound(Make("main theme", parent: sounds), "main theme", 60, true);
        sound.stagDeathThemeSource = Sound(Make("stag death theme", parent: sounds), "stag death theme", 20);
        sound.stagEatingAudioSource = Sound(Make("stag eating loop", parent: sounds), "eating", 1, true);
        sound.rainAudioSource = Sound(Make("rain", parent: sounds), "rain", 5, true);
        sound.emergenceThemeSource = Sound(Make("emergence theme", parent: sounds), "emergence theme", 60, true);
        // Snapshots carry only a name, which is what TransitionTo prints.
        sound.mainThemeSnapShot = new AudioMixerSnapshot { name = "Main" };
        sound.stagDeathThemeSnapShot = new AudioMixerSnapshot { name = "StagDeath" };
        sound.emergenceThemeSnapShot = new AudioMixerSnapshot { name = "Emergence" };

        // Each room object gets its own list of overall room states, and no state appears in two
        // of the four lists.
        Make("Hall").AddComponent<RoomConfiguration>().ActiveStates = new[] { S.Telephone };
        Make("Chapel").AddComponent<RoomConfiguration>().ActiveStates = new[] { S.Altar, S.Stag, S.Clock, S.Time, S.Apple, S.Release };
        Make("Yard").AddComponent<RoomConfiguration>().ActiveStates = new[] { S.Pump, S.Tree };
        Make("Sky").AddComponent<RoomConfiguration>().ActiveStates = new[] { S.End };

        GameObject body = Make("Player", 0);
        Player player = body.AddComponent<Player>();
        player.WalkSpeed = 0.05f;
        player.walkingAudioSourceLeft1 = Sound(body, "footstep 1", 0.2f);
        player.walkingAudioSourceLeft2 = Sound(body, "footstep 2", 0.2f);
        body.AddComponent<Rigidbody2D>();
        // A plain, non-trigger collider: Engine.Physics pairs colliders only when at least one is
        // a trigger, so the player meets each prop's 1×2 trigger but never another plain collider.
        // For example, the player overlaps the phone at x -8 while the player's x lies strictly
        // between -9 and -7.
        body.AddComponent<Collider2D>().size = new Vector2(1, 2);
        body.AddComponent<tk2dSprite>().SetSprite("Player/1");
        // Both animators get the same clips; the second is disabled, so Engine.Frame neither runs
        // it nor advances its clips while it stays disabled.
        player.Animator1 = PlayerAnimator(body);
        player.Animator2 = PlayerAnimator(body);
        player.Animator2.enabled = false;

        GameObject clock = Make("Clock", -10);
        ClockController clockController = clock.AddComponent<ClockController>();
        clockController.tickingSource = Sound(clock, "ticking", 1);
        clockController.windingSource = Sound(clock, "winding", 1.5f);
        // Twenty frames at 5 fps take about 4 s, and because no frame is an event frame, the clip
        // only raises completion.
        Animate(clock, Once("Time", 20, 5));
        // Rule's arguments fill PropRule's StateToCheck, FlagSet, FlagNotSet, TipText, FlagToSet
        // and FlagValueToSet in order, then the optional StateToSet, DelayBeforeSetState and
        // HoldInteractAnim.
        Trigger(clock, Player.CanInteractType.Stand,
            Rule(S.Clock, "", "WindingClock", "Wind the clock", "WindingClock", true, S.Time, 3, true));

        GameObject phone = Make("Phone", -8);
        PhoneController phoneController = phone.AddComponent<PhoneController>();
        phoneController.pickUpPhoneAudioSource = Sound(phone, "pick-up", 0.5f);
        phoneController.putDownPhoneAudioSource = Sound(phone, "put-down", 0.5f);
        // Frame 8 of the ten is the only event frame, so it raises eventInt 1 once the clip time
        // reaches 1.6 s at 5 fps.
        Animate(phone, Once("Phone", 10, 5, 8));
        Trigger(phone, Player.CanInteractType.Stand,
            Rule(S.Telephone, "PhoneRinging", "PhoneAnswered", "Answer the phone", "PhonePickedUp", true, S.Altar, 3, true));

        GameObject stand = Make("CandleStand", -6);
        CandleOnOff candleOnOff = stand.AddComponent<CandleOnOff>();
        Sound(stand, "lighting", 1);
        candleOnOff.snuffingOutAudioSource = Sound(stand, "snuffing out", 1);
        // The candles are a child of the stand and start inactive, and Engine.Frame runs only
        // components whose whole parent chain is active.
        GameObject candles = Make("Candles", -6, parent: stand);
        candles.AddComponent<Light>().intensity = 5;
        candles.AddComponent<CandleFlicker>();
        candles.SetActive(false);
        // Crouching at the stand offers two rules with opposite tests on CandlesLit, one setting
        // it true and the other false; neither changes the room state.
        Trigger(stand, Player.CanInteractType.Crouch,
            Rule(S.Altar, "", "CandlesLit", "Light the candles", "CandlesLit", true),
            Rule(S.Altar, "CandlesLit", "", "Snuff the candles", "CandlesLit", false));

        // CandleLight starts dark at intensity 0 and Lamp at 8; each LightFader gets the states
        // and the flag it is given, and the lamp's flag is empty.
        Fader(Make("CandleLight", -6), 0, "CandlesLit", S.Altar, S.Stag, S.Clock, S.Time, S.Apple, S.Release);
        Fader(Make("Lamp"), 8, "", S.Telephone);

        GameObject spotlight = Make("Spotlight");
        spotlight.AddComponent<Light>().intensity = 1;
        spotlight.AddComponent<AudioSource>();
        SwingingSpotlight swinging = spotlight.AddComponent<SwingingSpotlight>();
        swinging.State = S.Telephone;
        swinging.creak = new AudioClip { name = "creak", length = 1 };
        swinging.spark = new AudioClip { name = "spark", length = 0.5f };
        swinging.rigidBody = Make("Chain", parent: spotlight).AddComponent<Rigidbody2D>();
        // Rigidbody2D.Step moves the chain by velocity times 0.02 s each frame, which is 0.02
        // units sideways at this speed.
        swinging.rigidBody.velocity = new Vector2(1, 0);

        // At y 6 the stag's 1×2 trigger can't reach the player at y 0, because the gap of 6 is not
        // under (2 + 2) / 2 = 2.
        GameObject firstStag = Make("FirstStag", -4, 6);
        StagController stag = firstStag.AddComponent<StagController>();
        stag.brokenNeckAudio = Sound(firstStag, "broken neck", 1);
        stag.painAudio = Sound(firstStag, "pain", 1.5f);
        firstStag.AddComponent<tk2dSprite>().SetSprite("Stag/1");
        Animate(firstStag, Once("Idle", 10, 5), Once("Idle2", 10, 5), Once("Arrow", 5, 10), Once("Killing", 10, 5, 6));
        // Its movement component starts enabled, unlike those of the second stag and the apple.
        Move(firstStag, true, S.Altar, S.Stag, S.Clock);
        Trigger(firstStag, Player.CanInteractType.Stand,
            Rule(S.Altar, "StagArrow", "StagDead", "End its suffering", "KillingStag", true, null, 0, true));

        GameObject secondStag = Make("SecondStag", 0, 6);
        secondStag.AddComponent<SecondStagController>();
        Animate(secondStag, Once("Idle", 10, 5), Once("Idle2", 10, 5, 5));
        Move(secondStag, false, S.Time, S.Altar, S.Apple, S.Release, S.End);
        // The second stag has two rules, one checked in Time and one in Altar.
        Trigger(secondStag, Player.CanInteractType.Stand,
            Rule(S.Time, "SecondStag", "", "Comfort the stag", "", true, S.Altar, 1, true),
            Rule(S.Altar, "GotApple", "FeedingStag", "Feed the stag", "FeedingStag", true, S.Apple, 3, true));

        GameObject apple = Make("Apple", 2, 6);
        apple.AddComponent<AppleController>();
        Move(apple, false, S.Time, S.Altar);
        Trigger(apple, Player.CanInteractType.Crouch,
            Rule(S.Altar, "SecondStag", "GotApple", "Take the apple", "GotApple", true));

        GameObject fawn = Make("Fawn", 4);
        FawnController fawnController = fawn.AddComponent<FawnController>();
        fawnController.coweringAudioSource = Sound(fawn, "whimper", 1);
        fawnController.distressedAudioSource = Sound(fawn, "distressed cry", 1.5f);
        Animate(fawn, Once("Idle", 10, 5), Once("CowerIn", 5, 10), Once("CowerOut", 5, 10), Once("Jump", 5, 10));
        Trigger(fawn, Player.CanInteractType.Crouch,
            Rule(S.Stag, "StagDead", "", "Comfort the fawn", "", true, S.Clock, 1, true));

        GameObject doe = Make("Doe", 6);
        doe.AddComponent<DoeController>();
        Animate(doe, Once("Freeing", 10, 5), Once("Idle", 10, 5), Once("Idle2", 10, 5));
        Trigger(doe, Player.CanInteractType.Crouch,
            Rule(S.Apple, "", "DoeReleased", "Free the doe", "DoeReleased", true, S.Release, 2, true));

        GameObject pump = Make("Pump", 8);
        pump.AddComponent<Pumpcontroller>().pumpAudioSource = Sound(pump, "pumping", 1);
        Animate(pump, Once("Pump", 4, 4));
        Make("Water Particles", 8, parent: pump).AddComponent<ParticleSystem>();
        Trigger(pump, Player.CanInteractType.Stand,
            Rule(S.Pump, "", "", "Work the pump", "PumpingPump", true, null, 0, true));

        // The door has no component besides its trigger; each of its three rules moves to a new
        // state after 1 s, from Altar, Tree and Release.
        Trigger(Make("Door", 10), Player.CanInteractType.Stand,
            Rule(S.Altar, "CandlesLit", "StagArrow", "Go out to the pump", "", true, S.Pump, 1),
            Rule(S.Tree, "", "", "Go back inside", "", true, S.Altar, 1),
            Rule(S.Release, "", "", "Leave the house", "", true, S.End, 1));

        GameObject walls = Make("Walls");
        walls.AddComponent<tk2dSprite>().SetSprite("WallSections/1");
        walls.AddComponent<BackgroundTimeController>();

        GameObject window = Make("Window");
        window.AddComponent<tk2dSprite>();
        window.AddComponent<SpriteSwap>().Rules = new[] {
            new SpriteSwapRule { SpriteName = "Window/Snow", IsFlagSet = "FirstStag" },
            new SpriteSwapRule { SpriteName = "Window/Rain", IsFlagSet = "SecondStag" },
            new SpriteSwapRule { SpriteName = "Window/Dawn", IsFlagSet = "DoeReleased" } };

        // Snow and rain share the Pump, Tree and Time states; rain alone lists Apple, and neither
        // lists End.
        Weather(Make("Snow"), S.Telephone, S.Altar, S.Pump, S.Tree, S.Stag, S.Clock, S.Time, S.Release);
        Weather(Make("Rain"), S.Pump, S.Tree, S.Time, S.Apple);

        GameObject credits = Make("Credits");
        // Adding the RectTransform replaces the object's Transform and drops the position and
        // parent that Make gave it; Credits was made at the origin with no parent, so nothing is
        // lost.
        credits.AddComponent<RectTransform>().rect = new Rect(800, 500);
        credits.AddComponent<CreditsController>();
    }

    /// <summary>
    /// The name is the key in Objects, so a repeated name would replace the earlier entry while
    /// both objects stay in the engine's scene.
    /// </summary>
    GameObject Make(string name, float x = 0, float y = 0, GameObject parent = null) {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, y, 0);
        if (parent != null) go.transform.parent = parent.transform;
        Objects[name] = go;
        return go;
    }

    /// <summary>
    /// Each call adds a new source to the given object, so one object can hold several, as the
    /// player's two footsteps do.
    /// </summary>
    static AudioSource Sound(GameObject go, string clip, float length, bool loop = false) {
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = new AudioClip { name = clip, length = length };
        source.loop = loop;
        return source;
    }

    /// <summary>
    /// A Once clip stops and raises completion after its last frame; an event index at or past the
    /// frame count never fires.
    /// </summary>
    static tk2dSpriteAnimationClip Once(string name, int frames, float fps, params int[] events) => Clip(name, frames, fps, Wrap.Once, events);

    /// <summary>The n-th of the event frames carries eventInt n.</summary>
    static tk2dSpriteAnimationClip Clip(string name, int frames, float fps, Wrap wrap, params int[] events) => new tk2dSpriteAnimationClip {
        name = name, fps = fps, wrapMode = wrap,
        frames = Enumerable.Range(0, frames).Select(i => new tk2dSpriteAnimationFrame { eventInt = System.Array.IndexOf(events, i) + 1 }).ToArray() };

    static tk2dSpriteAnimator Animate(GameObject go, params tk2dSpriteAnimationClip[] clips) {
        tk2dSpriteAnimator animator = go.AddComponent<tk2dSpriteAnimator>();
        // Play looks clips up by name with First, so a clip that a script plays but that is
        // missing here throws.
        animator.Clips = clips;
        return animator;
    }

    /// <summary>
    /// Walk loops eight frames at 10 fps, with frames 2 and 6 carrying eventInt 1 and 2; every
    /// other frame, here and in the other clips, carries 0.
    /// </summary>
    static tk2dSpriteAnimator PlayerAnimator(GameObject go) => Animate(go,
        Clip("Walk", 8, 10, Wrap.Loop, 2, 6), Clip("Idle", 4, 5, Wrap.Loop),
        Once("InteractIn", 5, 10), Once("InteractOut", 5, 10), Once("CrouchIn", 5, 10), Once("CrouchOut", 5, 10));

    static void Trigger(GameObject go, Player.CanInteractType type, params PropRule[] rules) {
        Collider2D collider = go.AddComponent<Collider2D>();
        // Every trigger is 1×2 and centred on its object, so its reach depends only on where the
        // object stands.
        collider.size = new Vector2(1, 2);
        collider.isTrigger = true;
        PropTrigger trigger = go.AddComponent<PropTrigger>();
        trigger.InteractionType = type;
        trigger.Rules = rules;
    }

    /// <summary>
    /// For example, Rule(S.Tree, "", "", "Go back inside", "", true, S.Altar, 1) gives SetRoomState
    /// true, StateToSet Altar, a 1 s delay and no held animation.
    /// </summary>
    static PropRule Rule(S check, string flagSet, string flagNotSet, string tip, string flagToSet, bool value,
            S? stateToSet = null, float delay = 0, bool hold = false) => new PropRule {
        StateToCheck = check, FlagSet = flagSet, FlagNotSet = flagNotSet, TipText = tip,
        FlagToSet = flagToSet, FlagValueToSet = value,
        SetRoomState = stateToSet != null, StateToSet = stateToSet ?? check, DelayBeforeSetState = delay,
        HoldInteractAnim = hold };

    static void Move(GameObject go, bool enabled, params S[] states) {
        PropMovement movement = go.AddComponent<PropMovement>();
        movement.enabled = enabled;
        movement.ActiveStates = states;
        // The target keeps the object's x and sets y to 0, so the first stag at (-4, 6) targets
        // (-4, 0) and the apple at (2, 6) targets (2, 0).
        movement.TargetPosition = new Vector3(go.transform.position.x, 0, 0);
    }

    static void Fader(GameObject go, float intensity, string flag, params S[] states) {
        go.AddComponent<Light>().intensity = intensity;
        LightFader fader = go.AddComponent<LightFader>();
        fader.States = states;
        fader.IsFlagSet = flag;
    }

    static void Weather(GameObject go, params S[] states) {
        go.AddComponent<ParticleSystem>();
        // Each weather object gets a ParticleSystem, which starts out emitting, and a
        // ParticleController holding the given states.
        go.AddComponent<ParticleController>().States = states;
    }
}

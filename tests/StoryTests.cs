/*
 * Drives the room through each stage of the story and checks what a player would see and hear:
 * positions, sprite names, light intensities, audio sources and lines printed to the captured
 * console. Each test either runs from the opening or jumps ahead with From, then moves time
 * forward with Run, Walk, WalkTo, Fire and Interact. Most asserts come in pairs that bracket a
 * delay in the room, one just before the expected change and one just after. If a delay in the
 * room changes, the Run durations around it must change with it.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using S = RoomManager.OverallRoomState;

/// <summary>One test for each part of the story, through the room that example/ builds.</summary>
public class StoryTests : Play {

    [Fact]
    public void OpeningFadesFromBlackThenRingsThePhone() {
        // Three seconds of walking left leave the player at x 0 and the fade at full alpha, so
        // movement is held during the opening.
        Walk(-1, 3);
        Assert.Equal(0, Player.transform.position.x);
        Assert.Equal(1, Get<Image>("Fade").color.a);
        Run(0.5f);
        Assert.InRange(Get<Image>("Fade").color.a, 0.8f, 0.9f);
        Assert.False(Manager.Flags["OpeningFade"]);
        AudioSource ring = Get<SoundManager>("SoundManager").phoneSoundSource;
        // Time so far is 3 + 0.5 + 9.9 = 13.4 s with no ring and 13.5 s with one, which brackets
        // when the phone starts.
        Run(9.9f);
        Assert.False(ring.isPlaying);
        Run(0.1f);
        Assert.True(ring.isPlaying);
        Assert.True(Manager.Flags["PhoneRinging"]);
    }

    [Fact]
    public void WalkingMovesTurnsAnimatesAndStepsSaveInEnd() {
        From(S.Telephone);
        // At 2.5 units per second, 0.8 s to the right reaches x 2. Facing right flips localScale.x
        // to -1, and each footstep sound has played once.
        Walk(1, 0.8f);
        Assert.Equal(2, Player.transform.position.x, 3);
        Assert.Equal(-1, Player.transform.localScale.x);
        Assert.True(Player.Animator1.IsPlaying("Walk"));
        Assert.Equal(1, Said("plays footstep 1"));
        Assert.Equal(1, Said("plays footstep 2"));
        Walk(-1, 0.2f);
        Assert.Equal(1, Player.transform.localScale.x);
        // Walking left for 0.2 s took the player back to 1.5. An axis of 0.05 for 0.2 s would add
        // 0.025, but the position stays at 1.5 and the animation is Idle, so so small an axis
        // counts as standing still.
        Walk(0.05f, 0.2f);
        Assert.Equal(1.5f, Player.transform.position.x, 3);
        Assert.True(Player.Animator1.IsPlaying("Idle"));
        int steps = Said("plays footstep");
        // In End the same walk adds no footstep lines.
        Manager.State = S.End;
        Walk(1, 1);
        Assert.Equal(steps, Said("plays footstep"));
    }

    [Fact]
    public void InteractingOffersARuleThenSetsItsFlagAndState() {
        From(S.Altar);
        // At x -6 the candle stand's first matching rule sets the tooltip and offers a crouch.
        WalkTo(-6);
        Assert.Equal("Light the candles", Get<Text>("Tooltip").text);
        Assert.Equal(Player.CanInteractType.Crouch, Player.CanInteract);
        Fire();
        Assert.True(Player.Animator1.IsPlaying("CrouchIn"));
        // The flag is set 0.5 s after Fire while the crouch rises, and the interaction is over
        // after another 0.5 s.
        Run(0.5f);
        Assert.True(Manager.Flags["CandlesLit"]);
        Assert.True(Player.Animator1.IsPlaying("CrouchOut"));
        Run(0.5f);
        Assert.False(Player.IsInteracting);
        Assert.Equal("Snuff the candles", Get<Text>("Tooltip").text);
        Fire();
        // Fire is pressed, then the stand is lifted to y 6 before time runs. 0.6 s later the
        // player is not interacting and the candles are still lit.
        room["CandleStand"].transform.position = new Vector3(-6, 6, 0);
        Run(0.6f);
        Assert.False(Player.IsInteracting);
        Assert.True(Manager.Flags["CandlesLit"]);
        WalkTo(10);
        Fire();
        // The door's change to Pump is delayed: the state is still Altar 0.5 s after Fire and Pump
        // 1.5 s after.
        Run(0.5f);
        Assert.Equal(S.Altar, Manager.State);
        Run(1);
        Assert.Equal(S.Pump, Manager.State);
        // In Pump, x 6 offers nothing; the pump itself is reached at x 8.
        WalkTo(6);
        Assert.Equal(Player.CanInteractType.None, Player.CanInteract);
    }

    [Fact]
    public void AnsweringThePhoneStopsTheRingAndLeadsToTheAltar() {
        // The phone has been ringing since about 13.5 s, and x -8 is where it is answered.
        Run(14);
        WalkTo(-8);
        Fire();
        Run(0.6f);
        Assert.Equal(1, Said("Phone: plays pick-up"));
        Assert.Equal(1, Said("Phone: clip Phone"));
        Assert.False(Get<SoundManager>("SoundManager").phoneSoundSource.isPlaying);
        Assert.True(Player.IsInteracting);
        // The put-down sound follows within 1.7 s and the interaction ends 0.5 s later. Altar
        // arrives one second after that.
        Run(1.7f);
        Assert.Equal(1, Said("Phone: plays put-down"));
        Run(0.5f);
        Assert.False(Player.IsInteracting);
        Run(1);
        Assert.Equal(S.Altar, Manager.State);
    }

    [Fact]
    public void RoomsZoomAndPropsSlideWithCreakingWhileTheyMove() {
        From(S.Telephone);
        Run(2);
        Assert.Equal(1, Get<Transform>("Hall").localScale.x, 1);
        AudioSource creak = Get<SoundManager>("SoundManager").MovingScenerySoundSource;
        Assert.False(creak.isPlaying);
        // With a delay of 0 the creak is playing after one 0.1 s step. Within 3 s the hall has
        // zoomed to 1.5, the chapel to 1 and the first stag has slid down to y 0, and the creak
        // has stopped.
        Manager.SetState(S.Altar, 0);
        Run(0.1f);
        Assert.True(creak.isPlaying);
        Run(3);
        Assert.Equal(1.5f, Get<Transform>("Hall").localScale.x, 1);
        Assert.Equal(1, Get<Transform>("Chapel").localScale.x, 1);
        Assert.Equal(0, Get<Transform>("FirstStag").position.y, 1);
        Assert.False(creak.isPlaying);
    }

    [Fact]
    public void CandlesLightFlickerAndSnuff() {
        From(S.Altar);
        // Setting CandlesLit directly, with no interaction, lights the stand: one lighting line
        // and an active Candles object.
        Manager.Flags["CandlesLit"] = true;
        Run(0.1f);
        Assert.Equal(1, Said("CandleStand: plays lighting"));
        Assert.True(room["Candles"].activeSelf);
        float before = Get<Light>("Candles").intensity;
        // The flicker changes the intensity within 0.1 s and keeps it between 2 and 8.
        Run(0.1f);
        Assert.NotEqual(before, Get<Light>("Candles").intensity);
        Assert.InRange(Get<Light>("Candles").intensity, 2, 8);
        Manager.Flags["CandlesLit"] = false;
        Run(0.1f);
        Assert.Equal(1, Said("CandleStand: plays snuffing out"));
        Assert.False(room["Candles"].activeSelf);
    }

    [Fact]
    public void LightsFadeByStateWhileTheirFlagIsSet() {
        // From the opening the lamp reaches 8 within a second, and in Altar it fades to 0.
        Run(1);
        Assert.Equal(8, Get<Light>("Lamp").intensity, 1);
        From(S.Altar);
        Run(1);
        Assert.Equal(0, Get<Light>("Lamp").intensity, 1);
        Assert.Equal(0, Get<Light>("CandleLight").intensity);
        Manager.Flags["CandlesLit"] = true;
        Run(1);
        Assert.Equal(8, Get<Light>("CandleLight").intensity, 1);
        // Clearing CandlesLit leaves CandleLight at 8, so the fade only runs while its flag is
        // set. With the flag set again, the change to Pump fades it back to 0.
        Manager.Flags["CandlesLit"] = false;
        Run(1);
        Assert.Equal(8, Get<Light>("CandleLight").intensity, 1);
        Manager.Flags["CandlesLit"] = true;
        Manager.State = S.Pump;
        Run(1);
        Assert.Equal(0, Get<Light>("CandleLight").intensity, 1);
    }

    [Fact]
    public void SpotlightCreaksAndPushesTheChainTheWayItMoves() {
        Rigidbody2D chain = Get<Rigidbody2D>("Chain");
        // The first creak and the rightward push have both happened by the end of the
        // constructor's frame.
        Assert.Equal(1, Said("Spotlight: plays creak once"));
        Assert.True(chain.velocity.x > 1);
        // Sending the chain left brings a second creak within 2.2 s, and its x velocity ends at
        // -1.1, pushed on in the way it moves.
        chain.velocity = new Vector2(-1, 1);
        Run(2.2f);
        Assert.Equal(2, Said("Spotlight: plays creak once"));
        Assert.Equal(-1.1f, chain.velocity.x, 3);
    }

    [Fact]
    public void SnowAndRainFollowTheStateAndTheSecondStag() {
        ParticleSystem snow = Get<ParticleSystem>("Snow"), rain = Get<ParticleSystem>("Rain");
        AudioSource rainSound = Get<SoundManager>("SoundManager").rainAudioSource;
        // In Pump snow falls. SecondStag switches to rain and its sound, and Release brings back
        // snow although the flag is still set.
        From(S.Pump);
        Run(0.1f);
        Assert.True(snow.emission.enabled);
        Assert.False(rain.emission.enabled);
        Assert.False(rainSound.isPlaying);
        Manager.Flags["SecondStag"] = true;
        Run(0.1f);
        Assert.False(snow.emission.enabled);
        Assert.True(rain.emission.enabled);
        Assert.True(rainSound.isPlaying);
        Manager.State = S.Release;
        Run(0.1f);
        Assert.True(snow.emission.enabled);
        Assert.False(rain.emission.enabled);
        Assert.False(rainSound.isPlaying);
    }

    [Fact]
    public void PumpingBurstsWaterThenMovesPumpToTreeAndOthersToClock() {
        // x 8 is the pump. Pumping sets PumpingPump and emits bursts of 5 water particles, clears
        // the flag within the next second, and leads to Tree.
        From(S.Pump);
        WalkTo(8);
        Fire();
        Run(0.6f);
        Assert.True(Manager.Flags["PumpingPump"]);
        Assert.Equal(1, Said("Pump: clip Pump"));
        Assert.Equal(1, Said("Pump: plays pumping"));
        Assert.True(Said("Water Particles: emits 5 particles") > 0);
        Run(1);
        Assert.False(Manager.Flags["PumpingPump"]);
        Run(1);
        Assert.False(Player.IsInteracting);
        Assert.Equal(S.Tree, Manager.State);
        // Setting PumpingPump again while in Tree moves the state on to Clock within 2.1 s.
        Manager.Flags["PumpingPump"] = true;
        Run(2.1f);
        Assert.Equal(S.Clock, Manager.State);
    }

    [Fact]
    public void TheStagIsShotFourSecondsIntoPumpAndFlinches() {
        From(S.Pump);
        // StagArrow turns on between 3.9 and 4.1 s into Pump. The 20 s in Altar then let the arrow
        // sound play once and the stag flinch, ending on sprite Stag/13.
        Run(3.9f);
        Assert.False(Manager.Flags["StagArrow"]);
        Run(0.2f);
        Assert.True(Manager.Flags["StagArrow"]);
        Manager.State = S.Altar;
        Run(20);
        Assert.Equal(1, Said("stag arrow: plays arrow"));
        Assert.Equal("Stag/13", Get<tk2dSprite>("FirstStag").CurrentSprite.name);
        Assert.True(Said("FirstStag: clip Arrow") > 0);
        Assert.True(Said("FirstStag: plays pain") > 0);
    }

    [Fact]
    public void KillingTheStagPlaysItsDeathThenLeadsToStag() {
        // StagArrow is already set, and x -4 is where the first stag is killed.
        From(S.Altar, "StagArrow");
        Run(2);
        WalkTo(-4);
        Fire();
        Run(0.6f);
        Assert.True(Manager.Flags["KillingStag"]);
        Assert.Equal(1, Said("FirstStag: clip Killing"));
        Assert.Equal(1, Said("StagDeath: snapshot taken"));
        AudioSource deathTheme = Get<SoundManager>("SoundManager").stagDeathThemeSource;
        Assert.True(deathTheme.isPlaying);
        // Two seconds in, the neck breaks, StagDead is set and FirstStag is cleared. Another 2.1 s
        // brings the Stag state and ends the interaction.
        Run(2);
        Assert.Equal(1, Said("FirstStag: plays broken neck"));
        Assert.True(Manager.Flags["StagDead"]);
        Assert.False(Manager.Flags["FirstStag"]);
        Run(2.1f);
        Assert.Equal(S.Stag, Manager.State);
        Assert.False(Player.IsInteracting);
        // The death theme still plays 6 s later and has stopped after 7 s. By then the Main
        // snapshot line appears twice in the whole output.
        Run(6);
        Assert.True(deathTheme.isPlaying);
        Run(1);
        Assert.False(deathTheme.isPlaying);
        Assert.Equal(2, Said("Main: snapshot taken"));
    }

    [Fact]
    public void TheFawnCowersCriesAndLaterJumps() {
        // Standing at x 2.5 makes the fawn cower and whimper, and walking back to x 0 plays
        // CowerOut.
        From(S.Stag);
        WalkTo(2.5f);
        Run(6);
        Assert.Equal(1, Said("Fawn: clip CowerIn"));
        Assert.True(Said("Fawn: plays whimper") > 0);
        WalkTo(0);
        Assert.Equal(1, Said("Fawn: clip CowerOut"));
        Assert.Equal(0, Said("Fawn: plays distressed cry"));
        // The distressed cry needs StagDead. x 4 is then the interaction that leads to Clock.
        Manager.Flags["StagDead"] = true;
        Run(6);
        Assert.True(Said("Fawn: plays distressed cry") > 0);
        Interact(4, 2.2f);
        Assert.Equal(S.Clock, Manager.State);
        Assert.False(Player.IsInteracting);
        // In End the fawn jumps at some point within 60 s.
        Manager.State = S.End;
        Run(60);
        Assert.True(Said("Fawn: clip Jump") > 0);
    }

    [Fact]
    public void WindingTheClockAgesTheHouseAndBringsTheSecondStag() {
        // Interact(4, 2.2f) repeats the fawn step that leads to Clock, which starts the ticking. x
        // -10 is the clock.
        From(S.Stag, "StagDead");
        Interact(4, 2.2f);
        ClockController clock = Get<ClockController>("Clock");
        Assert.True(clock.tickingSource.isPlaying);
        // Winding replaces the ticking with the winding sound.
        Interact(-10, 0.6f);
        Assert.True(Manager.Flags["WindingClock"]);
        Assert.Equal(1, Said("Clock: clip Time"));
        Assert.True(clock.windingSource.isPlaying);
        Assert.False(clock.tickingSource.isPlaying);
        // 1.1 s later TimeForward has aged the wall and player sprites and moved the player from
        // Animator1 to Animator2.
        Run(1.1f);
        Assert.True(Manager.Flags["TimeForward"]);
        Assert.Equal("TimeRavagedWallSections/1", Get<tk2dSprite>("Walls").CurrentSprite.name);
        Assert.Equal("TimeRavagedPlayer/12", Get<tk2dSprite>("Player").CurrentSprite.name);
        Assert.True(Player.Animator2.enabled);
        Assert.False(Player.Animator1.enabled);
        // Time follows 2 s later while the player is still busy. 1.5 s more frees the player, and
        // SecondStag is set.
        Run(2);
        Assert.Equal(S.Time, Manager.State);
        Assert.True(Player.IsInteracting);
        Run(1.5f);
        Assert.False(Player.IsInteracting);
        Assert.True(Manager.Flags["SecondStag"]);
    }

    [Fact]
    public void TheSecondStagIsComfortedThenFedTheApple() {
        // These are the same two steps as in the clock test, and after them the second stag and
        // the apple have slid down to y 0. x 0 leads to Altar, x 2 takes the apple by hiding it,
        // and x 0 again starts the feeding.
        From(S.Stag, "StagDead");
        Interact(4, 2.2f);
        Interact(-10, 6);
        Assert.Equal(0, Get<Transform>("SecondStag").position.y, 1);
        Assert.Equal(0, Get<Transform>("Apple").position.y, 1);
        Interact(0, 2);
        Assert.Equal(S.Altar, Manager.State);
        Assert.False(Player.IsInteracting);
        Interact(2, 0.6f);
        Assert.False(room["Apple"].activeSelf);
        Interact(0, 0.6f);
        Assert.True(Manager.Flags["FeedingStag"]);
        // Within 1.3 s the second stag plays Idle2 and the eating sound starts. 2.2 s later the
        // state is Apple and the sound has stopped.
        Run(1.3f);
        Assert.True(Get<tk2dSpriteAnimator>("SecondStag").IsPlaying("Idle2"));
        AudioSource eating = Get<SoundManager>("SoundManager").stagEatingAudioSource;
        Assert.True(eating.isPlaying);
        Run(2.2f);
        Assert.Equal(S.Apple, Manager.State);
        Assert.False(eating.isPlaying);
        Assert.False(Player.IsInteracting);
    }

    [Fact]
    public void TheWindowShowsTheLastRuleWhoseFlagIsSet() {
        // The sprite follows the last rule whose flag is set: Snow at first, Rain with SecondStag,
        // then Dawn with DoeReleased set and FirstStag cleared.
        tk2dSprite window = Get<tk2dSprite>("Window");
        Run(0.1f);
        Assert.Equal("Window/Snow", window.CurrentSprite.name);
        Manager.Flags["SecondStag"] = true;
        Run(0.1f);
        Assert.Equal("Window/Rain", window.CurrentSprite.name);
        Manager.Flags["DoeReleased"] = true;
        Manager.Flags["FirstStag"] = false;
        Run(0.1f);
        Assert.Equal("Window/Dawn", window.CurrentSprite.name);
    }

    [Fact]
    public void FreeingTheDoeLeadsToReleaseWhereTheFawnFreesThePlayer() {
        // x 6 is the doe in Apple. Freeing it sets DoeReleased and Release follows 2 s later. Over
        // the next 20 s the doe plays Freeing once and then Idle.
        From(S.Apple);
        WalkTo(6);
        Fire();
        Run(0.6f);
        Assert.True(Manager.Flags["DoeReleased"]);
        Run(2);
        Assert.Equal(S.Release, Manager.State);
        Run(0.6f);
        Assert.False(Player.IsInteracting);
        Run(20);
        Assert.Equal(1, Said("Doe: clip Freeing"));
        Assert.True(Said("Doe: clip Idle") > 0);
    }

    [Fact]
    public void TheMainThemeFollowsTheAltarAndTheEmergenceThemeTheEnd() {
        From(S.Telephone);
        Run(1);
        SoundManager sound = Get<SoundManager>("SoundManager");
        // After a zero-delay change to Altar the main theme starts between 7.5 and 8.5 s.
        Manager.SetState(S.Altar, 0);
        Run(7.5f);
        Assert.False(sound.mainThemeSource.isPlaying);
        Run(1);
        Assert.True(sound.mainThemeSource.isPlaying);
        // The emergence theme for End starts between 0.3 and 2.3 s, and its snapshot is taken
        // once.
        Manager.SetState(S.End, 0);
        Run(0.3f);
        Assert.False(sound.emergenceThemeSource.isPlaying);
        Run(2);
        Assert.True(sound.emergenceThemeSource.isPlaying);
        Assert.Equal(1, Said("Emergence: snapshot taken"));
    }

    [Fact]
    public void CreditsScrollOnlyInEndAndStartAgainPastResetHeight() {
        // The credits stay at 0 outside End. In End, 28 s brings them to 1400, which is 50 per
        // second, and the next 0.04 s step starts them again at 1.
        RectTransform credits = Get<RectTransform>("Credits");
        From(S.Altar);
        Run(1);
        Assert.Equal(0, credits.anchoredPosition.y);
        Manager.State = S.End;
        Run(28);
        Assert.Equal(1400, credits.anchoredPosition.y);
        Run(0.04f);
        Assert.Equal(1, credits.anchoredPosition.y);
    }
}

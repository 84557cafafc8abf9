/*
 * Checks that an unknown flag name is ignored, that the latest requested state change wins, and
 * that a trigger offers only the first of its rules whose state and flags hold.
 */
using UnityEngine.UI;
using Xunit;
using S = RoomManager.OverallRoomState;

/// <summary>The rules that the story rests on.</summary>
public class RuleTests : Play {

    [Fact]
    public void SetFlagIgnoresAnUnknownNameAndTheLatestSetStateWins() {
        int flags = Manager.Flags.Count;
        Manager.SetFlag("NoSuchFlag", true);
        Assert.Equal(flags, Manager.Flags.Count);
        // Pump is requested after 1 s and then Clock after 0.5 s. Clock has landed by 0.6 s and is
        // still the state at 1.1 s, past the Pump delay, so the later request replaced the earlier
        // one.
        Manager.SetState(S.Pump, 1);
        Manager.SetState(S.Clock, 0.5f);
        Run(0.6f);
        Assert.Equal(S.Clock, Manager.State);
        Run(0.5f);
        Assert.Equal(S.Clock, Manager.State);
    }

    [Fact]
    public void ATriggerOffersOnlyItsFirstRuleWhoseFlagsHold() {
        From(S.Altar);
        WalkTo(10);
        Assert.Equal(Player.CanInteractType.None, Player.CanInteract);
        Fire();
        Run(0.6f);
        Assert.False(Player.IsInteracting);
        Assert.Equal(0, Said("Begin interact"));
        Manager.Flags["CandlesLit"] = true;
        Manager.Flags["StagArrow"] = true;
        Run(0.1f);
        Assert.Equal(Player.CanInteractType.None, Player.CanInteract);
        Manager.Flags["StagArrow"] = false;
        Run(0.1f);
        Assert.Equal("Go out to the pump", Get<Text>("Tooltip").text);
        PropTrigger door = Get<PropTrigger>("Door");
        // The new rule checks Altar with empty flag names and comes first in the array, so its tip
        // replaces the door's own.
        door.Rules = new[] { new PropRule { StateToCheck = S.Altar, FlagSet = "", FlagNotSet = "", TipText = "first", FlagToSet = "" }, door.Rules[0] };
        Run(0.1f);
        Assert.Equal("first", Get<Text>("Tooltip").text);
    }
}

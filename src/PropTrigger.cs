/*
 * While the player stands in this trigger, finds the first rule whose state and flag conditions
 * match and offers it through SetInteract, with a callback that applies the rule's state and flag
 * changes. Leaving the trigger withdraws the offer.
 */
using UnityEngine;
using System;

public class PropTrigger : MonoBehaviour {

    public PropRule[] Rules;
    public Player.CanInteractType InteractionType;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerStay2D(Collider2D other) {

        if (other.GetComponent<Player>() == null)
            return;

        // Rules are tried in array order and the first match wins.
        foreach (PropRule rule in Rules) {

            if (RoomManager.Instance.State != rule.StateToCheck)
                continue;

            // An empty FlagSet or FlagNotSet skips that check.
            if(rule.FlagSet != String.Empty && !RoomManager.Instance.Flags[rule.FlagSet]) {
                continue;
            }

            if (rule.FlagNotSet != String.Empty && RoomManager.Instance.Flags[rule.FlagNotSet]) {
                continue;
            }

            RoomManager.Instance.SetTooltip(rule.TipText);
            // The callback runs later, from Player.DoInteract after the in clip ends, with the
            // rule offered here.
            other.GetComponent<Player>().SetInteract(InteractionType, rule, (rpr) => {

                if (rpr.SetRoomState) {
                    RoomManager.Instance.SetState(rpr.StateToSet, rpr.DelayBeforeSetState);
                }

                if(rpr.FlagToSet != String.Empty) {
                    RoomManager.Instance.SetFlag(rpr.FlagToSet, rpr.FlagValueToSet);
                }
            });


            // If no rule matches, the player's current offer is left unchanged.
            break;
        }
        
    }

    void OnTriggerExit2D(Collider2D other) {
        if(other.GetComponent<Player>() != null) {
            other.GetComponent<Player>().SetInteract(Player.CanInteractType.None, null, null);
        }
    }
}

/// <summary>
/// Per-rule settings for PropTrigger; the fields after TipText are applied only when the player
/// completes the interaction.
/// </summary>
[Serializable]
public class PropRule {

    public RoomManager.OverallRoomState StateToCheck;
    public String FlagSet;
    public String FlagNotSet;
    public String TipText;

    public bool SetRoomState;
    public RoomManager.OverallRoomState StateToSet;
    public String FlagToSet;
    public bool FlagValueToSet;
    public float DelayBeforeSetState;

    public bool HoldInteractAnim;
    
}

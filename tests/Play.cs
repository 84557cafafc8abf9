using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the room with example/'s own code and drives it as a player does.</summary>
public abstract class Play {
    protected readonly StringWriter output = new StringWriter();
    protected readonly Room room;

    protected Play() {
        Console.SetOut(output);
        room = Room.Build();
        Engine.Frame();
    }

    protected static RoomManager Manager => RoomManager.Instance;
    protected static Player Player => Player.Instance;

    protected T Get<T>(string name) where T : Component => room[name].GetComponent<T>();

    /// <summary>Puts the room straight into a state and flags, with the opening over.</summary>
    protected static void From(RoomManager.OverallRoomState state, params string[] flags) {
        Manager.Flags["OpeningFade"] = false;
        Manager.State = state;
        foreach (string flag in flags) Manager.Flags[flag] = true;
    }

    protected static void Run(float seconds) => Engine.Run(seconds);

    protected static void Walk(float axis, float seconds) {
        Input.SetAxis("Horizontal", axis);
        Engine.Run(seconds);
        Input.SetAxis("Horizontal", 0);
    }

    protected static void WalkTo(float x) {
        float from = Player.transform.position.x;
        Walk(Math.Sign(x - from), Math.Abs(x - from) / 2.5f);
    }

    protected static void Fire() {
        Input.ReleaseButton("Fire1");
        Engine.Frame();
    }

    /// <summary>Walks to x, presses Fire1 there and lets the seconds pass.</summary>
    protected static void Interact(float x, float seconds) {
        WalkTo(x);
        Fire();
        Run(seconds);
    }

    /// <summary>How many printed lines hold this text.</summary>
    protected int Said(string text) => output.ToString().Split('\n').Count(line => line.Contains(text));
}

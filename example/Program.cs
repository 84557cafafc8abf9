// The host's part that Unity's player would do: loads the room and runs the frame loop from the player's
// typed input, one command a line, printing each change of the room's state and flags.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

Room room = Room.Build();
// Last printed text of each flag and of the room state, kept across commands so that each change
// is reported once, on the frame it happens.
Dictionary<string, string> seen = new Dictionary<string, string>();
string line;
while ((line = Console.ReadLine()) != null) {
    // Text after a '#' is dropped and spaces split the rest, so "left 1.5  # to the door" gives
    // ["left", "1.5"]; a blank or comment-only line is skipped.
    string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    // Seconds is -1 unless there are exactly two words and the second parses as a number, which
    // sends "wait" alone or "left two" to the default message; the invariant culture lets "1.5"
    // parse whatever the machine's locale.
    float seconds = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s) ? s : -1;
    switch (words[0]) {
        case "left" when seconds >= 0: Hold(-1, seconds); break;
        case "right" when seconds >= 0: Hold(1, seconds); break;
        case "wait" when seconds >= 0: Hold(0, seconds); break;
        // Engine.Frame clears released buttons at the end of the frame, so the release is visible
        // to scripts for exactly this one frame.
        case "fire" when words.Length == 1: Input.ReleaseButton("Fire1"); Frames(1); break;
        case "look" when words.Length == 1: Look(); break;
        default: Console.WriteLine($"can't read \"{line.Trim()}\": the commands are left S, right S, wait S, fire, look"); break;
    }
}

void Hold(float axis, float seconds) {
    Input.SetAxis("Horizontal", axis);
    // Seconds become whole frames of Time.deltaTime: 1 s gives 50 frames, but 0.01 s gives 0.5,
    // which Math.Round takes to 0, so no frame runs.
    Frames((int)Math.Round(seconds / Time.deltaTime));
    Input.SetAxis("Horizontal", 0);
}

void Frames(int count) {
    for (int i = 0; i < count; i++) {
        Engine.Frame();
        // Flags and state are compared as strings after every frame, so a flag that flips and
        // flips back during one hold prints both changes; a name seen for the first time is stored
        // without a line.
        Dictionary<string, string> now = RoomManager.Instance.Flags.ToDictionary(f => f.Key, f => f.Value.ToString());
        now["State"] = RoomManager.Instance.State.ToString();
        foreach (var (name, value) in now) {
            if (seen.TryGetValue(name, out string was) && was != value) Say($"RoomManager: {name} = {value}");
            seen[name] = value;
        }
    }
}

void Look() {
    Transform player = room["Player"].transform;
    Text tooltip = room["Tooltip"].GetComponent<Text>();
    Say($"look: player at x {player.position.x:0.00} facing {(player.localScale.x < 0 ? "right" : "left")}; "
        + $"fade alpha {room["Fade"].GetComponent<Image>().color.a:0.00}; tooltip alpha {tooltip.color.a:0.00} \"{tooltip.text}\"");
    Say("look: lights " + string.Join(", ", new[] { "Lamp", "Spotlight", "CandleLight", "Candles" }
        .Select(name => $"{name} {room[name].GetComponent<Light>().intensity:0.00}")));
    Say("look: rooms " + string.Join(", ", new[] { "Hall", "Chapel", "Yard", "Sky" }
        .Select(name => $"{name} {room[name].transform.localScale.x:0.00}")));
    Say("look: props " + string.Join(", ", new[] { "FirstStag", "SecondStag", "Apple" }
        .Select(name => $"{name} ({room[name].transform.position.x:0.00}, {room[name].transform.position.y:0.00})"))
        + $"; credits at y {room["Credits"].GetComponent<RectTransform>().anchoredPosition.y:0}");
}

void Say(string text) => Console.WriteLine($"[{Time.time,7:0.00}] {text}");

using System;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class OpeningTest {
    static AudioSource Source(GameObject parent, string name) {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        var source = child.AddComponent<AudioSource>();
        source.clip = new AudioClip { name = name, length = 1 };
        return source;
    }

    [Fact]
    public void FadesFromBlackThenRingsThePhone() {
        Engine.Reset();
        Console.SetOut(new StringWriter());
        var manager = new GameObject("RoomManager").AddComponent<RoomManager>();
        manager.Tooltip = new GameObject("Tooltip").AddComponent<Text>();
        manager.FadeImage = new GameObject("Fade").AddComponent<Image>();
        manager.FadeImage.color = new Color(0, 0, 0, 1);
        var go = new GameObject("SoundManager");
        var sound = go.AddComponent<SoundManager>();
        sound.MovingScenerySoundSource = Source(go, "MovingScenery");
        sound.phoneSoundSource = Source(go, "phone ring");
        sound.stagDeathThemeSource = Source(go, "stag death theme");
        sound.stagEatingAudioSource = Source(go, "stag eating loop");
        sound.mainThemeSnapShot = new AudioMixerSnapshot { name = "Main" };

        Engine.Run(3);
        Assert.Equal(1, manager.FadeImage.color.a);
        Assert.True(manager.Flags["OpeningFade"]);
        Engine.Run(0.5f);
        Assert.InRange(manager.FadeImage.color.a, 0.8f, 0.9f);
        Assert.False(manager.Flags["OpeningFade"]);
        Engine.Run(sound.TimeFromStartToRing - 0.1f);
        Assert.False(sound.phoneSoundSource.isPlaying);
        Engine.Run(0.1f);
        Assert.True(sound.phoneSoundSource.isPlaying);
        Assert.True(manager.Flags["PhoneRinging"]);
    }
}

// Stand-in for 2D Toolkit (tk2d): sprites named in place of art, and sprite animation clips that advance
// frame by frame with the engine's loop, raising frame events and completion.
using System;
using System.Linq;
using UnityEngine;

public class tk2dSpriteDefinition {
    public string name = "";
}

public class tk2dSprite : MonoBehaviour {
    public tk2dSpriteDefinition CurrentSprite = new tk2dSpriteDefinition();

    public void SetSprite(string spriteName) {
        CurrentSprite = new tk2dSpriteDefinition { name = spriteName };
        Engine.Settle(this, "sprite " + spriteName);
    }
}

public class tk2dSpriteAnimationFrame {
    public int eventInt;
}

public class tk2dSpriteAnimationClip {
    public enum WrapMode { Loop, Once }

    public string name;
    public float fps = 10;
    public WrapMode wrapMode;
    public tk2dSpriteAnimationFrame[] frames;

    public tk2dSpriteAnimationFrame GetFrame(int frame) => frames[frame];
}

public class tk2dSpriteAnimator : MonoBehaviour {
    /// <summary>The clips this animator can play, as its animation library holds them.</summary>
    public tk2dSpriteAnimationClip[] Clips;

    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

    tk2dSpriteAnimationClip clip;
    bool playing;
    int plays, reached;
    float clipTime;

    public int CurrentFrame { get; private set; }

    public bool IsPlaying(string name) => playing && clip.name == name;

    /// <summary>Starts the clip at frame 0, unless it is playing already.</summary>
    public void Play(string name) {
        if (IsPlaying(name)) return;
        clip = Clips.First(c => c.name == name);
        playing = true;
        plays++;
        reached = -1;
        clipTime = 0;
        CurrentFrame = 0;
        Engine.Show(this, "clip " + name);
    }

    public void Stop() => playing = false;

    internal void Advance(float deltaTime) {
        if (!playing) return;
        int play = plays;
        clipTime += deltaTime;
        int due = (int)(clipTime * clip.fps + 1e-3f);
        while (reached < due) {
            reached++;
            if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && reached >= clip.frames.Length) {
                playing = false;
                AnimationCompleted?.Invoke(this, clip);
                return;
            }
            CurrentFrame = reached % clip.frames.Length;
            if (clip.frames[CurrentFrame].eventInt != 0) {
                AnimationEventTriggered?.Invoke(this, clip, CurrentFrame);
                if (play != plays || !playing) return;
            }
        }
    }
}

/*
 * Serializable pairing of a flag name with a sprite name.
 */
using System;

[System.Serializable]
public class SpriteSwapRule {
    public string IsFlagSet;
    public string SpriteName;
}

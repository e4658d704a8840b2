/*
 * Plain serializable records with no behaviour beyond Match: a resolution override that matches
 * one exact screen size, per-character font data, and kerning-pair data.
 */
using System;
using UnityEngine;

[System.Serializable]
public class tk2dCameraResolutionOverride
{
    public int width;
    public int height;
    public float scale;

    /// <summary>
    /// Both dimensions must be equal exactly, so an override for 1024 x 768 does not match 1024 x
    /// 769.
    /// </summary>
    public bool Match(int pixelWidth, int pixelHeight) {
        return pixelWidth == width && pixelHeight == height;
    }
}

// Data on a single font character
[System.Serializable]
public class tk2dFontChar
{

    public Vector3 p0, p1;
    public Vector3 uv0, uv1;
    public bool flipped;

    public Vector2[] gradientUv;
    public float advance;
}

// Data on a kerning pair
[System.Serializable]
public class tk2dFontKerning
{

    public int c0, c1;
    public float amount;
}

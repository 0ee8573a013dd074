/*
 * Stores the iTween settings for a panel's show or hide animation as a ScriptableObject asset,
 * with one parameter set for the background and one for the foreground. Each effect (colour, move,
 * scale, rotation) has an enable flag, a time, a delay, an ease type and a switch to ignore time
 * scale. Panel hands the asset to PanelAnimationApplier.
 */
using UnityEngine;
using System;

public class PanelAnimation : ScriptableObject
{
    public PanelAnimationParameters Background;
    public PanelAnimationParameters Foreground;
}

[Serializable]
public class PanelAnimationParameters
{
    public bool EnableColor = false;
    public Color ColorFrom = new Color(1F, 1F, 1F, 1F);
    public Color ColorTo = new Color(1F, 1F, 1F, 1F);
    /// <summary>
    /// Zero time, zero delay and linear easing are the defaults for any effect left unset.
    /// </summary>
    public float ColorTime = 0F;
    public float ColorDelay = 0F;
    public iTween.EaseType ColorEaseType = iTween.EaseType.linear;
    public bool ColorIgnoreTimeScale = false;
    public bool ColorRecursively = false;

    public bool EnableMove = false;
    public Vector3 MoveFrom = new Vector3();
    public Vector3 MoveTo = new Vector3();
    public float MoveTime = 0F;
    public float MoveDelay = 0F;
    public iTween.EaseType MoveEaseType = iTween.EaseType.linear;
    public bool MoveIgnoreTimeScale = false;

    public bool EnableScale = false;
    public Vector3 ScaleFrom = new Vector3();
    public Vector3 ScaleTo = new Vector3();
    public float ScaleTime = 0F;
    public float ScaleDelay = 0F;
    public iTween.EaseType ScaleEaseType = iTween.EaseType.linear;
    public bool ScaleIgnoreTimeScale = false;

    public bool EnableRotation = false;
    /// <summary>
    /// Rotation takes a single amount instead of from and to values.
    /// </summary>
    public Vector3 RotationAmount = new Vector3();
    public float RotationTime = 0F;
    public float RotationDelay = 0F;
    public iTween.EaseType RotationEaseType = iTween.EaseType.linear;
    public bool RotationIgnoreTimeScale = false;
}

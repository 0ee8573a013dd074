/*
 * Tweens the object's alpha to Alpha over Time seconds, starting after Delay, each time it is
 * enabled. A tk2d sprite is faded from its current alpha through valueupdate, which rewrites only
 * the alpha of the sprite color. Objects without a tk2d sprite use iTween's own fade instead.
 */
using UnityEngine;

public class Fade : MonoBehaviour {
    //どのくらいの時間が経過した後にフェードを開始するか
    public float Delay =0;
    /// <summary>
    /// Target alpha. A sprite starts from whatever alpha it has when enabled, so a sprite that is
    /// already faded keeps going from there.
    /// </summary>
    public float Alpha = 1.0f;
    public float Time = 2.0f;
    //フェードは内部的にiTween.FadeToを使用
    void OnEnable()
    {
        var sprite = GetComponent< tk2dBaseSprite >();

        if ( sprite != null )
        {
            iTween.ValueTo(
                base.gameObject,
                iTween.Hash (
                    "from", sprite.color.a,
                    "to", Alpha,
                    "onupdate", "valueupdate",
                    "time", Time,
                    "delay", Delay ));
        }
        else
        {
            iTween.FadeTo(
                base.gameObject,
                iTween.Hash(
                    "alpha", Alpha,
                    "time", Time,
                    "delay", Delay ));
        }
    }

    void valueupdate(float value) {
        var color = GetComponent<tk2dBaseSprite>().color;
        color.a = value;
        GetComponent<tk2dBaseSprite>().color = color;
    }
}

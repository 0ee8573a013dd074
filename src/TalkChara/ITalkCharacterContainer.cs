/*
 * Container contract that reports its right and left edges as float values.
 */
using UnityEngine;

namespace President.TalkChara
{
    public interface ITalkCharacterContainer
    {
        float GetRightEdge();
        float GetLeftEdge();
    }
}

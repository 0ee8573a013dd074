/*
 * Attribute for multiplayer actions that carries one flag, hasDecresingResouce, which is false
 * when not given.
 */
namespace President.Models
{
    using System;

    public class MultiPlayActionAttribute : Attribute
    {
        public bool hasDecresingResouce;

        public MultiPlayActionAttribute(bool hasDecresingResouce = false)
        {
            this.hasDecresingResouce = hasDecresingResouce;
        }
    }
}

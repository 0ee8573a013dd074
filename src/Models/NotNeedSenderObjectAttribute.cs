/*
 * Marker attribute with no members, applied to action classes as a flag.
 */
namespace President.Models
{
    using System;

    public class NotNeedSenderObjectAttribute : Attribute
    {
    }
}

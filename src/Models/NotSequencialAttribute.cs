namespace President.Models
{
    using System;

    /// <summary>
    /// オフラインプレイで再生する必要のないActionにつけるAttribute
    /// </summary>
    public class NotSequencialAttribute : Attribute
    {

    }
}

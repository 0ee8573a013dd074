/*
 * Declares an exception type that carries only a message, passed to the base Exception.
 */
using System;

namespace President
{
    public class InvalidReferenceException : Exception
    {
        public InvalidReferenceException(string msg)
            : base(msg)
        { }
    }
}

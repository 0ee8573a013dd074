/*
 * Attribute that stores the integer given to it, such as 3 or 105 on action classes, in number.
 */
namespace President
{
    using System;

    /// <summary>
    /// バージョン番号のアクセッサ
    /// </summary>
    public class VersionAttribute : Attribute
    {
        public int number;

        public VersionAttribute(int version)
        {
            number = version;
        }
    }
}

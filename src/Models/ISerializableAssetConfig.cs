/*
 * Declares a lookup that turns a name into a path string.
 */
using UnityEngine;

namespace President.Models
{
    public interface ISerializableAssetConfig
    {
        string GetPath(string name);
    }
}

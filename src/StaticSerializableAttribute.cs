/*
 * Declares a marker attribute with no members, which has meaning only for code that looks for it
 * by reflection.
 */
using UnityEngine;
using System;
using MiniJSON;

namespace President {
  public class StaticSerializableAttribute : Attribute {
  }
}

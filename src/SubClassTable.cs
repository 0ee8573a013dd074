/*
 * Maps labels to classes by reflection. Types marked with SubClassAttribute are indexed by their
 * label, and types marked with SuperClassAttribute by their target enum type. Each table is built
 * on first use by scanning the executing assembly, then kept for the rest of the run. The
 * attribute overload of GetClass logs a missing label and returns null, unless validation is
 * enabled, in which case it rethrows.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

namespace President {
  public class SubClassTable {
    private static Dictionary<object, Type> table;
    private static Dictionary<Type, Type> superTable;

    public static Type GetClass(SuperClassAttribute attr, object label) {
      try {
        return GetClass(attr.targetEnum, label);
      }
      catch(Exception e) {
        if(ValidationContext.enabled) {
          throw e;
        }

        ExceptionDebugger.DetectUnsupportedException(e);

        Debug.LogError("label: " + label + " not found on " + attr.targetEnum + "," + e);
      }
      return null;
    }

    /// <summary>
    /// The lookup uses the label alone. Boxed enum values compare by type as well as value, so
    /// equal numbers from different enums are different keys.
    /// </summary>
    public static Type GetClass(Type targetEnum, object label) {
      if(table == null) {
        table = GenerateSubClasses();
      }
      // A label with no class throws KeyNotFoundException, which the attribute overload catches.
      return table[label];
    }

    public static IEnumerable<Type> GetClasses(Type targetEnum) {
      if(table == null) {
        table = GenerateSubClasses();
      }

      // Filters by the label's runtime type, so only classes whose label is a value of targetEnum
      // are yielded.
      foreach(var kv in table) {
        if (kv.Key.GetType() == targetEnum) {
          yield return kv.Value;
        }
      }
    }

    public static Type GetSuperClass(Type targetEnum) {
      if(superTable == null) {
        superTable = GenerateSuperClasses();
      }
      // An enum type with no SuperClassAttribute type throws KeyNotFoundException.
      return superTable[targetEnum];
    }

    public static IEnumerable<Assembly> GetTargetAssemblies() {
      yield return Assembly.GetExecutingAssembly();
    }

    public static Dictionary<Type,Type> GenerateSuperClasses() {
      var table = new Dictionary<Type,Type>();

      foreach(var asm in GetTargetAssemblies()) {
        foreach(var type in asm.GetTypes()) {
          var attr = (SuperClassAttribute)(type.GetCustomAttributes(typeof(SuperClassAttribute), false)).FirstOrDefault();
          if(attr != null) {
            // If two types name the same target enum, the one later in GetTypes order replaces the
            // earlier.
            table[attr.targetEnum] = type;
          }
        }
      }
      return table;
    }

    public static Dictionary<object, Type> GenerateSubClasses() {
      var table = new Dictionary<object, Type>();

      var asm = Assembly.GetExecutingAssembly();
      foreach(var type in asm.GetTypes()) {
        var attr = (SubClassAttribute)(type.GetCustomAttributes(typeof(SubClassAttribute), false)).FirstOrDefault();
        if(attr != null) {
          // A repeated label likewise keeps whichever type comes last in GetTypes order.
          table[attr.label] = type;
        }
      }
      return table;
    }
  }
}

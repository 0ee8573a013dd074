/*
 * Converts between JSON text and typed objects in two stages. MiniJSON parses or writes a generic
 * tree, and ObjSerializer maps that tree to or from the requested type, with the optional context
 * passed through.
 */
using UnityEngine;
using System;
using MiniJSON;

namespace President {
  public class JSONSerializer {
    public T Deserialize<T>(string str, SerializationContext context = null) {
      return (T)Deserialize(typeof(T), str, context);
    }

    public object Deserialize(Type type, string str, SerializationContext context = null) {
      var obj = Json.Deserialize(str);

      return ObjSerializer.Deserialize(type, new DeserializationRoot(obj), context);
    }

    public string Serialize(object obj, SerializationContext context = null) {
      var ret = ObjSerializer.Serialize(obj, context);

      return Json.Serialize(ret);
    }
  }
}

/*
 * Converts between MessagePack bytes and typed objects, with ObjSerializer mapping the decoded
 * tree to or from the requested type.
 */
using System;

namespace President {
  public class MsgPackSerializer {
    public T Deserialize<T>(byte[] buffer) {
      return (T)Deserialize(typeof(T), buffer);
    }

    public object Deserialize(Type type, byte[] buffer) {
      // Once native plugins are initialized, the buffer is decoded into a disposable object that
      // goes straight to ObjSerializer. Otherwise the managed decoder's result is wrapped in a
      // DeserializationRoot.
      if (NativePlugins.initialized) {
        using (var obj = MsgPack.DeserializeAsPureObject(buffer))
          return ObjSerializer.Deserialize(type, obj);
      }
      var root = new DeserializationRoot(MsgPack.Deserialize(buffer));
      return ObjSerializer.Deserialize(type, root);
    }

    public byte[] Serialize(object obj) {
      var ret = ObjSerializer.Serialize(obj);

      return MsgPack.Serialize(ret);
    }
  }
}

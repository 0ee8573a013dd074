/*
 * Reads a tree of values held by native code through a stack that tracks the value currently being
 * read. NativePureObjectRoot keeps a fixed stack of NativePureObject wrappers. Its query
 * properties all answer for the top entry, and Push, TryPush, EachDic and EachList step into child
 * values, which callers leave again with Pop. NativePureObject wraps a native handle and forwards
 * each query to an internal-call function; a dictionary value also builds a map handle when it is
 * constructed and passes it into key lookups. OnInitialized must supply the root and unpacker
 * handles before any query, and Dispose releases the unpacker handle.
 */
using System;
using System.Runtime.CompilerServices;

namespace President {
public partial class NativePureObjectRoot : IDeserializationRoot {
   
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern void Initialize(byte[] buffer);

    /// <summary>
    /// Unpacker handle passed to string, key and dictionary-map calls; it is zero again after
    /// Dispose.
    /// </summary>
    public IntPtr unpackerHandle;

    /// <summary>
    /// Holds at most 255 entries; a 256th Push indexes past the end and throws
    /// IndexOutOfRangeException.
    /// </summary>
    NativePureObject[] m_stack = new NativePureObject[255];

    /// <summary>
    /// -1 means empty, so current throws IndexOutOfRangeException until OnInitialized pushes the
    /// root value.
    /// </summary>
    int m_stackIndex = -1;

    /// <summary>
    /// Top of the stack, read by every query property below, so they all answer for the most
    /// recently pushed value.
    /// </summary>
    NativePureObject current {
        get {
            return m_stack[m_stackIndex];
        }
    }

    void Push(NativePureObject obj) {
        // Pre-increments, so the first push lands at index 0 and the index always points at the
        // top entry.
        m_stack [++m_stackIndex] = obj;
    }

    public void Pop() {
        // Only moves the index; the slot keeps its old wrapper until the next Push overwrites it.
        // Each Push, and each TryPush that returns true, needs exactly one matching Pop, and
        // nothing stops the index going below -1.
        m_stackIndex--;
    }

    public bool isNull {
        get { return current.isNull; }
    }

    public bool isString {
        get { return current.isString; }
    }

    public bool isNumber {
        get { return current.isNumber; }
    }

    public bool isList {
        get { return current.isList; }
    }

    public bool isDictionary {
        get { return current.isDictionary; }
    }

    public int listCount {
        get { return current.listCount; }
    }

    public int dictionaryCount {
        get { return current.dictionaryCount; }
    }

    public string stringValue {
        get { return current.stringValue; }
    }

    public object rawValue {
        get { return current.rawValue; }
    }

    public int intValue {
        get {
            return current.intValue;
        }
    }

    public long longValue {
        get {
            return current.longValue;
        }
    }

    public float floatValue {
        get {
            return current.floatValue;
        }
    }

    public double doubleValue {
        get {
            return current.doubleValue;
        }
    }

    public bool boolValue {
        get {
            return current.boolValue;
        }
    }

    /// <summary>
    /// Returns this so a caller can chain a query on the child, as in root.Push(key).intValue, and
    /// then call Pop.
    /// </summary>
    public IDeserializationRoot Push(DicKey key) {
        Push(current [key]);
        return this;
    }

    public IDeserializationRoot Push(int key) {
        Push(current [key]);
        return this;
    }

    /// <summary>
    /// Unlike Push, this leaves the stack unchanged when the key is absent, so the caller should
    /// Pop only after a true result.
    /// </summary>
    public bool TryPush(DicKey key) {
        NativePureObject value;
        if (current.TryGetValue(key, out value)) {
            Push(value);
            return true;
        }
        return false;
    }

    public bool ContainsKey(DicKey key) {
        return current.ContainsKey(key);
    }
    
    public void EachDic(Action<string> callback) {
        var obj = current;
        // The count is read once. The loop's current.handle matches obj only while the callback
        // leaves the stack as deep as it found it.
        int i, n = NativePureObject.pure_object_dictionary_count(obj.handle);
        for(i = 0; i < n; ++i) {
            var key = NativePureObject.pure_object_dictionary_get_key(unpackerHandle, current.handle, i);
            // Each entry gets a fresh wrapper, so a value that is itself a dictionary builds its
            // own map in the constructor.
            var nextObj = new NativePureObject(NativePureObject.pure_object_dictionary_get_value(current.handle, i), this);
            Push(nextObj);
            // Inside the callback, queries answer for the value stored under key. For a dictionary
            // of 2 entries the callback runs twice, each time with the stack one level deeper, and
            // the depth is restored after each call.
            callback(key);
            Pop();
        }
    }

    /// <summary>
    /// Visits each list element the same way EachDic visits entries, but passes no key, so callers
    /// tell elements apart only by visiting order.
    /// </summary>
    public void EachList(Action callback) {
        var obj = current;
        int i, n = NativePureObject.pure_object_list_count(obj.handle);
        for(i = 0; i < n; ++i) {
            var nextObj = new NativePureObject(NativePureObject.pure_object_list_get(current.handle, i), this);
            Push(nextObj);
            callback();
            Pop();
        }
    }

    public void OnInitialized(IntPtr handle, IntPtr unpackerHandle) {
        // Assigned before the root wrapper is built, because the NativePureObject constructor
        // reads root.unpackerHandle when the root value is a dictionary.
        this.unpackerHandle = unpackerHandle;
        Push(new NativePureObject(handle, this));
    }
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public static extern void Destroy (System.IntPtr handle);
}

public partial class NativePureObjectRoot : System.IDisposable {

    public NativePureObjectRoot() {
    }

    /// <summary>
    /// The parameterless constructor skips Initialize, so the stack stays empty until OnInitialized
    /// runs.
    /// </summary>
    public NativePureObjectRoot(byte[] buffer) {
        Initialize(buffer);
    }

    /// <summary>
    /// Explicit implementation, so it is reachable only through IDisposable, for example a using
    /// block. Zeroing the handle turns a second call into a no-op; the stacked wrappers are left in
    /// place.
    /// </summary>
    void IDisposable.Dispose() {
        if(unpackerHandle != IntPtr.Zero) {
            Destroy(unpackerHandle);
            unpackerHandle = IntPtr.Zero;
        }
    }
}

public partial struct NativePureObject {
                
    [MethodImpl(MethodImplOptions.InternalCall)]
    public extern static IntPtr pure_object_dictionary_init(IntPtr handle, IntPtr rootHandle);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public extern static bool pure_object_is_null (IntPtr handle);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public extern static bool pure_object_is_string (IntPtr handle);

    [MethodImpl(MethodImplOptions.InternalCall)]
    public extern static bool pure_object_is_number (IntPtr handle);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public extern static bool pure_object_is_list (IntPtr handle);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public extern static bool pure_object_is_dictionary (IntPtr handle);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public extern static int pure_object_list_count (IntPtr handle);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public extern static int pure_object_dictionary_count (IntPtr handle);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public extern static string pure_object_string_value (IntPtr _handle, IntPtr handle);

    [MethodImpl(MethodImplOptions.InternalCall)]
    public extern static string pure_object_value (IntPtr _handle, IntPtr handle);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public extern static int pure_object_int_value (IntPtr handle);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public extern static long pure_object_long_value (IntPtr handle);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public extern static float pure_object_float_value (IntPtr handle);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public extern static double pure_object_double_value (IntPtr handle);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public extern static bool pure_object_bool_value (IntPtr handle);

    [MethodImpl(MethodImplOptions.InternalCall)]
    public extern static IntPtr pure_object_dictionary_get (IntPtr handle, byte[] key, IntPtr map);

    [MethodImpl(MethodImplOptions.InternalCall)]
    public extern static IntPtr pure_object_list_get (IntPtr handle, int key);

    [MethodImpl(MethodImplOptions.InternalCall)]
    public extern static bool pure_object_dictionary_contains_key (IntPtr handle, byte[] key, IntPtr map);

    [MethodImpl(MethodImplOptions.InternalCall)]
    public extern static bool pure_object_dictionary_try_get_value (IntPtr handle, byte[] key, IntPtr map, out IntPtr obj);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public extern static string pure_object_dictionary_get_key(IntPtr _handle, IntPtr handle, int index );

    [MethodImpl(MethodImplOptions.InternalCall)]
    public extern static IntPtr pure_object_dictionary_get_value(IntPtr handle, int index );
    
    /// <summary>
    /// A zero handle skips the native type check, so m_map stays zero; a map is built only for
    /// dictionary values.
    /// </summary>
    public NativePureObject(IntPtr handle, NativePureObjectRoot root) {
        m_root = root;
        this.m_handle = handle;
        m_map = IntPtr.Zero;

        if(m_handle != IntPtr.Zero && pure_object_is_dictionary(m_handle)) {
            m_map = pure_object_dictionary_init(m_handle, root.unpackerHandle);
        }
    }

    private IntPtr m_handle;
    /// <summary>
    /// Lookup map for a dictionary value and zero otherwise; passed to the dictionary get, contains
    /// and try-get calls.
    /// </summary>
    private IntPtr m_map;
    /// <summary>
    /// Supplies the unpacker handle for string reads, and is handed to the child wrappers the
    /// indexers create.
    /// </summary>
    private NativePureObjectRoot m_root;
}

public partial struct NativePureObject {

    public IntPtr handle { 
        get {
            return m_handle;
        } 
    }

    public bool isNull {
        get {
            return pure_object_is_null (m_handle);
        }
    }

    public bool isString {
        get {
            return pure_object_is_string (m_handle);
        }
    }

    public bool isNumber {
        get {
            return pure_object_is_number (m_handle);
        }
    }

    public bool isList {
        get {
            return pure_object_is_list (m_handle);
        }
    }

    public bool isDictionary {
        get {
            return pure_object_is_dictionary (m_handle);
        }
    }

    public int listCount {
        get {
            return pure_object_list_count (m_handle);
        }
    }

    public int dictionaryCount {
        get {
            return pure_object_dictionary_count (m_handle);
        }
    }
    
    /// <summary>
    /// String reads need the unpacker handle as well as the value handle, unlike the numeric and
    /// bool reads.
    /// </summary>
    public string stringValue {
        get {
            return pure_object_string_value (m_root.unpackerHandle, m_handle);
        }
    }

    public object rawValue {
        get {
            return pure_object_value (m_root.unpackerHandle, m_handle);
        }
    }

    public int intValue {
        get {
            return pure_object_int_value (m_handle);
        }
    }

    public long longValue {
        get {
            return pure_object_long_value (m_handle);
        }
    }

    public float floatValue {
        get {
            return pure_object_float_value (m_handle);
        }
    }
    
    public double doubleValue {
        get {
            return pure_object_double_value (m_handle);
        }
    }

    public bool boolValue {
        get {
            return pure_object_bool_value (m_handle);
        }
    }

    public NativePureObject this [DicKey key] {
        get {
            // The key goes in as its UTF-8 bytes together with this value's map, and the child
            // wrapper shares the same root.
            return new NativePureObject(pure_object_dictionary_get(m_handle, key.utf8Bytes, m_map), m_root);
        }
    }

    public NativePureObject this [int key] {
        get {
            // The list index is passed through unchanged, and the child shares this value's root.
            return new NativePureObject(pure_object_list_get(m_handle, key), m_root);
        }
    }

    public bool ContainsKey(DicKey key) {
        return pure_object_dictionary_contains_key(m_handle, key.utf8Bytes, m_map);
    }
}

}

namespace President {

public partial struct NativePureObject {

    /// <summary>
    /// Looks the key up in the native map; value wraps the found child.
    /// </summary>
    public bool TryGetValue(DicKey key, out NativePureObject value) {
        System.IntPtr obj;
        if (pure_object_dictionary_try_get_value(m_handle, key.utf8Bytes, m_map, out obj)) {
            value = new NativePureObject(obj, m_root);
            return true;
        }
        value = default(NativePureObject);
        return false;
    }
}

}

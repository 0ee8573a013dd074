/*
 * A shared version counter invalidates every CachedValue at once. SetValue stamps the current
 * version, and hasValidValue holds until the next Update call. A value that was never set starts
 * at -1 and so is invalid.
 */
namespace President
{
    public class CachedValueManager
    {
        public static CachedValueManager defaultManager = new CachedValueManager();
        public int version { get; private set; }
        public void Update()
        {
            ++this.version;
        }
    }

    public class CachedValue<T>
    {
        private T m_value;
        private int m_version = -1;

        public bool hasValidValue { get { return m_version == CachedValueManager.defaultManager.version; } }

        public T GetValue()
        {
            return m_value;
        }

        public T SetValue(T value)
        {
            m_version = CachedValueManager.defaultManager.version;
            return m_value = value;
        }
    }
}

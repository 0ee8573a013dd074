namespace President
{
	/// <summary>
	/// A typed weak reference whose target can be read and set (System.WeakReference&lt;T&gt; has
	/// neither Target nor IsAlive).
	/// </summary>
	public class WeakReference<T> where T : class
	{
		readonly System.WeakReference m_reference;

		public WeakReference(T target)
		{
			m_reference = new System.WeakReference(target);
		}

		public T Target
		{
			get { return m_reference.Target as T; }
			set { m_reference.Target = value; }
		}

		public bool IsAlive
		{
			get { return m_reference.IsAlive; }
		}
	}
}

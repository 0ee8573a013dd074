using UnityEngine;

/// <summary>
/// Singleton of a scene component (President.Singleton&lt;T&gt; is the plain-object one). I (also
/// Instance, GetInstance()) is the component that woke first, else the one found in the scene,
/// else null: nothing creates it. Initialize runs once per instance, on Awake or on the first
/// lookup that finds it, whichever comes first.
/// Files outside the President namespace also name plain singletons through this name (for
/// example Singleton&lt;PurchaseListManager&gt;); for a T that is not a Unity object, I is the
/// instance of President.Singleton&lt;T&gt;, so both names give the same object.
/// </summary>
public abstract class Singleton<T> : MonoBehaviour where T : class
{
	static T s_instance;
	bool m_initialized;

	public static T I
	{
		get { return Instance; }
	}

	public static T Instance
	{
		get
		{
			if (!IsAlive())
			{
				if (typeof(Object).IsAssignableFrom(typeof(T)))
				{
					s_instance = FindObjectOfType(typeof(T)) as T;
					var component = s_instance as Singleton<T>;
					if (component != null)
					{
						component.InitializeOnce();
					}
				}
				else
				{
					// Not kept here, so a President.Singleton<T>.Reset is seen through this name too.
					return typeof(President.Singleton<>).MakeGenericType(typeof(T))
						.GetProperty("Instance").GetValue(null, null) as T;
				}
			}
			return s_instance;
		}
	}

	public static T GetInstance()
	{
		return Instance;
	}

	/// <summary>
	/// The instance is there and, for a scene component, not destroyed (a scene loaded since
	/// holds its own).
	/// </summary>
	static bool IsAlive()
	{
		return s_instance != null && (!(s_instance is Object) || (Object)(object)s_instance != null);
	}

	protected virtual void Awake()
	{
		if (!IsAlive())
		{
			s_instance = this as T;
		}
		InitializeOnce();
	}

	protected virtual void Initialize()
	{
	}

	void InitializeOnce()
	{
		if (!m_initialized)
		{
			m_initialized = true;
			Initialize();
		}
	}
}

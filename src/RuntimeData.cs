/// <summary>
/// Data kept only while the game runs. A property setter calls OnPropertyChanged, which tells the
/// listeners the property name with its old and new value.
/// </summary>
public class RuntimeData
{
	public event System.Action<string, object, object> PropertyChanged;

	protected void OnPropertyChanged(string propertyName, object oldValue, object newValue)
	{
		if (PropertyChanged != null)
		{
			PropertyChanged(propertyName, oldValue, newValue);
		}
	}
}

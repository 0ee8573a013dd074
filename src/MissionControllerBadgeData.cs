/// <summary>
/// Badge count that raises a change notification with old and new values on every assignment.
/// </summary>
public class MissionControllerBadgeData : RuntimeData
{
    private int oldValue;

    public int Count
    {
        set { OnPropertyChanged("Count", oldValue, value); oldValue = value; }
        get { return oldValue; }
    }

}

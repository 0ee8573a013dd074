/// <summary>
/// Where an install came from (the install referrer the device reports), as INative answers it.
/// </summary>
public class UserFromAttributeData
{
}

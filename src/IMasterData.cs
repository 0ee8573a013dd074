/// <summary>
/// A row of a master table: MasterData&lt;T&gt; keys its rows by ID.
/// </summary>
public interface IMasterData
{
	int ID { get; }
}

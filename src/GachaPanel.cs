using President;

/// <summary>
/// The panel over the gacha (roulette) screen, driven by the GachaManager that runs it.
/// </summary>
public class GachaPanel : BasicPanel
{
	public GachaManager manager { get; private set; }

	public void Setup(GachaManager manager)
	{
		this.manager = manager;
	}
}

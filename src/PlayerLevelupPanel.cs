using President;
using President.TalkChara;
using President.ViewModels;
using UnityEngine;

/// <summary>
/// The city's level-up screen, with the character who announces it. Closing the screen (its
/// view model's close) hides it.
/// </summary>
public class PlayerLevelupPanel : BasicPanel
{
	[SerializeField]
	private Transform m_characterRoot;

	private Character m_character;

	public PlayerLevelupViewModel viewModel { get; private set; }

	public void Setup(PlayerLevelupViewModel vm, Character character)
	{
		viewModel = vm;
		vm.OnRequestClose += Hide;
		m_character = character;
		if (character != null && m_characterRoot != null)
		{
			character.transform.Setup(m_characterRoot, Vector3.zero);
		}
	}
}

using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// Scrolls the texture of the building's area effect: each frame texOffset moves by texScroll
	/// times the frame time, and the effect's materials are drawn from that offset.
	/// </summary>
	[RequireComponent(typeof(AreaEffectController))]
	public class AreaEffectAnimator : MonoBehaviour
	{
		private AreaEffectController m_controller;

		private void Update()
		{
			if (m_controller == null)
			{
				m_controller = GetComponent<AreaEffectController>();
				if (m_controller == null)
				{
					return;
				}
			}
			if (!m_controller.enableEffect)
			{
				return;
			}
			m_controller.texOffset = m_controller.texOffset + m_controller.texScroll * Time.deltaTime;
			foreach (var effect in m_controller.effects)
			{
				foreach (var renderer in effect.GetComponentsInChildren<Renderer>())
				{
					renderer.material.mainTextureOffset = m_controller.texOffset;
				}
			}
		}
	}
}

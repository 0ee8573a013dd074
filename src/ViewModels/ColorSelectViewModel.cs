/*
 * Represents one selectable colour icon. It reports as selected when its colorIndex equals the
 * parent's selectedColorIndex, and as loading while it has no material. OnSelect passes the icon
 * to OnSelectIcon, which VisitorSettingViewModel points at its own handler.
 */
using System;
using UnityEngine;

namespace President.ViewModels
{
	public class ColorSelectViewModel : ViewModel
	{
		public Action<ColorSelectViewModel>		OnSelectIcon;
		private int m_colorIndex;
		private Material	m_iconMaterial;

		private VisitorSettingViewModel	m_parent;
		
		public ColorSelectViewModel(VisitorSettingViewModel parent, int colorIndex)
		{
			m_parent = parent;
			m_colorIndex = colorIndex;
		}

		public int colorIndex
		{
			get
			{
				return m_colorIndex;
			}
		}

		public Material iconMaterial
		{
			get
			{
				return m_iconMaterial;
			}
			set
			{
				m_iconMaterial = value;
				// SetDirty runs on every assignment, including the null set by DetachMaterials.
				SetDirty();
			}
		}

		private bool iconLoading
		{
			get
			{
				return m_iconMaterial == null;
			}
		}

		private bool selected
		{
			get
			{
				return colorIndex == m_parent.selectedColorIndex;
			}
		}

		void OnSelect()
		{
			if(OnSelectIcon != null)
				OnSelectIcon(this);
		}
	}
}

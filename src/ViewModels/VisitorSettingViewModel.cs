/*
 * Backs the visitor appearance screen and holds the chosen model id and colour index, which start
 * from the session user's passport. It keeps one ColorSelectViewModel and one material per
 * variation. Model switches go through SetPallet or OnTapCharacterType, and colour switches
 * through OnSelectIcon. Both call LoadModel, which sets loading, creates the visitor
 * asynchronously and hands it to OnSetVisitorModel. When a model switch reloads the icons, their
 * materials are detached first and reattached with new textures once the asset holder arrives.
 * Each change rebuilds iconTuples as rows of two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using President.Models;
using President.Models.Defs;


namespace President.ViewModels
{
	public class VisitorSettingViewModel : ViewModel
	{
		const int TUPLE_COUNT = 2;

		public Command OnClose;
		public Command OnNext;

		/// <summary>
		/// This must be assigned before a model finishes loading, because SetVisitorModel calls it
		/// directly.
		/// </summary>
		public Action<Grid.Visitor>	OnSetVisitorModel;

		private int 	m_selectedModelId;

		private int m_selectedColorIndex;
		private readonly string	SHADER_NAME		= "Unlit/Texture";

		private List<ColorSelectTupleViewModel>	 m_iconTuples = new List<ColorSelectTupleViewModel>();
		private List<ColorSelectViewModel>	 m_iconViewModels = new List<ColorSelectViewModel>();
		private List<Material>	m_iconMaterials = new List<Material>();

		public VisitorSettingViewModel()
		{
			m_selectedModelId = Session.current.user.passport.passportId;
			m_selectedColorIndex = Session.current.user.passport.variationNum;
			
			// MaxVariationNum sets how many icons and materials are created at the start.
			for(int i = 0; i < VisitorDef.MaxVariationNum(); i++) {
				var vm = new ColorSelectViewModel(this, i);
				vm.OnSelectIcon = OnSelectIcon;
				m_iconViewModels.Add(vm);
				m_iconMaterials.Add(new Material(Shader.Find(SHADER_NAME)));
			}
		}
		
		public int selectedModelId
		{
			get
			{
				return m_selectedModelId;
			}
		}

		public int selectedColorIndex
		{
			get
			{
				return m_selectedColorIndex;
			}
		}

		public bool	loading { get; set; }

		public List<ColorSelectTupleViewModel>  iconTuples
		{
			get
			{
				return m_iconTuples;
			}
		}


		public void SetPallet(int typeIndex, bool force = false)
		{
			// Passing force reloads the model even when the id is unchanged.
			if(this.m_selectedModelId == typeIndex && !force)
				return;
			
			this.m_selectedModelId = typeIndex;
			// Switching model reloads all icons and keeps the current colour index.
			LoadModel(this.m_selectedModelId, this.m_selectedColorIndex, true);
		}
		
		private void DetachMaterials()
		{
			foreach(var vm in m_iconViewModels)
				vm.iconMaterial = null;
			// Icons lose their materials before loading, so they read as loading until
			// AttachMaterials runs.
			SetColors();
		}

		private void AttachMaterials()
		{
			for(int i = 0; i < m_iconViewModels.Count; i++)
			{
				// Materials pair with view models by index; the constructor creates the same
				// number of each.
				m_iconViewModels[i].iconMaterial = m_iconMaterials[i];
			}
			SetColors();
		}

		public void LoadModel(int modelId, int iconIndex, bool setAllIcon, int timeout=0)
		{
			loading = true;

			VisitorDef def = Def<VisitorDef>.Get(modelId);
			var iconName = VisitorDef.texPath(iconIndex);

			if(setAllIcon)
			{
				DetachMaterials();
			}

			Grid.Visitor.Create(def.modelPath, iconName, (visitor,holder, hasError) => {
				// On error the icons are not reloaded, but the visitor is still handed over and
				// loading ends.
				if(hasError){
					SetVisitorModel(visitor);
					return;
				}
				
				if(setAllIcon)
				{
					for (var i = 0; i < def.variationNum; i++)
					{
						// The material list grows when this model has more variations than
						// materials created so far.
						if (m_iconMaterials.Count <= i)
						{
							m_iconMaterials.Add(new Material(Shader.Find(SHADER_NAME)));
						}
						// Each texture comes from the asset holder at iconPath for its variation
						// index.
						m_iconMaterials[i].mainTexture = holder.LoadAsset<Texture2D>(VisitorDef.iconPath(i));
					}
					AttachMaterials();
				}

				SetVisitorModel(visitor);
			} ,30);
		}

		private void SetVisitorModel(Grid.Visitor model)
		{
			OnSetVisitorModel(model);
			loading = false;
			SetDirty ();
		}
		
		void OnTapCharacterType(GameObject button)
		{
			// The button's GameObject name must be an integer model id, or int.Parse throws.
			int typeIndex = int.Parse(button.name);
			SetPallet(typeIndex);
		}

		void OnSelectIcon(ColorSelectViewModel model)
		{
			// Picking the current colour again does nothing; any other colour reloads only the
			// model and leaves the icons alone.
			if(model.colorIndex == m_selectedColorIndex) return;
			this.m_selectedColorIndex = model.colorIndex;
			LoadModel(this.m_selectedModelId, model.colorIndex, false);
		}

		void SetColors()
		{
			iconTuples.Clear();
			for(int i = 0; i < m_iconViewModels.Count; i += TUPLE_COUNT)
			{
				var tuple = new ColorSelectViewModel[TUPLE_COUNT];
				for(int j = 0; j < TUPLE_COUNT; j++)
				{
					// With an odd count the last tuple's second slot stays null, so 5 icons give 3
					// tuples.
					if(m_iconViewModels.Count() <= i+j) continue;
					tuple[j] = m_iconViewModels[i+j];
				}
				iconTuples.Add(new ColorSelectTupleViewModel(tuple));
			}

			SetDirty();
		}

	}
}

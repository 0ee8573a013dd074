/*
 * Exposes one chat template definition to the view, either the multi set or the social set, chosen
 * once at construction. It provides the whole list, fixed slots 0 to 5, and an array of active
 * flags. Slots beyond the template count read as empty strings.
 */
using UnityEngine;
using System.Linq;

namespace President.ViewModels
{
	/// <summary>チャットテンプレート用ViewModel.</summary>
	public class ChatTemplateViewModel : BasicViewModel
	{
		public ChatTemplateViewModel(bool isMulti)
		{
			m_chat = isMulti ? President.Models.Defs.ChatDef.multi : President.Models.Defs.ChatDef.social;
		}

		/// <summary>ChatDef.</summary>
		public President.Models.Defs.ChatDef template
		{
			get
			{
				return m_chat.Value;
			}
		}

		/// <summary>templates template.</summary>
		public string[] templates
		{
			get
			{
				// Each template entry is converted to string through its explicit cast.
				return m_chat.Value.templates.Select(x => (string)x).ToArray();
			}
		}

		/// <summary>テンプレートを設定できるか.</summary>
		public bool[] actives
		{
			get
			{
				var templates = m_chat.Value.templates;
				// Each read rewrites every entry of the shared array, setting true for indices
				// below the template count; templates past the 32nd get no flag.
				for (int i = 0; i < m_actives.Length; i++)
				{
					m_actives[i] = (i < templates.Length);
				}
				return m_actives;
			}
		}

		/// <summary>template(0).</summary>
		public string template0
		{
			get
			{
				return GetTemplate(0);
			}
		}

		/// <summary>template(1).</summary>
		public string template1
		{
			get
			{
				return GetTemplate(1);
			}
		}

		/// <summary>template(2).</summary>
		public string template2
		{
			get
			{
				return GetTemplate(2);
			}
		}

		/// <summary>template(3).</summary>
		public string template3
		{
			get
			{
				return GetTemplate(3);
			}
		}

		/// <summary>template(4).</summary>
		public string template4
		{
			get
			{
				return GetTemplate(4);
			}
		}

		/// <summary>template(5).</summary>
		public string template5
		{
			get
			{
				return GetTemplate(5);
			}
		}

		/// <summary>テンプレートの数を取得する</summary>
		public int GetNumTemplates()
		{
			return m_chat.Value.templates.Length;
		}

		private string GetTemplate(int num)
		{
			// This local shadows the field and holds the resolved definition.
			var m_chat = this.m_chat.Value;
			if(m_chat.templates.Length > num)
			{
				return m_chat.templates[num].Value;
			}
			else
			{
				return string.Empty;
			}
		}

		private Def<President.Models.Defs.ChatDef>.Ref m_chat;
		/// <summary>
		/// This single buffer is returned by reference, so a caller's copy changes on the next
		/// read.
		/// </summary>
		private bool[] m_actives = new bool[32];
	}
}

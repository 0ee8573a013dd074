/*
 * An instruction list asset stored as JSON under Instructions/, with an optional lang pack
 * reference. Its answers to IInstructionsProvider are fixed: lock every feature, never lock the
 * action sender, and always clean up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using President.Tutorial.Defs;
using President.Models;

namespace President.Tutorial
{
	public class Instructions : SerializableAsset<Instructions>
						  	  , IValidatable
							  , IInstructionsProvider
	{
		[SerializableField("langPack")]
		private SerializableAsset<LangPack>.Ref m_langPack;
		public string langPackName
		{
			get
			{
				return this.m_langPack != null ? this.m_langPack.name : string.Empty;
			}
			set
			{
				// A null or empty value clears the reference, and the getter then returns an empty
				// string.
				if(string.IsNullOrEmpty(value))
				{
					this.m_langPack = null;
				}
				else
				{
					this.m_langPack = new SerializableAsset<LangPack>.Ref(value);
				}
			}
		}
		public LangPack langPack
		{
			get
			{
				return this.m_langPack.value;
			}
		}

		[SerializableField("instructions")]
		private List<TutorialInstruction> m_instructions;
		public List<TutorialInstruction> instructions
		{
			get
			{
				return this.m_instructions;
			}
		}

		[Optional]
		[SerializableField("lockGameUI")]
		private bool m_lockGameUIButtons = true;

		public override string GetPath(string name)
		{
			// A name of intro gives Instructions/intro.json.
			return "Instructions/" + name + ".json";
		}


		public void Validate()
		{
			foreach(var i in this.m_instructions)
			{
			}
		}

		// IInstructions Interface; Properties

		public bool lockGameUIButtons		 { get { return this.m_lockGameUIButtons; } set { m_lockGameUIButtons = value; } }
		public IEnumerable<FeatureType> lockFeatures { get { return this.GetFeatures(); } }
		public bool lockActionSender		 { get { return false; } }
		public bool cleanUpAfterInstructions { get { return true; } }
	}
}

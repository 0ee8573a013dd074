/*
 * Abstract base that holds the serialised feature type shared by the lock and unlock feature
 * instructions.
 */
using President.Models;

namespace President.Tutorial.Defs
{
	public abstract class FeatureInstruction : TutorialInstruction
	{
		[SerializableField("feature")]
		protected FeatureType m_feature;

		protected FeatureInstruction()
		{
		}
	}
}

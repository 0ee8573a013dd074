/*
 * Spotlights a UI element whose marker name is the string form of the configured SpotlightUIType,
 * so an enum member is found only if a TransformMarker bears that exact name; an absent marker
 * gives invalidPosition.
 */
using UnityEngine;


namespace President.Tutorial.Defs
{
    [SubClass(TutorialInstructionType.SPOTLIGHT_ON_UI)]
    [Describe("スポットライト/UI")]
    public class SpotlightOnUI : SpotlightInstruction
    {
        [SerializableField("componentUi")]
        private SpotlightUIType m_componentType;

        public override UnityEngine.Vector2 GetDefaultSize()
        {
            return new Vector2(130, 130);
        }

        public override Vector2 GetPosition()
        {
            if (TransformMarker.Retrieve(m_componentType.ToString()) != null)
            {
				var pos = TransformMarker.Retrieve(m_componentType.ToString()).myTransform.position;
				return pos;
            }else
            {
                return invalidPosition;
            }
        }
    }
    
}

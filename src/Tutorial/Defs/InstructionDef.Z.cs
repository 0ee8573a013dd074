/*
 * Adds and removes highlighted field ranges on the grid during the tutorial.
 * SetFieldRangeInstruction creates a red range at a grid position with a given shape and can make
 * it blink. ClearFieldRangeInstruction destroys the first FieldRange child whose position,
 * truncated to ints, matches its coordinates.
 */
using UnityEngine;
using President.App;
using President.ViewModels;
using President.Models;
using President.Models.Defs;
using President.Views;

using MissionState = President.App.MainStates.MissionState;
using ShopState = President.App.MainStates.ShopState;
using President.Grid;

namespace President.Tutorial.Defs
{
	[Describe("建物/フィールドをハイライト")]
    [SubClass(TutorialInstructionType.SET_FIELD_RANGE)]
    public class SetFieldRangeInstruction : TutorialInstruction
	{
        [SerializableField("x")]
        int m_x;
        [SerializableField("y")]
        int m_y;
        [SerializableField("shapeX")]
        int m_shapeX;
        [SerializableField("shapeY")]
        int m_shapeY;
        [SerializableField("isBlink")]
        bool m_isBlink;
        [SerializableField("blinkTime")]
        float m_blinkTime;

        public override void Execute(TutorialController controller)
        {
            // Position and shape come from separate integer fields and are passed as two Vector2
            // values.
            var fieldRange=facade.CreateFieldRange(new Vector2(m_x, m_y), new Vector2(m_shapeX, m_shapeY));
            fieldRange.color=new Color(0.8f,0,0);
            if (m_isBlink)
            {
                // The blink is started only when m_isBlink is set. Otherwise m_blinkTime is
                // ignored.
                fieldRange.Blink(m_blinkTime);
            }
        }
    }

    [Describe("建物/フィールドのハイライトをクリア")]
    [SubClass(TutorialInstructionType.CLEAR_FIELD_RANGE)]
    public class ClearFieldRangeInstruction : TutorialInstruction
    {
        [SerializableField("x")]
        int m_x;
        [SerializableField("y")]
        int m_y;

        public override void Execute(TutorialController controller)
        {
            var ranges=facade.GetComponentsInChildren<FieldRange>();
            foreach(var r in ranges)
            {
                var pos=r.pos;
                // Compares truncated coordinates, so a range at (2.9, 3) matches m_x=2, m_y=3.
                if((int)pos.x==m_x && (int)r.pos.y==m_y)
                {
                    Object.Destroy(r.gameObject);
                    // Stops after the first match, so when several ranges share a position only
                    // one is removed per call.
                    break;
                }
            }
        }
    }
}

/*
 * Refreshes a level-up panel on a timer: every m_switchTime seconds, Update asks the bound
 * LevelUpViewModel to update its skill description. Between refreshes it only adds up frame time.
 */
using UnityEngine;
using President.Models;
using President.ViewModels;
using President.Binders;


namespace President.Views
{
    [UnselectGrid]
    [IgnoreWhenNotReady]
    public class PanelBuildingLevelUp : Panel
    {
        float m_time = 0.0f;
        [SerializeField]
        protected float m_switchTime = 3.0f;

        protected override void Update()
        {
            base.Update();

            m_time += Time.deltaTime;
            if (m_time > m_switchTime)
            {
                // The modulo keeps the overshoot instead of resetting to zero. With a 3.0 s switch
                // time and m_time at 3.02, the next period starts at 0.02. A single frame longer
                // than the switch time still triggers only one refresh.
                m_time %= m_switchTime;
                // スキル説明更新
                var viewModel = GetComponent<BindingContext>().viewModel as LevelUpViewModel;
                // The cast yields null when the bound view model is not a LevelUpViewModel, and
                // the refresh is then skipped.
                if (viewModel != null)
                {
                    viewModel.UpdateSkillDesc();
                }
            }
        }
    }
}

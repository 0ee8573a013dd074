/*
 * Adds left and right buttons to a Scroller, and each button sets the scroller's speed to a fixed
 * signed value.
 */
using UnityEngine;

namespace Game.Scripts.UI
{
    public class ButtonScroller : Scroller
    {
        [SerializeField] protected Button m_leftScrollButton;
        [SerializeField] protected Button m_rightScrollButton;
        [SerializeField] protected float m_buttonScrollSpeed = 60;

        protected override void Start()
        {
            base.Start();

            m_leftScrollButton.InjectHandler(this.gameObject, "ScrollLeft");
            m_rightScrollButton.InjectHandler(this.gameObject, "ScrollRight");
        }

        protected override void Update()
        {
            base.Update();

            Vector3 localPos = this.ScrollTarget.transform.localPosition;
            // Each frame the left button shows only while x is below m_max, and the right only
            // while x is above m_min.
            m_leftScrollButton.gameObject.SetActive(localPos.x < m_max);
            m_rightScrollButton.gameObject.SetActive(localPos.x > m_min);
        }

        protected void ScrollLeft()
        {
            m_speed = -m_buttonScrollSpeed;
        }

        protected void ScrollRight()
        {
            m_speed = m_buttonScrollSpeed;
        }
    }
}

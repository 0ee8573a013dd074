/*
 * Tints the bar sprite and records the time of each progress update, then each frame shows the
 * gauge while fewer than m_displayTime seconds have passed since that update and hides it after.
 */
using UnityEngine;
using System;

public class HitPointBar : ProgressBar {
    DateTime m_lastUpdateAt;
	[SerializeField] double m_displayTime;
	[SerializeField] GameObject m_gauge;
	[SerializeField] tk2dTextMesh m_text;
    Color m_color = Color.green;

    public Color Color {
        get { return m_color; }
        set { m_color = value; }
    }

    public override void UpdateProgress() {
        Bar.GetComponent<tk2dSlicedSprite>().color = m_color;

        base.UpdateProgress();
        // Update measures against this stamp, so each progress change restarts the display window.
        m_lastUpdateAt = President.TimeProvider.time;
    }

    public void UpdateText(string text) {
        if (m_text != null) {
            m_text.SetText(text);
        }
    }

    void Update () {
		if (m_gauge.activeSelf){
            var span = President.TimeProvider.time - m_lastUpdateAt;
            // With m_displayTime 2, a 2.5 second gap hides the gauge, while exactly 2 seconds
            // leaves it in its current state.
            if(span.TotalSeconds > m_displayTime) {
				m_gauge.SetActive(false);
			}

		}
		else{
            var span = President.TimeProvider.time - m_lastUpdateAt;
            if(span.TotalSeconds < m_displayTime) {
				m_gauge.SetActive(true);
			}
		}
	}
}

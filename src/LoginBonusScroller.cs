/*
 * Passes scroll start and drag events from ScrollControl on to the parent login bonus panel. The
 * empty finish and ScrollTo overrides keep the base versions from running.
 */
using UnityEngine;

public class LoginBonusScroller : ScrollControl
{
  [SerializeField]
  private PanelLoginBonus parentPanel;

  public override void OnScrollStart(Vector2 beginPosition)
  {
    parentPanel.OnScrollStart(beginPosition);
  }

  public override void OnScrolling(Vector2 beginPosition, Vector2 position)
  {
    parentPanel.OnScrolling(beginPosition, position);
  }

  public override void OnScrollFinish(Vector2 beginPosition, Vector2 position)
  { 

  }

  public override void ScrollTo(int index, bool immediate)
  { 

  }
}

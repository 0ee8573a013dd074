/*
 * Animates the character that walks along the login bonus path. A facing yaw is eased toward a
 * target each frame and multiplied into the base rotation. Idle, Walk, Jump and EndIdle set
 * animator flags. Walk turns the character to 122 degrees and EndIdle turns it back to 180, also
 * remembering that state so OnRotateActive can apply it again.
 */
using UnityEngine;

public class LoginBonusPenny : LoginBonusObject
{

  [SerializeField]
  protected GameObject modelRoot;

  private Animator m_animator;
  private float m_rotateY;
  private float m_rotateYEnd;

  private float m_hightBase;

  private bool m_isEndIdle;

  public bool isFirst;
  public float endMoveRate;

  public override void Setup(float pos, float h, Vector3 localScale)
  {

    base.Setup(pos, h, localScale);
    transform.localScale = Vector3.one;
    // Starts facing 180 degrees with no turn pending.
    m_rotateY = m_rotateYEnd = 180;

    m_hightBase = h;
  }

  protected override void OnRotateActive()
  {
    if (m_isEndIdle)
    {
      this.EndIdle();
    }
  }

  protected void Start()
  {

    // The animator may be absent, so each state method checks for null before using it.
    m_animator = modelRoot.GetComponent<Animator>();
  }

  protected override void Update()
  {

    base.Update();

    // Closes 20% of the gap each frame, so turning from 180 to 122 moves 11.6 degrees on the first
    // frame; the speed depends on frame rate.
    m_rotateY = Mathf.Lerp(m_rotateY, m_rotateYEnd, 0.2f);
  }

  public void Idle()
  {
    if (m_animator != null)
    {
      m_animator.SetBool("isIdle", true);
      m_animator.SetBool("isWalk", false);
    }
  }

  public void Walk(float end)
  {
    endMoveRate = end;

    m_rotateYEnd = 122f;

    if (m_animator == null)
    { 
      return; 
    }


    m_animator.SetBool("isIdle", false);
    m_animator.SetBool("isWalk", true);
  }

  public void Jump()
  {

    if (m_animator == null)
    { 
      return; 
    }

    m_animator.SetBool("isIdle", false);
    m_animator.SetBool("isWalk", false);
    m_animator.Play("LookUp");
  }

  public void EndIdle()
  {

    m_rotateYEnd = 180;
    // Set before the null check, so the turn and the flag apply even without an animator.
    m_isEndIdle = true;

    if (m_animator == null)
    { 
      return; 
    }

    m_animator.SetBool("isEnd", true);
    m_animator.SetBool("isIdle", true);
    m_animator.SetBool("isWalk", false);
  }

  protected override Quaternion GetRotation(float rate)
  {
    return base.GetRotation(rate) * Quaternion.Euler(0, m_rotateY, 0);
  }

  public void OnUpdateMoveRate(float rate)
  {
    if (isFirst)
    {
      // Maps rate 0 to 1 onto a position 2 units behind endMoveRate up to 0.25 before it; with
      // endMoveRate 5 and rate 0.5 the result is 3.875. The height also rises 25 units to its
      // base.
      positionRate = Mathf.Lerp(this.endMoveRate - 2f, this.endMoveRate - 0.25f, rate);

      hight = Mathf.Lerp(m_hightBase - 25f, m_hightBase, rate);
    }
    else
    {
      positionRate = Mathf.Lerp(this.endMoveRate - 1f, this.endMoveRate - 0.25f, rate);
    }
  }
}

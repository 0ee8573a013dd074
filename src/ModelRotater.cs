/*
 * Spins a model about its vertical axis with horizontal drags and treats a short drag as a tap.
 * OnScrolling turns each frame's horizontal move into a rotation speed, and Update applies that
 * speed and lets it decay. OnScrollFinish plays an animation chosen from m_animation by Choose and
 * raises OnTapped when the finger ended less than 30 pixels from where it started.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ModelRotater : ScrollControl
{
    [SerializeField] private string[] m_animation;

    private Vector2 m_lastMovePos;
    private float m_speed;
    private float m_scrollStartTime;
    public event System.Action OnTapped = () => {};

    void Awake()
    {
    }

    public override void OnScrollStart(Vector2 beginPosition)
    {
        m_lastMovePos = beginPosition;
    }

    public override void OnScrollFinish(Vector2 beginPosition, Vector2 position)
    {
        Animator animator = gameObject.GetComponentInChildren<Animator>();
        float moveDist = Vector2.Distance(beginPosition, position);

        const float distThreashold = 30f;

        if (moveDist < distThreashold)
        {
            animator.Play(m_animation.Choose(), 0, 0f);

            OnTapped();
        }
    }

    public virtual void Update()
    {
        transform.Rotate(new Vector3(0, 1, 0), m_speed);
        // Each frame keeps 90% of the speed, so a spin of 10 degrees a frame eases to 9, then 8.1,
        // toward a stop.
        m_speed *= 0.9f;
    }

    public override void OnScrolling(Vector2 beginPosition, Vector2 position)
    {
        m_speed = (m_lastMovePos.x - position.x);
        m_lastMovePos = position;
    }

    public override void ScrollTo(int index, bool immediate)
    {

    }
}

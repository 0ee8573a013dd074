/*
 * Shows Current out of Total as the horizontal scale of Bar, either set at once or tweened with
 * iTween at Speed. Total is clamped to 1 through int.MaxValue and Current to 0 through Total. The
 * tween calls OnScaleUpdate on each step and passes the callback to OnOperationComplete at the
 * end.
 */
using UnityEngine;
#pragma warning disable 649

public class ProgressBar : MonoBehaviour
{
    public Transform Bar;
    [SerializeField]
    private double current;
    private bool m_inverse;

    public float Speed = 0.5f;

    [SerializeField]
    private double total = 100d;

    public bool inverse
    {
        get { return m_inverse; }
        set { m_inverse = value; }
    }

    private double Clamp(double val, double min, double max)
    {
        if (val < min)
        {
            return min;
        }
        else if (val > max)
        {
            return max;
        }
        else
        {
            return val;
        }
    }

    public double Total
    {
        get { return total; }
        set
        {
            total = Clamp(value, 1d, int.MaxValue);
        }
    }

    public double Current
    {
        get { return current; }
        set
        {
            // Clamped against the present total, so set Total first: with total 100, Current = 150
            // stores 100, and raising Total afterwards leaves it at 100.
            current = Clamp(value, 0d, total);
        }
    }

    public virtual void UpdateProgress()
    {
        Bar.UpdateLocalScale(new Vector3(getProgress(), 1, 1));
    }

    public void UpdateProgress(System.Action callback)
    {
        float goal = getProgress();

        // Any running iTween on this object is stopped before a new one starts, so only the new
        // tween drives the scale.
        if (Speed.Equals(0) || Bar.localScale.x == goal)
        {
            UpdateProgress();

            callback();
        }
        else
        {
            iTween.Stop(gameObject);

            iTween.ValueTo(gameObject,
                            iTween.Hash("from", Bar.localScale,
                                        "to", new Vector3(goal, 1, 1),
                                        "speed", Speed,
                                        "easetype", iTween.EaseType.linear,
                                        "onupdate", "OnScaleUpdate",
                                        "oncomplete", "OnOperationComplete",
                                        "oncompleteparams", callback));
        }
    }

    public float getProgress()
    {
        // For example, current 25 and total 100 give 0.25, or 0.75 when inverse is set.
        float ret = Mathf.Clamp01((float)(current / total));
        if (m_inverse)
        {
            ret = 1f - ret;
        }

        if (float.IsNaN(ret))
        {
            return 0;
        }

        return ret;
    }

    protected void OnScaleUpdate(Vector3 scale)
    {
        Bar.localScale = scale;
    }

    protected void OnOperationComplete(System.Action callback)
    {
        if (callback != null)
        {
            callback();
        }
    }

}

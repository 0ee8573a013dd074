/*
 * Also scales MoveBar horizontally by Current over Total whenever the base bar updates.
 */
using UnityEngine;

public class MoveProgressBar : ProgressBar
{
    public Transform MoveBar;

    public override void UpdateProgress()
    {
        base.UpdateProgress();
        MoveBar.localScale = new Vector3((float)(Current / Total), 1f, 1f);
    }
}

/*
 * Shows a banner for each queued visitor in turn and holds a shared event lock while the banner is
 * open. AddVisitor fills a queue, and Update then drives a small state machine. Update opens the
 * background in two iTween steps, then slides each visitor's text and icon in and out, one at a
 * time. When the queue is empty it closes the background in two steps. The flags isApperComplete,
 * isTextDisp and isBGRemoving are set by the iTween oncomplete callbacks, so Update only moves to
 * a new stage after the previous animation has finished.
 */
using System.Collections.Generic;
using President.Grid;
using UnityEngine;

/// <summary>
/// 遊びに来る隣の人の数
/// </summary>
public class ComingVisitorInfo : MonoBehaviour
{
    [SerializeField]
    tk2dSlicedSprite bg;
    [SerializeField]
    GameObject dispRoot;
    [SerializeField]
    TextMeshHelper text;
    [SerializeField]
    GameObject iconRoot;
    [SerializeField]
    FaceIcon visitorIcon;
    [SerializeField]
    GameObject maleIconFrame;
    [SerializeField]
    GameObject femaleIconFrame;

    [SerializeField]
    private SocialMessageEventLock eventLocker;

    /// <summary>
    /// Queue.Contains compares with Equals, so a visitor still waiting is not queued twice; once
    /// dequeued, the same visitor can be added again.
    /// </summary>
    Queue<Visitor> visitors = new Queue<Visitor>();

    /// <summary>
    /// Seconds the text and icon stay on screen before their exit animations start, passed as the
    /// iTween delay in OnCompleteAppearText.
    /// </summary>
    float removeDelayTime = 2f;

    bool isApperComplete = false;
    bool isBGRemoving = false;

    bool isTextDisp = false;

	/// <summary>
	/// True from the moment this component takes the event lock until OnCompleteBGRemove2 releases
	/// it, so the lock check in Update does not stop its own animation.
	/// </summary>
	bool playing = false;

    void Awake()
    {
        // Both start hidden; Update uses bg being inactive as the signal that a new opening
        // sequence must start.
        bg.gameObject.SetActive(false);
        dispRoot.SetActive(false);
    }

    public void AddVisitor(Visitor v)
    {
        if (visitors.Contains(v))
            return;

        visitors.Enqueue(v);
    }

    void Start()
    {
    }

    void Update()
    {
        // Does nothing this frame while someone else holds the event lock; the loop body always
        // returns, so it acts as a plain if.
        while (eventLocker.locker.isLocked && !playing)
        {
            return;
        }
        // The width is reapplied every frame so the strip stays 1.5 times the screen width after a
        // resolution change; the height is kept.
        bg.dimensions = new Vector2(Screen.width * 1.5f, bg.dimensions.y);

        if (visitors.Count > 0)
        {
            if(!bg.gameObject.activeSelf)
            {
                eventLocker.locker.Lock();
                playing = true;
                bg.gameObject.SetActive(true);
                bg.transform.localScale = new Vector3(0, 0.01f, 1);

                iTween.ScaleTo(bg.gameObject, iTween.Hash("scale", new Vector3(1, 0.01f, 1), "time", 0.1f, "easetype", iTween.EaseType.easeInQuad, "oncomplete", "OnCompleteBGAppear1", "oncompletetarget", gameObject));
            }
            else
            {
                // Waits until OnCompleteBGAppear2 has run, so no text is shown over a half-open
                // background.
                if (!isApperComplete)
                    return;

                dispRoot.SetActive(true);

                // Only one visitor is shown at a time; the next is dequeued after
                // OnCompleteTextRemove clears isTextDisp.
                if (isTextDisp)
                    return;

                var v = visitors.Dequeue();

                //引数は(嘉名前, 再生位置, 遅延秒数, ループ再生するか,)
                Singleton<SoundManager>.Instance.PlaySE("119_e_friend_visit");


                text.SetText(string.Format(GameString.GetString(Message.Common_msg.COMING_VISITOR_INFO), v.model.name));
                // The text enters from local x 500 and stops at -150; OnCompleteAppearText later
                // moves it on to -800.
                text.transform.localPosition = new Vector3(500, 0, 0);

                iTween.MoveTo(text.gameObject, iTween.Hash("x", -150f, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "OnCompleteAppearText", "oncompletetarget", gameObject));

                isTextDisp = true;

                // The icon starts at twice its size and shrinks to normal over the same 0.5
                // seconds as the text slide.
                iconRoot.transform.localScale = Vector3.one * 2f;
                iTween.ScaleTo(iconRoot, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));

                visitorIcon.Setup(v);
                // When passportId is 1 only maleIconFrame is shown; every other value shows
                // femaleIconFrame.
                if(v.model.passportId == 1)
                {
                    maleIconFrame.SetActive(true);
                    femaleIconFrame.SetActive(false);
                }
                else
                {
                    maleIconFrame.SetActive(false);
                    femaleIconFrame.SetActive(true);
                }
            }
        }
        else
        {
            // Closing waits until the opening is finished and the last visitor's text has left the
            // screen.
            if (!isApperComplete)
                return;
            
            if (isTextDisp)
                return;

            dispRoot.SetActive(false);

            // Guards against starting the closing tween again on each frame while it is already
            // running.
            if (isBGRemoving)
                return;

            // Closing runs the opening in reverse: first the height drops to 0.01, then
            // OnCompleteBGRemove1 takes the width to 0.
            iTween.ScaleTo(bg.gameObject, iTween.Hash("scale", new Vector3(1, 0.01f, 1), "time", 0.1f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "OnCompleteBGRemove1", "oncompletetarget", gameObject));
            isBGRemoving = true;
        }
    }

    void OnCompleteBGAppear1()
    {
        iTween.ScaleTo(bg.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.1f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "OnCompleteBGAppear2", "oncompletetarget", gameObject));
    }

    void OnCompleteBGAppear2()
    {
        isApperComplete = true;
    }

    void OnCompleteAppearText()
    {
        // Both exits wait removeDelayTime seconds; only the text tween reports completion, so the
        // icon's shrink is not awaited.
        iTween.MoveTo(text.gameObject, iTween.Hash("x", -800f, "islocal", true, "time", 0.5f, "delay", removeDelayTime, "easetype", iTween.EaseType.easeInQuad, "oncomplete", "OnCompleteTextRemove", "oncompletetarget", gameObject));
        iTween.ScaleTo(iconRoot, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "delay", removeDelayTime, "easetype", iTween.EaseType.easeInOutQuad));
    }

    void OnCompleteTextRemove()
    {
        isTextDisp = false;
    }

    void OnCompleteBGRemove1()
    {
        iTween.ScaleTo(bg.gameObject, iTween.Hash("scale", new Vector3(0, 0.01f, 1), "time", 0.1f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "OnCompleteBGRemove2", "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Resets the stage flags, hides bg so the next queued visitor restarts the opening, and
    /// releases the event lock.
    /// </summary>
    void OnCompleteBGRemove2()
    {
        isBGRemoving = false;
        isApperComplete = false;

        bg.gameObject.SetActive(false);
        eventLocker.locker.Unlock();
        playing = false;
    }


}

/*
 * Drives a UI panel's show and hide cycle on top of PanelBase's touch handling. Show and Hide set
 * Status, raise the panel events, lock this panel and the global lock, and start a
 * PanelAnimationApplier coroutine. The coroutine's completion callbacks, OnForeComplete and
 * OnBackComplete, set the final status, run the close callbacks and release both locks. A
 * temporary hide keeps the object. A full hide raises the discard events and destroys the object
 * unless DontDestroy was called. Colours under Foreground are saved and later restored by
 * multiplying each saved colour with a tint.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using System;
using President.Views;
using President.Tweening;
using President;

public class Panel : PanelBase {

    public enum PanelStatus {
        Invisible,
        Stay,
        Showing,
        Showed,
        Hideing,
        Hided,
        Intro,
    }

    public enum Layer {
        NORMAL,
        FRONTMOST
    }

    public Layer layer = Layer.NORMAL;
    protected static Logger logger = new Logger("ui.panel");

    /// <summary>
    /// StartCloseAction runs when a hide begins and CloseAction when it ends; both receive the
    /// panel and whether the hide was temporary.
    /// </summary>
    public System.Action<Panel, bool> StartCloseAction;
    public System.Action<Panel, bool> CloseAction;

    public PanelAnimation ShowAnimation;
    public PanelAnimation HideAnimation;

    public tk2dBaseSprite Background;
    public tk2dBaseSprite Foreground;

    public President.Views.WindowColorSwitcher ColorManager;

    /// <summary>
    /// Becomes true when the show animation completes and is cleared at the start of every hide;
    /// showChecker reports it.
    /// </summary>
    public bool m_showedTiming = false; // PanelShowedで導出してもいい所はあるが、repository管理と合わないため敢えて別変数にしている

    public bool isDontRebootable { get; protected set; }
    private bool m_willDestroy = false;
    /// <summary>
    /// False once the Unity object is destroyed (the bool conversion of this) or once a
    /// non-temporary Hide has begun, even while its animation is still running.
    /// </summary>
    public bool isAvailable
    {
        get
        {
            return this && !m_willDestroy;
        }
    }

    public event System.Action PanelShowed = () => { };
    public event System.Action PanelHided = () => { };
    public event System.Action PanelShowing = () => { };
    public event System.Action PanelDiscarding = () => { };
    public event System.Action PanelDiscard = () => { };

    private bool? m_hasDontBlurAttr = null;
    /// <summary>
    /// The attribute lookup runs once and is cached in m_hasDontBlurAttr. Panel types marked
    /// DontUseBlurAttribute never blur; all others blur in every status except Hideing.
    /// </summary>
    public bool needBlur
    {
        get
        {
            if(m_hasDontBlurAttr.HasValue == false)
            {
                m_hasDontBlurAttr = GetType().GetAttribute<DontUseBlurAttribute>() != null;
            }

            if(m_hasDontBlurAttr.Value == true)
            {
                return false;
            }

            return (Status != PanelStatus.Hideing);
        }
    }

    public PanelStatus Status;
    /// <summary>
    /// Lets StartShow save colours only on the first show; later shows reuse them unless a
    /// temporary hide has saved newer ones.
    /// </summary>
    private bool IsFirstShow = true;

    #region method

    private bool m_dontDestroy = false;
    /// <summary>
    /// Keeps the GameObject alive after a non-temporary hide; the discard events still fire.
    /// </summary>
    public void DontDestroy()
    {
        m_dontDestroy = true;
    }

    protected virtual void OnPanelShowing()
    {
        PanelShowing();
    }

    protected virtual void OnPanelShowed()
    {
        PanelShowed();
        m_showedTiming = true;
    }

    public bool showChecker()
    {
        return m_showedTiming;
    }

    protected virtual void OnPanelHideing(bool temporary)
    {
        if (temporary == false)
        {
            PanelDiscarding();
        }
    }

    /// <summary>
    /// Called from OnBackComplete. Only a non-temporary hide raises PanelDiscard and calls Discard,
    /// and it does so after PanelHided.
    /// </summary>
    protected virtual void OnPanelHided(bool temporary)
    {
        PanelHided();

        if (temporary == false)
        {
            PanelDiscard();
            Discard();
        }
    }

    protected virtual void Discard()
    {
    }

    public virtual void Show()
    {
        // begin
        Status = PanelStatus.Showing;
        OnPanelShowing();
        StartShow();
    }

    public void HideTemporary()
    {
        Hide(true);
    }

    public virtual void Hide()
    {
        Hide(false);
    }

    /// <summary>
    /// When the object is inactive in the hierarchy, only the flags change: no status change,
    /// events or animation happen, so OnBackComplete never runs and nothing is destroyed here.
    /// </summary>
    public virtual void Hide(bool temporary)
    {
        // ここでのみ設定
        m_showedTiming = false;

        if (temporary == false)
        {
            m_willDestroy = true;
        }

        if (gameObject.activeInHierarchy)
        {
            // begin
            Status = PanelStatus.Hideing;
            OnPanelHideing(temporary);
            StartHide(temporary);
        }
    }

    protected virtual void StartShow()
    {
        
        // locked
        this.Lock();
        // Both locks stay held for the whole show animation and are released in OnForeComplete,
        // which the animation coroutine calls when it finishes.
        this.LockerController().Lock(GlobalLock);
        this.PlayTween(Groups.Show);

        if(IsFirstShow == true)
        {
            SaveColor();
            IsFirstShow = false;
        }

        if(Background)
        {
            Background.gameObject.SetActive(false);
        }

        StartCoroutine(new PanelAnimationApplier(this, ShowAnimation, OnForeComplete).Play());
    }

    protected void OnDisable()
    {

    }

    // 戻るアニメーション開始
    protected virtual void StartHide(bool temporary)
    {
        // locked
        this.Lock();
        // Paired with the unlocks in OnBackComplete, which the hide animation's coroutine calls
        // when it completes.
        this.LockerController().Lock(GlobalLock);
        this.PlayTween(Groups.Hide);

        // Saving here captures the colours as they are at this moment, so the white reset in
        // OnBackComplete restores exactly these colours.
        if(temporary == true)
        {
            SaveColor();
        }

        OnStartBack(temporary);

        StartCoroutine(new PanelAnimationApplier(this, HideAnimation, () => OnBackComplete(temporary)).Play());
    }
    #endregion

    #region color
    /// <summary>
    /// Records each colour under Foreground, keyed by component. A component found by more than one
    /// pass keeps the entry from the last pass. tk2dTextMesh stores its second colour; the other
    /// types store white as the unused second value.
    /// </summary>
    private void SaveColor()
    {
        SavedColors.Clear();

        this.EachSpriteComponent<IHasColor>(c =>
        {
            SavedColors[c] = STuple.Create(c.color, Color.white);
        });

        this.EachSpriteComponent<tk2dBaseSprite>(c =>
        {
            SavedColors[c] = STuple.Create(c.color, Color.white);
        });

        this.EachSpriteComponent<tk2dTextMesh>(c =>
        {
            SavedColors[c] = STuple.Create(c.color, c.color2);
        });

        this.EachSpriteComponent<TextMesh>(c =>
        {
            SavedColors[c] = STuple.Create(c.color, Color.white);
        });
    }

    Dictionary<object, STuple<Color, Color>> SavedColors = new Dictionary<object, STuple<Color, Color>>();
    /// <summary>
    /// Returns the saved colour times the tint, component by component. For example, saved (1, 0.5,
    /// 0.5, 1) with tint (0.5, 1, 1, 1) gives (0.5, 0.5, 0.5, 1). A component that was never saved
    /// keeps defaultColor, which is its current colour.
    /// </summary>
    private Color ApplyColor(Color defaultColor, object c, Color color, bool useSecond = false)
    {
        if(SavedColors.ContainsKey(c) == true)
        {
            var t = SavedColors[c];
            var saved = (useSecond ? t.second : t.first);
            return (saved * color);
        }

        return defaultColor;
    }

    /// <summary>
    /// Inactive children are included because true is passed to GetComponentsInChildren.
    /// </summary>
    private void EachSpriteComponent<T>(Transform root, System.Action<T> callback)
    {
        foreach(T c in root.GetComponentsInChildren(typeof(T), true).Cast<T>())
        {
            callback(c);
        }
    }

    /// <summary>
    /// Walks the same way, rooted at Foreground, and does nothing when no Foreground is set.
    /// </summary>
    private void EachSpriteComponent<T>(System.Action<T> callback)
    {
        if(Foreground == false)
        {
            return;
        }

        foreach(T c in Foreground.GetComponentsInChildren(typeof(T), true).Cast<T>())
        {
            callback(c);
        }
    }

    /// <summary>
    /// The tint applies to the saved colours, not the current ones, so repeated calls do not
    /// compound.
    /// </summary>
    public void SetGlobalColor(Transform target, Color color)
    {
        this.EachSpriteComponent<IHasColor>(target, c =>
        {
            c.color = ApplyColor(c.color, c, color);
        });

        this.EachSpriteComponent<tk2dBaseSprite>(target, c =>
        {
            c.color = ApplyColor(c.color, c, color);
        });

        this.EachSpriteComponent<tk2dTextMesh>(target, c =>
        {
            c.color2 = ApplyColor(c.color2, c, color, useSecond: true);
            c.color = ApplyColor(c.color, c, color);
        });

        this.EachSpriteComponent<TextMesh>(target, c =>
        {
            c.color = ApplyColor(c.color, c, color);
        });
    }
    
    #endregion

    //***
    //*** callback
    //***

    // 表示前ーグラウンドアニメーションの終了
    public void OnForeComplete()
    {
        // Reached as the completion callback of the animation started in StartShow.
        Status = PanelStatus.Showed;
        OnPanelShowed();
        
        this.Unlock();
        this.LockerController().Unlock(GlobalLock);
    }

    public virtual void OnStartBack(bool temporary)
    {
        if (StartCloseAction != null)
        {
            StartCloseAction(this, temporary);
        }
    }

    // 戻るアニメーションの終了
    public virtual void OnBackComplete(bool temporary)
    {
        // reset
        if (Foreground)
        {
            // With a colour switcher, the reset goes through it; otherwise each saved colour under
            // Foreground is restored by tinting it with white.
            if(ColorManager)
            {
                ColorManager.color = Color.white;
            }
            else
            {
                SetGlobalColor(Foreground.transform, Color.white);
            }
        }

        // The order here is status, then CloseAction, then PanelHided and the discard events, then
        // the lock releases, then destruction.
        Status = PanelStatus.Hided;
        if (CloseAction != null)
        {
            CloseAction(this,temporary);
        }
        OnPanelHided(temporary);

        
        this.Unlock();
        this.LockerController().Unlock(GlobalLock);

        // consume panel object (a temporary hide keeps it, to be shown again)
        if(m_dontDestroy == false && temporary == false)
        {
            DestroyObject(gameObject);
        }

        // Runs on PanelManager, so the coroutine continues after this panel's object is destroyed.
        SingletonBehaviour<PanelManager>.Instance.StartCoroutine(Animate());
    }

    IEnumerator Animate()
    {
        // Holds GameUIElement.AnimatingLock for 0.2 seconds of scaled time after every completed
        // hide.
        GameUIElement.AnimatingLock.Lock();
        yield return new WaitForSeconds(0.2f);
        GameUIElement.AnimatingLock.Unlock();
    }
}

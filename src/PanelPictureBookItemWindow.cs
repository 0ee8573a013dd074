/*
 * Picture book item window with two modes, chosen by SetUp before Start runs. In NORMAL mode,
 * Start subscribes Close to the view model's close request, and Close unsubscribes before hiding.
 * In SPECIAL mode the close button is hidden and a reveal plays. On the first catch the new icon
 * pops in; otherwise a medal chosen by reward count does. Both reveals add blossom effects and a
 * punch on the whole window.
 */
using UnityEngine;
using President.Views;
using President.Tweening;
using President.ViewModels;
using President.Binders;

/// <summary>
/// PanelPictureBookItemWindowのクラス定義
/// </summary>
[IgnoreWhenNotReady]
[UnselectGrid]
public class PanelPictureBookItemWindow : Panel
{
    public enum OpenType
    {
        NORMAL,
        SPECIAL,
    }

    [SerializeField]
    private GameObject m_newIcon;

    [SerializeField]
    private GameObject m_bronzeMedal;

    [SerializeField]
    private GameObject m_silverMedal;

    [SerializeField]
    private GameObject m_goldMedal;

    [SerializeField]
    private GameObject m_blossomShower;

    [SerializeField]
    private GameObject m_blossomExplosion;

    [SerializeField]
    private GameObject m_closeButton;

    private PictureBookItemWindowViewModel m_viewModel;
    /// <summary>
    /// Stays NORMAL, the enum's first value, when SetUp is not called before Start.
    /// </summary>
    private OpenType m_showingType;


    void Close()
    {
        m_viewModel.OnRequestClose -= Close;
        Hide();
    }

	public void SetUp(OpenType type)
	{
		m_showingType = type;
    }

    protected override void Start()
    {
        base.Start();

        m_viewModel = (PictureBookItemWindowViewModel)GetComponent<BindingContext>().viewModel;

        if (m_showingType == OpenType.SPECIAL)
        {
            var catchCount = m_viewModel.amount;
            var rewardCount = m_viewModel.rewardCount;

            m_closeButton.SetActive(false);

            // amount is used as the catch count; exactly 1 means the first catch.
            if (catchCount == 1)
            {
                // ぱいないぱいない・・・ぱっ！
                m_newIcon.SetActive(false);
                StartCoroutine(AnimateFirstCatch());
            }
            else
            {
                // 1 picks bronze, 2 silver, and any other count, including 0 or 3, gold.
                GameObject targetMedal =
                    rewardCount == 1 ? m_bronzeMedal :
                    rewardCount == 2 ? m_silverMedal : m_goldMedal;

                // Hidden first so the coroutine can reveal it after its delay.
                targetMedal.SetActive(false);
                StartCoroutine(AnimateGetMedal(targetMedal));
            }
        }
        else
        {
            m_viewModel.OnRequestClose += Close;
        }
    }

    private System.Collections.IEnumerator AnimateFirstCatch()
    {
        // Everything below starts after 0.5 s, so the hidden target stays invisible during that
        // pause.
        yield return new WaitForSeconds(0.5f);

        m_blossomShower.SetActive(true);
        m_blossomExplosion.transform.position = m_newIcon.transform.position;
        m_blossomExplosion.SetActive(true);

        m_newIcon.SetActive(true);
        // iTween's From calls animate from the given values back to the current ones. The icon
        // shrinks from 20x scale and turns back from 180 degrees on z over 0.5 s, then the window
        // gets a 0.2 punch on x and y after a further 0.5 s.
        iTween.ScaleFrom(m_newIcon, iTween.Hash(
                             "scale", new Vector3(20f,20f,20f),
                             "easeType", iTween.EaseType.linear,"time",0.5f));
        iTween.RotateFrom(m_newIcon, iTween.Hash(
                              "rotation", new Vector3(0,0,180),
                              "easeType", iTween.EaseType.linear, "time", 0.5f));
        iTween.PunchScale(gameObject, iTween.Hash(
                              "amount", new Vector3(0.2f,0.2f,0),
                              "time", 1.0f, "delay", 0.5f));
    }

	private System.Collections.IEnumerator AnimateGetMedal(GameObject medal)
	{
        yield return new WaitForSeconds(0.5f);

        medal.SetActive(true);

        m_blossomShower.SetActive(true);
        m_blossomExplosion.transform.position = medal.transform.position;
        m_blossomExplosion.SetActive(true);

        iTween.ScaleFrom(medal, iTween.Hash(
                             "scale", new Vector3(20f,20f,20f),
                             "easeType", iTween.EaseType.linear,"time",0.5f));
        iTween.RotateFrom(medal, iTween.Hash(
                              "rotation", new Vector3(0,0,180),
                              "easeType", iTween.EaseType.linear, "time", 0.5f));
        iTween.PunchScale(gameObject, iTween.Hash(
                              "amount", new Vector3(0.2f,0.2f,0),
                              "time", 1.0f, "delay", 0.5f));
    }
}

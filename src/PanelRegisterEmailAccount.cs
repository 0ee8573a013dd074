/*
 * Email account registration panel that binds a registration view model and shows or hides a
 * question list. The list closes whenever the view model reports a selected question.
 */
using UnityEngine;
using President.Binders;
using President.ViewModels;
using President.Tweening;
using President.Views;

[UnselectGrid]
public class PanelRegisterEmailAccount : President.BasicPanel {
    [SerializeField]
    private GameObject questionList;

    // 質問リスト表示時に再生するTween
    [SerializeField]
    private Tweener[] tweeners;

    /// <summary>
    /// The question list is closed on each question selection and once right after binding; each
    /// call adds one more selection handler.
    /// </summary>
    public void SetViewModel(AdvancedRegistrationViewModel viewModel)
    {
        // ビューモデルの選択通知をPanelに対して行う
        viewModel.OnSelectQuestion += ((arg) => OnCloseQuestionList());
        // ビューモデルを設定
        this.GetComponent<BindingContext>().SetViewModel(viewModel);

        //バインド設定直後にpropatyChangedが発火してくれないので。
        this.OnCloseQuestionList();
    }

    /// <summary>
    /// 質問リストを開く時に呼ばれる
    /// </summary>
    private void OnOpenQuestionList()
    {
        // 質問リストを表示して
        questionList.SetActive(true);

        // その子供に対してぐりぐりと
        foreach(var t in this.tweeners)
        {
            // The list is activated first, so the tweens animate visible objects.
            t.Play();
        }
    }

    /// <summary>
    /// 質問リストを閉じる時に呼ばれる。
    /// </summary>
    private void OnCloseQuestionList()
    {
        // 質問リストを非表示に
        questionList.SetActive(false);
    }
}

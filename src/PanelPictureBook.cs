/*
 * Picture book panel that closes through Hide and, from Update, prompts its view model to
 * advertise new items periodically.
 */
using President.Views;
using President.Tweening;
using President.ViewModels;
using President.Binders;
using President.App.MainStates;
using President.Models.Defs;
using President.App;

/// <summary>
/// PanelPictureBookのクラス定義
/// </summary>
[IgnoreWhenNotReady]
[UnselectGrid]
public class PanelPictureBook : Panel
{
	private int m_lastAdvertiseFrame = 0;

    void Close()
    {
        Hide();
    }

    protected override void Update()
    {
        base.Update();

        // Fires once more than 60 frames have passed: with the last call at frame 100, the next
        // comes at frame 161. A null view model leaves the counter unchanged, so the check repeats
        // every frame.
        if (UnityEngine.Time.frameCount - m_lastAdvertiseFrame > 60)
        {
            var bindingContext = GetComponent<BindingContext>();
            var vm = (PictureBookViewModel)bindingContext.viewModel;
            if (vm != null)
            {
                vm.AdvertiseNewItem();
                m_lastAdvertiseFrame = UnityEngine.Time.frameCount;
            }
        }
    }
}

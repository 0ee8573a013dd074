/*
 * When selected, passes the user model from this object's binding context to the OnSelect event of
 * the enclosing PanelFriendSelect.
 */
using UnityEngine;
using President.Models;
using President.ViewModels;
using President.Views;

public class FriendSelectTab : MonoBehaviour
{
    private void OnSelect()
    {
        var model = GetComponent<President.Binders.BindingContext>().viewModel as UserViewModel;
        var panel = GetComponentInParent<PanelFriendSelect>();
        panel.OnSelect.Invoke(model.model);
    }
}

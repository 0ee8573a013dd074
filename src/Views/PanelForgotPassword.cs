/*
 * An empty BasicPanel subclass with no attributes of its own.
 */
namespace President.Views
{
    public class PanelForgotPassword : BasicPanel
    {
    }
}

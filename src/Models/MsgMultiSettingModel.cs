/*
 * Multiplayer message-server setting; it adds nothing to MsgSettingModel.
 */
namespace President.Models
{
    public class MsgMultiSettingModel : MsgSettingModel
    {
    }
}

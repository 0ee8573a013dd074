/*
 * Request that sets the user's language by posting a Language value; it is answered as an
 * UpdateModel.
 */
using President.Networking;
using President.Models;
using President.Models.Defs;

namespace President.Models.Apis
{
  [EntryPoint("/user-settings/set-language")]
  public class AssignLanguage : Api<UpdateModel>
  {
    [PostParam("language")]
    protected Language m_language;

    public AssignLanguage( Language langage )
      : base()
    {
      this.m_language = langage;
    }
  }
}

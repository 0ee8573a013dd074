/*
 * Request to accept a single present; it posts its userPresentId and is answered as an
 * AcceptModel.
 */
using President.Networking;

namespace President.Models.Apis
{
  [EntryPoint("/user-present/accept")]
  public class AcceptPresent : Api<AcceptModel>
  {
    [PostParam("userPresentId")]
    protected int m_userPresentId;

    public AcceptPresent(int userPresentId)
      : base()
    {
      m_userPresentId = userPresentId;
    }
  }
}

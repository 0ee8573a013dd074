/*
 * Parameterless request to the accept-all presents endpoint, answered as an AcceptModel.
 */
using President.Networking;

namespace President.Models.Apis
{
  [EntryPoint("/user-present/accept-all")]
  public class AcceptAllPresent : Api<AcceptModel>
  {
  }
}

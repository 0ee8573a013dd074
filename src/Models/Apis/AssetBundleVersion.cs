/*
 * Parameterless asset bundle version query that uses the default key.
 */
using President.Networking;
using President.Models;

namespace President.Models.Apis
{
  [EntryPoint( "/asset-bundle/version" )]
  [UseDefaultKey]
  public class AssetBundleVersion : Api<None>
  {
  }
}

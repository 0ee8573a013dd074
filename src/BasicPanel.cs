/*
 * Forwards close and back requests to subscribers. Empty default handlers keep raising from
 * throwing.
 */
using System;

namespace President
{
  public class BasicPanel : Panel
  {
		public event Action OnRequestClose = () => { };
		public event Action OnRequestBack = () => { };

		public void RequestClose() { OnRequestClose(); }
		public void RequestBack() { OnRequestBack(); }
  }
}

/*
 * Exposes the current session user's birth year and two-digit month. Session.current.user is read
 * again on every property access, so a March birthday gives month "03".
 */
using UnityEngine;

using President.Models;

namespace President.ViewModels
{
	public class VisitorConfirmViewModel : ViewModel
	{
		public Command OnNext;
		public Command OnClose;

		private BirthModel birth
		{
			get
			{
				return Session.current.user.birth;
			}
		}

		private PassportModel passport
		{
			get
			{
				return Session.current.user.passport;
			}
		}

		public string year
		{
			get
			{
				return birth.birthday.Year.ToString();
			}
		}

		public string month
		{
			get
			{
				return birth.birthday.Month.ToString("D2");
			}	
		}
	}
}

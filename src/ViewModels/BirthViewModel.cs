/*
 * Builds the spinner item lists for the birth date picker. The years run from 1900 to the current
 * year, with a "-" item inserted just before 1990. The months are a "-" item followed by 01 to 12.
 * isTravel only stores the constructor flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace President.ViewModels
{
	public class BirthViewModel : ViewModel
	{
		const int yearBegin = 1900;
		/// <summary>
		/// defaultYear marks where the extra "-" year item goes, so the year list has one more item
		/// than there are years.
		/// </summary>
		public const int defaultYear = 1990;
		public const int defaultMonth = 0;

		public Command OnNext;
		public Command OnClose;

		private List<ViewModel> m_years;

		public bool isTravel{ get; set; }

		private List<ViewModel> m_months;

		public BirthViewModel(bool travel=true)
		{
			isTravel = travel;
			var currentYear = DateTime.Now.Year;
			m_years = new List<ViewModel>();
			m_months = new List<ViewModel>();
			for(int y = yearBegin; y <= currentYear; ++y)
			{
				if(y == defaultYear) {
					// デフォルト値だった場合、ハイフンオブジェクトを追加する
					m_years.Add(new SpriteNumberViewModel("-"));
				}
				m_years.Add(new SpriteNumberViewModel(y));
			}
			
			for(int m = 0; m <= 12; ++m)
			{
				// defaultMonth 0 becomes the "-" item, so index 0 has no number and indexes 1 to
				// 12 match the month numbers.
				if(m == defaultMonth) {
					// 初期値で強制的に空白表示
					m_months.Add(new SpriteNumberViewModel("-"));
				}
				else {
					m_months.Add(new SpriteNumberViewModel(m));
				}
			}
		}

		public List<ViewModel> years
		{
			get
			{
				return m_years;
			}
		}

		public List<ViewModel> months
		{
			get
			{
				return m_months;
			}
		}
	}
}

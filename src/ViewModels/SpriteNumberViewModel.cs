/*
 * Holds the display text for one number item. Integers are padded to at least two digits, so 7
 * becomes "07" and 1990 stays "1990", while strings such as "-" are kept as given.
 */
using UnityEngine;

namespace President.ViewModels
{
    public class SpriteNumberViewModel : ViewModel
    {
		private string m_number;

        public SpriteNumberViewModel(int num) 
        {
			m_number = num.ToString("D2");
		}

		public SpriteNumberViewModel(string text) 
        {
			m_number = text;
        }
		public string numberText
		{
			get { return m_number; }
		}
    }
}

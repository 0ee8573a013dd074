/*
 * Reads a birth year and month from two spinners. Set scrolls both spinners to a date, and
 * OnUpdateYear and OnUpdateMonth record the index each spinner lands on. The year and month
 * properties then read the number text of the view model bound to the item at that index.
 */
using UnityEngine;
using System;



using President;
using President.ViewModels;

public class BirthPanel : Panel
{
	[SerializeField] private Spinner m_yearSpinner;
	[SerializeField] private Spinner m_monthSpinner;

	int m_yearIndex;
	int m_monthIndex;


	public void Set(DateTime datetime)
	{
		// The year index counts from 1900, so 1995 gives index 95, and the month index is zero
		// based, so March gives 2.
		m_yearIndex = datetime.Year - 1900;
		m_monthIndex = datetime.Month - 1;
		m_yearSpinner.ScrollTo(m_yearIndex, true);
		m_monthSpinner.ScrollTo (m_monthIndex, true);
	}

	// 月・日などの下のスピナーがタップされた時呼ばれる
	protected void OnClickItem(Button b)
	{
		// The index comes from the tapped item's SpinnerItem, and the spinner is found by walking
		// up from the button.
		var i = b.GetComponent<SpinnerItem>();
		b.GetComponentInParent<Spinner>().ScrollTo(i.index, false);
	}

	private int GetNumber(Spinner spinner, int index, int defaultNumber)
	{
		var context = spinner.GetItem(index).GetComponent<President.Binders.BindingContext>();
		var vm = context.viewModel as President.ViewModels.SpriteNumberViewModel;
		int num = 0;
		int outNum;
		
		// This returns 0 when the item has no SpriteNumberViewModel or its text is not an integer,
		// as with the "-" placeholder items, whose text fails int.TryParse.
		if(vm != null && int.TryParse(vm.numberText, out outNum)) {
			num = outNum;
		}
		return num;
	}
	
	public int year
	{
		get
		{
			int num = GetNumber(m_yearSpinner, m_yearIndex, BirthViewModel.defaultYear);
			return num;
		}
	}
	
	public int month
	{
		get
		{
			int num = GetNumber(m_monthSpinner, m_monthIndex, BirthViewModel.defaultMonth);
			return num;
		}
	}

	protected void OnUpdateYear(int index)
	{
		m_yearIndex = index;
	}

	protected void OnUpdateMonth(int index)
	{
		m_monthIndex = index;
	}

}

/*
 * Gives view models select, back and close commands that start as no-op lambdas, so invoking one
 * before a handler is assigned does nothing; a parent may also be passed.
 */
using UnityEngine;
using President.Models;

namespace President.ViewModels {
	public class BasicViewModel : ViewModel
	{
		public Command OnSelect ;
		public Command OnRequestBack ;
		public Command OnRequestClose ;

		public BasicViewModel() {
			this.OnSelect = () => { };
			this.OnRequestBack = () => {};
			this.OnRequestClose = () => {};
		}
		
		public BasicViewModel(ViewModel parent) : base(parent) {
			this.OnSelect = () => { };
			this.OnRequestBack = () => {};
			this.OnRequestClose = () => {};
		}
	}

}

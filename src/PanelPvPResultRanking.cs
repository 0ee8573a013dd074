/*
 * Result ranking panel. Setup stores the finish data and up to six visitors, and Start binds one
 * ranking tab per table entry to the matching rank and visitor. Cleanup releases the tabs and
 * disposes the bound ResultViewModel.
 */
using UnityEngine;
using System.Collections.Generic;
using President.Grid;
using President.ViewModels;
using President.Models.Apis.MultiPlay;
using President.Models;

public class PanelPvPResultRanking : Panel {

	private FinishModel finish;

    [SerializeField]
    private Table table;

    PvPResultRankingTab[] tabs = new PvPResultRankingTab[6];
    Visitor[] visitors = new Visitor[6];

	public void Setup(FinishModel finish, Visitor[] visitors)
	{
		this.finish = finish;
        var index = 0;
        // More than six visitors overflow the fixed arrays and throw.
        foreach(var visitor in visitors)
        {
            this.visitors[index] = visitor;
            ++index;
        }
	}

    protected override void Start()
	{
        base.Start();

        if (table != null)
        {
            int index = 0;
            foreach(var tabObject in table.List)
            {
                tabs[index] = tabObject.GetComponent<PvPResultRankingTab>();
                // finish.rank is 1-based, so rank 1 highlights tab 0; Setup must run before Start
                // so that finish is set.
                tabs[index].Setup(this, finish.rank - 1 == index, finish.ranks[index], visitors[index]);
                ++index;
            }
        }
    }

    public void Cleanup()
    {
        foreach(var tab in tabs)
        {
            if (tab == null)
            {
                continue;
            }
            tab.Cleanup();
        }
        var bindingContext = GetComponent<President.Binders.BindingContext>();
        if (bindingContext == null)
        {
            return;
        }
        var viewModel = bindingContext.viewModel as ResultViewModel;
        if (viewModel == null)
        {
            return;
        }
        viewModel.Dispose();
    }
}

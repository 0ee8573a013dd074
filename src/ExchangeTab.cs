using System;
using UnityEngine;
using President;
using President.Binders;
using President.Models;
using President.ViewModels;

/// <summary>
/// One gold pack in the shop's list. Initialize binds the tab to the pack; its buy button
/// raises m_model.OnPurchase, and the shop goes on with the checks and the purchase.
/// </summary>
public class ExchangeTab : MonoBehaviour
{
	/// <summary>
	/// What the tab shows of a pack, and its buy command.
	/// </summary>
	public class PurchaseViewModel : ViewModel
	{
		private readonly PurchaseModel m_purchase;

		public event Action OnPurchase = () => { };

		public PurchaseViewModel(PurchaseModel purchase)
		{
			m_purchase = purchase;
		}

		public string productId { get { return m_purchase.productId; } }
		public int gold { get { return m_purchase.gold; } }
		public string priceText { get { return m_purchase.priceText; } }
		public SpriteRepresentation image { get { return m_purchase.image; } }

		public void Purchase()
		{
			OnPurchase();
		}
	}

	public PurchaseViewModel m_model;

	public void Initialize(PurchaseModel purchase)
	{
		m_model = new PurchaseViewModel(purchase);
		var context = GetComponent<BindingContext>();
		if (context != null)
		{
			context.SetViewModel(m_model);
		}
	}
}

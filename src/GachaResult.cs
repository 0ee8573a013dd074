/*
 * Connects a gacha draw to its result screen. Setup stores the exit callback and opens the shared
 * result panel through PanelManager at depth 1000. It makes this object the receiver of the
 * panel's retry and back buttons, then passes the draw data to the panel. SetupOnRetry reads the
 * panel field, so it must run after Setup; it turns the retry model into a cost and a button
 * sprite. OnClickRetry and OnClickExit forward to the stored callbacks, and Cleanup hides the
 * panel and drops the reference.
 */
using UnityEngine;
using System.Collections.Generic;
using President.Models;
using President.Models.Defs;
using President.Grid;
using President.Views;
using DateL = System.DateTime;

using GW = Message.Common_msg;

namespace President
{
	public class GachaResult : MonoBehaviour
	{
		private GachaResultPanel panel;
		public GachaResultPanel Panel {get{return panel;}}

		private System.Action<GachaResultPanel> onRetry;
		private System.Action onExit;

		public void Setup(List<Building> building, List<Texture2D> icon, List<GachaItemModel> buildingModel, GachaItemModel mainItem, Texture2D mainItemIcon, GachaResultPanel.SpecialistData specialist,  System.Action onEnd)
		{
			onExit = onEnd;
			panel = PanelManager.Instance.Show<GachaResultPanel>("GachaResultPanel");
			panel.transform.localScale = Vector3.one;
			panel.transform.localRotation = Quaternion.identity;
			panel.transform.localPosition = new Vector3(0, 0, 1000);
			panel.RetryButton.Receiver = gameObject;
			panel.BackButton.Receiver = gameObject;
			
			panel.Setup(building, icon, buildingModel, mainItem, mainItemIcon, specialist);
		}

		public void SetupOnRetry(GachaModel retryGachaModel, System.Action<GachaResultPanel> onRetry)
		{
			this.onRetry = onRetry;

			int needNum = -1;
			SpriteRepresentation buttonImg = null;

			if (null !=retryGachaModel)
			{
				// Item gachas cost an item count and the others cost gold. With no retry model the
				// cost stays at -1, which the panel treats as a reason to hide the retry button.
				needNum = retryGachaModel.isItemGacha ? retryGachaModel.needItem.count : retryGachaModel.needGold;
				buttonImg = SpriteRepresentation.Common(retryGachaModel.buttonImg);
			}

			panel.SetupOnRetry(needNum, buttonImg, (null != retryGachaModel && retryGachaModel.isItemGacha) ? retryGachaModel.needItem.item : null);
		}

		public void Cleanup()
		{
			if (panel != null)
			{
				panel.Hide();
				panel = null;
			}
		}

		private void OnClickRetry()
		{
			if (onRetry != null)
			{
				onRetry(panel);
			}
		}

		private void OnClickExit()
		{
			if (onExit != null)
			{
				onExit();
			}
		}
	}
}

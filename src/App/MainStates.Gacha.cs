/*
 * Runs a gacha draw and its result screen as two states. GachaState invalidates GridFacade and
 * sends the draw request. Its Finish handler charges the price, creates GachaManager if needed,
 * stores the won buildings and starts the manager's setup. Update then waits for completion plus a
 * click, or a forced skip, before entering GachaResultState with the same model. The result state
 * shows the outcome and, outside the tutorial, offers a retry. Once isEnd is set, its End
 * coroutine fades out, cleans up the manager and either re-enters GachaState to retry or destroys
 * the manager and enters ShopState.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using President.Grid;
using President.Models;
using President.Models.Defs;
using President.ViewModels;
using System.Linq;

namespace President.App
{
	namespace MainStates
	{
		public class GachaResultState : PlayingState
		{
			/// <summary>
			/// Replaced in SetupRetryButton by the matching entry from the elected list; handed to
			/// GachaState when a retry is confirmed.
			/// </summary>
			GachaModel model;
			/// <summary>
			/// Set by the manager's result callback, by a confirmed retry or by OnBack; Update
			/// polls it to start End.
			/// </summary>
			bool isEnd = false;
			bool isRetry = false;
			/// <summary>
			/// Cleared when End starts, so Update launches the coroutine only once.
			/// </summary>
			bool isEndCheck = true;
			bool isGold = false;
			/// <summary>
			/// Copied from the tutorial flag when the manager reports the result finished; End uses
			/// it to choose how ShopState is set up.
			/// </summary>
			bool isInGameState = false;

			public GachaModel Model{ get{ return model; } set{ model = value; } }
			public override bool isReadyForNotify { get { return false; } }

			protected override void EnterImpl()
			{
				isEnd = false;
				isRetry = false;
				isInGameState = false;
				//抽選前に仮に生成した建物の親子関係を削除する
				foreach(var b in SingletonBehaviour<GachaManager>.Instance.TemporaryBuildings)
				{
					b.transform.parent = null;
				}
				SetupResult(SingletonBehaviour<GachaManager>.Instance.IsTutorial);
				
				Singleton<SoundManager>.Instance.PlayBGM("cty_bgm_Roulette_loop", 1.0f);
				Singleton<SoundManager>.Instance.PlaySE("014_e_hanabi");
			}

			void SetupResult(bool isTutorial)
			{

				// The callback marks the screen finished and records whether this was a tutorial
				// draw.
				SingletonBehaviour<GachaManager>.Instance.SetupResult(
					() => {
						isEnd = true;
						isInGameState = isTutorial;
					}
				);
				// Tutorial draws get no retry action.
				if(isTutorial == false)
				{
					SetupRetryButton();
				}
				SingletonBehaviour<Fade>.Instance.In();
			}

			void SetupRetryButton()
			{
				var list = SingletonBehaviour<GachaManager>.Instance.ElectedModel.List;
				if(list == null)
				{
					return;
				}
				// If there is no list or no entry equal to the current model, no retry action is
				// registered.
				var m = list.gachas.FirstOrDefault((gm) => { return model.Equals (gm); });
				if(m == null)
				{
					return;
				}
				model = m;

				// Presses are ignored once a retry is confirmed or the screen is ending. Buttons
				// stay disabled while the confirm dialog is open, and cancelling or failing the
				// payment check enables them again.
				Action<GachaResultPanel> retryAction = (GachaResultPanel p) => {
					//:::処理ちゅうは押せんやつ
					if(isRetry || isEnd || p == null) return;
					
					p.RetryButton.enabled = false;
					p.DisableButtons();
					if(model.isItemGacha)
					{
						string retryLabel = string.Format(GameString.GetString(Message.Common_msg.CHECK_ROULETTE_RETRY), model.needItem.item.name, model.needItem.count);

						GameUI.Instance.ShowConfirmPanel( retryLabel,
														  ()=>{
															  // Item gachas check the price through IsPayable,
															  // while gold gachas compare needGold with the user's
															  // gold directly. For example, needGold 300 against
															  // 250 gold shows the insufficient-gold dialog.
															  if(currentUser.IsPayable(model.price))
															  {
															    // Both flags together make End re-enter GachaState
															    // with this model.
															    isEnd = true;
															    isRetry = true;
															  }
															  else
															  {
																GameUI.Instance.ShowInsufficient(PayableResult.CannotFillItemByGold);
																p.RetryButton.enabled = true;
																p.EnableButtons();
															  }
														  },
														  ()=>{
																p.RetryButton.enabled = true;
																p.EnableButtons();
														  });
					}
					else
					{
						var retryLabel = string.Format(GameString.GetString(Message.Common_msg.CHECK_ROULETTE_RETRY), GameString.GetString(Message.Common_msg.GOLD), model.needGold);
						GameUI.Instance.ShowConfirmPanel( retryLabel,
														  ()=>{
															  if(model.needGold <= facade.currentUser.gold)
															  {
															    isEnd = true;
															    isRetry = true;
															  }
															  else
															  {
																GameUI.Instance.ShowInsufficient(PayableResult.InsufficientGold);
																p.RetryButton.enabled = true;
																p.EnableButtons();
															  }
														  },
														  ()=>{
																p.RetryButton.enabled = true;
																p.EnableButtons();
														  });
					}
				};
				SingletonBehaviour<GachaManager>.Instance.SetupResultOnRetry(model, retryAction);
			}

			protected override void LeaveImpl()
			{
				// Validate pairs with the Invalidate done when GachaState entered.
				if(SingletonBehaviour<GridFacade>.Instance != null) SingletonBehaviour<GridFacade>.Instance.Validate();
				if(Singleton<SoundManager>.Instance != null)
				{
					Singleton<SoundManager>.Instance.StopSE("014_e_hanabi", 0.0f);
				}
				// On retry only the BGM is stopped and the sound stack is left alone because
				// GachaState runs again; otherwise Pop pairs with the Push made when the manager
				// was created, and the screen fades in.
				if(isRetry)
					Singleton<SoundManager>.Instance.StopBGM("cty_bgm_Roulette_loop", 1.0f);
				else
				{
					if(Singleton<SoundManager>.Instance != null)
					{
						Singleton<SoundManager>.Instance.Pop();
					}
					SingletonBehaviour<Fade>.Instance.In();
				}
			}

			protected override void Update()
			{
				base.Update();
				
				if(isEndCheck == true && isEnd == true)
				{
					isEndCheck = false;
					StartCoroutine(End());
				}
			}

			IEnumerator End()
			{
				// Cleanup waits for the fade-out, so the teardown is not visible.
				yield return SingletonBehaviour<Fade>.Instance.Out();
				if(SingletonBehaviour<GachaManager>.Instance != null)
				{
					SingletonBehaviour<GachaManager>.Instance.CleanupResult();
					SingletonBehaviour<GachaManager>.Instance.Cleanup();
				}
				if(isRetry == true && model != null)
				{
					Enter<MainStates.GachaState>((s) => { s.Model = model; });
				}
				else
				{
					// The manager is destroyed and the grid camera renders for exactly one frame,
					// up to WaitForEndOfFrame, before being turned off again.
					GameObject.Destroy(SingletonBehaviour<GachaManager>.Instance.gameObject);
					SingletonBehaviour<GridCamera>.Instance.gameObject.SetActive(true);
					SingletonBehaviour<GridCamera>.Instance.camera.enabled = true;
					yield return new UnityEngine.WaitForEndOfFrame();
					SingletonBehaviour<GridCamera>.Instance.camera.enabled = false;
					SingletonBehaviour<GridCamera>.Instance.gameObject.SetActive(false);
					// A tutorial draw opens the shop with its close panel set up.
					if(isInGameState)
						Enter<MainStates.ShopState>((s) => { s.SetupClosePanel(true); });
					else
						Enter<MainStates.ShopState>((s) => {
							if(isGold)
							{
								s.SetupViewGold(true);
							}
						});
				}
			}

			public override void OnBack()
			{
				// Back never leaves directly; it ends the screen through End on the next Update.
				isEnd = true;
			}
		}

		public class GachaState : PlayingState
		{
			GachaModel model;
			/// <summary>
			/// Set when an error alert is dismissed, just before rebooting; LeaveImpl then pops
			/// sound, validates GridFacade and destroys the manager.
			/// </summary>
			bool isErrorExit = false;

			GameObject gachaManager;
			GachaPanel panel;

			public GachaModel Model{ get{ return model; } set{ model = value; } }
			public override bool isReadyForNotify { get { return false; } }

			protected override void EnterImpl()
			{
				isErrorExit = false;
				// The gold is read before the request and sent along with needGold.
				var gold = GridFacade.Instance.currentUser.gold;
				var gachaSetIds = model.gachaSets.Select(g => g.id).ToList();

				// Stays invalidated through the result screen; it is validated in
				// GachaResultState.LeaveImpl or in the error branch of LeaveImpl.
				SingletonBehaviour<GridFacade>.Instance.Invalidate();

				// Item gachas use GachaDrawPrice and send no gold; both requests reply to Finish.
				if(model.isItemGacha)
				{
					HttpManager.I.GachaDrawPrice(model.id, gachaSetIds, Finish);
				}
				else
				{
					HttpManager.I.GachaDraw(model.id, gachaSetIds, gold, model.needGold, Finish);
				}
			}

			protected override void LeaveImpl()
			{
				//:::処理を停止する
				if(SingletonBehaviour<FramerateController>.Instance != null)
				{
					// Pairs with the Register done in Finish.
					SingletonBehaviour<FramerateController>.Instance.Unregister(SingletonBehaviour<GachaManager>.Instance);
				}
				Singleton<SoundManager>.Instance.StopBGM("cty_bgm_Roulette_oneshot", 1.0f);
				Singleton<SoundManager>.Instance.StopSE("013_e_roulette_end", 0.0f);
				Singleton<SoundManager>.Instance.StopSE("cty_se_roulette_end", 0.0f);
				if(panel != null)
				{
					panel.Hide();
					panel = null;
				}
				if(isErrorExit == true)
				{
					Singleton<SoundManager>.Instance.Pop();
					SingletonBehaviour<GridFacade>.Instance.Validate();
					if(SingletonBehaviour<GachaManager>.Instance != null)
					{
						SingletonBehaviour<GachaManager>.Instance.Cleanup();
						GameObject.Destroy(SingletonBehaviour<GachaManager>.Instance.gameObject);
					}
				}
				else
				{
					if(Singleton<SoundManager>.Instance != null)
					{
					}
					// On a normal exit the manager is kept for the result state and only
					// CleanupMain runs.
					if(SingletonBehaviour<GachaManager>.Instance != null)
					{
						SingletonBehaviour<GachaManager>.Instance.CleanupMain();
					}
				}
			}

			protected override void Update()
			{
				base.Update();
				if(SingletonBehaviour<GachaManager>.Instance == null) return;
				if(SingletonBehaviour<GachaManager>.Instance.IsCompleteSetup == false) return;
				
				// Because && binds tighter than ||, this reads as (IsComplete and a click) or
				// IsForcedSkip, so a forced skip advances without a click.
				if(SingletonBehaviour<GachaManager>.Instance.IsComplete() && UnityEngine.Input.GetMouseButtonDown(0) || SingletonBehaviour<GachaManager>.Instance.IsForcedSkip)
				{
					Enter<MainStates.GachaResultState>((s) => { s.Model = model; });
				}
			}

			public override void OnBack(){}

			void Finish(Error error, GachaDrawModel drawModel)
			{
				if (!error.hasError) {
					// The price is charged locally only after the server reports no error.
					currentUser.Pay(model.price);
					// The manager is created once under Main with an identity local transform; the
					// sound stack is pushed only on creation.
					if(SingletonBehaviour<GachaManager>.Instance == null)
					{
						Singleton<SoundManager>.I.Push();
						gachaManager = (GameObject)GameObject.Instantiate(Resources.Load("Common/GachaManager"));
						gachaManager.transform.parent = SingletonBehaviour<Main>.Instance.transform;
						gachaManager.transform.localPosition = UnityEngine.Vector3.zero;
						gachaManager.transform.localRotation = UnityEngine.Quaternion.identity;
						gachaManager.transform.localScale = UnityEngine.Vector2.one;
					}

					SingletonBehaviour<FramerateController>.Instance.Register(SingletonBehaviour<GachaManager>.Instance);

					//:::ガチャ結果を追加する
					if(drawModel.bonus.Count > 0)
					{
						currentUser.notice += drawModel.bonus.Count;
						currentUser.SetDirty(false, false);
					}
					// For present draws, each item goes to storage when Addable accepts its count;
					// otherwise that count is added to notice. For example, an item of count 2
					// that does not fit adds 2 to notice.
					if(drawModel.isPresent)
					{
						foreach(var a in drawModel.items)
						{
							if(SingletonBehaviour<GridFacade>.Instance.currentUser.storageBuildings.Addable(a.count) == true)
							{
								var def = Def<BuildingDef>.Get(a.buildingId);
								SingletonBehaviour<GridFacade>.Instance.currentUser.storageBuildings.Add(def.defaultParam, a.count, true, true);
							}
							else
							{
								//:::置き場が無いのでプレゼントモーダルのカウントに置く
								currentUser.notice += a.count;
							}
						}
						if(drawModel.mainItem != null)
						{
							if(SingletonBehaviour<GridFacade>.Instance.currentUser.storageBuildings.Addable(drawModel.mainItem.count) == true)
							{
								var def = Def<BuildingDef>.Get(drawModel.mainItem.buildingId);
								SingletonBehaviour<GridFacade>.Instance.currentUser.storageBuildings.Add(def.defaultParam, drawModel.mainItem.count, true, true);
							}
							else
							{
								currentUser.notice += drawModel.mainItem.count;
							}
						}
						currentUser.SetDirty(false, false);
					}
					else
					{
						//:::デフォルトで出ていた家具はガチャ抽選結果の建物なのでプレゼントモーダルの置き場所を参照してはいけない
						//なので通常の追加を行う
						foreach(var a in drawModel.items)
						{
							var def = Def<BuildingDef>.Get(a.buildingId);
							SingletonBehaviour<GridFacade>.Instance.currentUser.storageBuildings.Add(def.defaultParam, a.count, true, true);
						}
						if(drawModel.mainItem != null)
						{
							var def = Def<BuildingDef>.Get(drawModel.mainItem.buildingId);
							SingletonBehaviour<GridFacade>.Instance.currentUser.storageBuildings.Add(def.defaultParam, drawModel.mainItem.count, true, true);
						}
					}

					// The panel appears and the screen fades in after the manager's setup
					// finishes; if setup fails, an alert is shown and dismissing it reboots.
					SingletonBehaviour<GachaManager>.Instance.StartCoroutine(
						SingletonBehaviour<GachaManager>.Instance.Setup(model, drawModel, (isSuccess) => {
							panel = panels.Show<GachaPanel>("GachaPanel");
							panel.Setup(SingletonBehaviour<GachaManager>.Instance);
							SingletonBehaviour<Fade>.Instance.In();

							if(isSuccess == false)
							{
								GameUI.Instance.ShowAlertDialog(error.message, () => {
									isErrorExit = true;
									Singleton<SoundManager>.Instance.Pop();
									Main.RebootImmediate();
								});
							}
						})
					);
				} else {
					// A server error charges nothing and reboots once the alert is dismissed.
					SingletonBehaviour<Fade>.Instance.In();
					GameUI.Instance.ShowAlertDialog(error.message, () => {
						isErrorExit = true;
						Main.RebootImmediate();
					});
				}
				// Runs on both the success and the error path.
				SingletonBehaviour<GridFacade>.Instance.currentUser.Emit(UserModel.EventType.ALL);
			}
		}
	}
}

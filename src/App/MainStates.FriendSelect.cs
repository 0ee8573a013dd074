/*
 * Walks the login user through choosing a passport, meaning a visitor model and colour variation,
 * before opening the friend list. On entry, a user whose passport is already set goes straight to
 * the friend panel; otherwise the manual panel leads to the visitor setting panel, which fills
 * m_editedPassportModel, and then to the confirm panel, which sends SetPassport. A successful
 * reply copies the choice into the user's passport and moves forward. Back disposes the list view
 * model and returns to InGameState, while Forward disposes it and rebuilds the friend panel.
 */
using UnityEngine;
using System;
using President.Grid;
using President.ViewModels;
using President.Networking;
using President.Models;
using President.Models.Apis;
using President.Views;

namespace President.App
{
	namespace MainStates
	{
		public class FriendSelectState : PlayingState
		{
			/// <summary>
			/// True from sending SetPassport until its reply arrives; while set, the confirm
			/// panel's close action returns early, so the user cannot leave mid-request.
			/// </summary>
			bool m_Connecting = false;
			UserModel target { get { return GridFacade.Instance.loginUser; } }
			/// <summary>
			/// Holds the selection between the visitor panel and the confirm panel; only passportId
			/// and variationNum are filled in.
			/// </summary>
			PassportModel m_editedPassportModel = new PassportModel();
			FriendListViewModel m_listViewModel;


			void ShowTutorialPanel()
			{
				var panel = panels.Show<BasicPanel>("PassportManualPanel");
				panel.OnRequestClose += () =>
				{
					ShowVisitorPanel();
					panel.Hide();
				};
				m_basePanel = panel;
			}
			void ShowBirthPanel()
			{
				var viewModel = new BirthViewModel(true);

				var panel = panels.Show<BirthPanel>("BirthPanel", viewModel);
				panel.Set(BirthModel.defaultBirthday);

				viewModel.OnClose = () => Back();

				viewModel.OnNext = () => {
					// A year or month of 0 counts as not chosen.
					if(panel.year == 0 || panel.month == 0)
					{
						GameUI.Instance.ShowAlertDialog(GameString.GetString(Message.Common_msg.PASSPORT_FAILD_INVALID_BIRTHDAY), () => {});
						return;
					}
					else
					{
						// The day is fixed to 1, so the current month passes the future check: for
						// any time in that month, the 1st is not later than now.
						var date = new System.DateTime(panel.year, panel.month, 1);
						if(TimeProvider.time < date)
						{
							GameUI.Instance.ShowAlertDialog(GameString.GetString(Message.Common_msg.PASSPORT_FAILD_FUTURE_BIRTHDAY), () => {});
							return;
						}
					}

					target.birth.birthday = new System.DateTime(panel.year, panel.month, 1);
					ShowVisitorPanel();
				};

				m_basePanel = panel;
			}
			void ShowVisitorPanel()
			{
				panels.Hide();

				// A user who already has a passport skips the picker; ShowConfirmPanel then
				// forwards at once.
				if(target.passport.isSetPassport)
				{
					ShowConfirmPanel();
					return;
				}

				var model = new VisitorSettingViewModel();

				var panel = panels.Show<VisitorSettingPanel>("VisitorSettingPanel", model);
				model.OnClose = () => Back();
				model.OnNext = () =>
				{
					panel.Lock();
					panel.DestroyModelRoot();

					m_editedPassportModel.passportId = model.selectedModelId;
					m_editedPassportModel.variationNum = model.selectedColorIndex;

					ShowConfirmPanel();
				};
				model.OnSetVisitorModel = v =>
				{
					// A null visitor model means the asset failed to load, and the error leaves
					// the state through Back.
					if(v == null)
					{
						ProcessError(Error.AssetLoadingError, e => Back());
					}
					else
					{
						panel.SetModel(v);
					}
				};

				// Loading waits until the panel is showing and starts from the user's current
				// passport id and variation.
				panel.PanelShowing += () =>
				{
					var user = target;
					model.LoadModel(user.passport.passportId, user.passport.variationNum, true);
				};

				m_basePanel = panel;
			}
			void ShowConfirmPanel()
			{
				var user = target;

				if(target.passport.isSetPassport)
				{
					Forward();
					return;
				}

				var model = new VisitorConfirmViewModel();
				var panel = panels.Show<VisitorConfirmPanel>("VisitorConfirmPanel", model);
				panel.CreateModel(m_editedPassportModel);
				model.OnClose = () =>
				{
					if(m_Connecting)
						return;

					panels.Hide();
					ShowVisitorPanel();
				};
				model.OnNext = () =>
				{
					m_Connecting = true;
					// On error the flag is cleared and the alert's close leaves via Back; on
					// success the local passport is updated, so a later entry skips setup.
					WithNetwork(new SetPassport(m_editedPassportModel.passportId, m_editedPassportModel.variationNum).Request((e1, _) =>
					{
						if(e1.hasError)
						{
							m_Connecting = false;
							GameUI.Instance.ShowAlertDialog(e1.message, () => Back());
							return;
						}
						else
						{
							user.passport.isSetPassport = true;
							user.passport.passportId = m_editedPassportModel.passportId;
							user.passport.variationNum = m_editedPassportModel.variationNum;

							m_Connecting = false;
							Forward();
						}
					}));
				};
			}

			protected override void EnterImpl()
			{
				if(target.passport.isSetPassport)
					Forward();
				else
					ShowTutorialPanel();
			}

			public override void OnBack()
			{
				// The back press goes to ViewPanelsHide first; only when it returns false does the
				// state leave.
				if(!ViewPanelsHide())
					Back();
			}

			void ShowFriendSelectPanle()
			{
				var viewModel = new FriendListViewModel(manager.settingModel);
				m_listViewModel = viewModel;

				m_listViewModel.OnAsyncOperation += AsyncOperation;
				m_listViewModel.OnIncompatibleVersion += OnIncompatibleVersion;
				var panel = panels.Show<PanelFriend>("FriendPanel2", viewModel);
				panel.OnRequestClose += Back;
				panel.OnRequestBack += Back;

				m_basePanel = panel;
			}
			void AsyncOperation(YieldInstruction action)
			{
				// Operations requested after this state stops being active are dropped.
				if(isActiveState)
					WithNetwork(action);
			}
			void Back()
			{
				if(m_listViewModel != null) m_listViewModel.Dispose();

				panels.Hide();
				manager.State<Main>().Enter<InGameState>();
			}
			void Forward()
			{
				// Any list view model from an earlier showing is disposed before a new one
				// replaces it.
				if(m_listViewModel != null) m_listViewModel.Dispose();

				panels.Hide();
				ShowFriendSelectPanle();
			}

			void OnIncompatibleVersion()
			{
				ShowUpdateRequiredPanel(() => {});
			}
		}
	}
}

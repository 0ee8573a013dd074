using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models;

namespace President.ViewModels
{
	/// <summary>
	/// The friend screen: the users the player follows and the users who follow the player,
	/// loaded from the server when the screen opens (more are loaded page by page). Loads run
	/// through OnAsyncOperation, so the screen can show that it is waiting.
	/// </summary>
	public class FriendListViewModel : FriendViewModel
	{
		private SettingModel m_setting;
		private FriendUserModel m_model;
		private List<UserViewModel> m_follows = new List<UserViewModel>();
		private List<UserViewModel> m_followers = new List<UserViewModel>();

		public event Action<YieldInstruction> OnAsyncOperation = (x) => { };

		public FriendListViewModel(SettingModel setting)
		{
			m_setting = setting;
			isLoading = true;
			// Started after the constructor so the screen can subscribe first.
			UnityUtils.InvokeAfterFrame(SingletonBehaviour<App.Main>.Instance, () => OnAsyncOperation(FriendUserModel.Load(OnLoad)));
		}

		public IEnumerable<UserViewModel> follows { get { return m_follows; } }

		public IEnumerable<UserViewModel> followers { get { return m_followers; } }

		public int followCount { get { return m_model != null ? m_model.followCount : 0; } }

		public int followerCount { get { return m_model != null ? m_model.followerCount : 0; } }

		/// <summary>
		/// Set once the screen is closing; nothing is loaded after that.
		/// </summary>
		public bool isClosing { get; private set; }

		private void OnLoad(FriendUserModel model)
		{
			isLoading = false;
			if (isClosing)
			{
				return;
			}
			SetModel(model);
		}

		private void SetModel(FriendUserModel model)
		{
			m_model = model;
			m_model.OnEvent += Rebuild;
			Rebuild();
		}

		private void Rebuild()
		{
			if (m_model == null)
			{
				return;
			}
			m_follows = m_model.follows.Select(x => new UserViewModel(x)).ToList();
			m_followers = m_model.followers.Select(x => new UserViewModel(x)).ToList();
			SetDirty();
		}

		public void OnLoadFollows()
		{
			if (m_model != null && !isClosing)
			{
				OnAsyncOperation(m_model.AddLoadFollows());
			}
		}

		public void OnLoadFollowers()
		{
			if (m_model != null && !isClosing)
			{
				OnAsyncOperation(m_model.AddLoadFollowers());
			}
		}

		public void OnShowClose()
		{
			isClosing = true;
		}

		protected override void UpdateFollow(FriendUserModel model)
		{
			if (m_model != null)
			{
				m_model.OnEvent -= Rebuild;
			}
			SetModel(model);
		}

		protected override void RemoveUser(UserViewModel user)
		{
			m_follows.RemoveAll(x => x.userId == user.userId);
			m_followers.RemoveAll(x => x.userId == user.userId);
			SetDirty();
		}

		public override void Dispose()
		{
			if (m_model != null)
			{
				m_model.OnEvent -= Rebuild;
			}
			base.Dispose();
		}
	}
}

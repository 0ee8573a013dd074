/*
 * Shows a thank-you panel above a visitor on the grid, with thank, follow and unfollow buttons.
 * Set binds a visitor on first use, switches to a different one later, or re-shows the same one,
 * replaying the pop-in animation each time. While the panel is enabled, LateUpdate keeps it placed
 * above the visitor in UI space. m_request lets only one follow or unfollow request run at a time;
 * Hide and OnDisable clear it.
 */
using UnityEngine;
using President.Grid;
using President.ViewModels;
using President.Models;
using President.Views;
using President.Binders;

namespace President
{
	public class ThankYou :  MonoBehaviour
	{
		ThankYouViewModel           m_viewmodel;
		[SerializeField]
		BindingContext              m_context;
		[SerializeField]
		FaceIcon                    m_face;

		[SerializeField]
		private Animation m_anim;

		private Visitor             m_visitor;
		/// <summary>
		/// True while a follow change is waiting for its callback.
		/// </summary>
		private bool                m_request;

		void LateUpdate()
		{
			if (m_viewmodel != null) {
				if (m_visitor == null) {
					Hide ();
				}
				if (m_viewmodel.enableUI) {
					// Visitor position plus 35 units up goes through the grid camera to screen
					// space, then to UI camera world space with z fixed at 500.
					Vector2 screenTargetPos = GridCamera.Instance.WorldToScreen(m_visitor.transform.position + Vector3.up * 35.0f);
					Vector3 worldPoint = UICamera.Instance.mainCamera.camera.ScreenToWorldPoint(screenTargetPos);
					worldPoint.z = 500;
					m_context.transform.position = worldPoint;
				}
			}
		}

		public void Set(Visitor visitor)
		{
			if(m_visitor == null)
			{
				// First visitor: the view model is created and its three events wired once; later
				// calls reuse it.
				m_visitor = visitor;
				m_viewmodel = new ThankYouViewModel(visitor);
				m_viewmodel.OnThankYou += OnThankYou;
				m_viewmodel.OnFollow += OnFollow;
				m_viewmodel.OnUnFollow += OnUnFollow;
				m_context.SetViewModel(m_viewmodel);

				// Scale is zeroed before playing so the animation grows the panel from nothing.
				m_anim.transform.localScale = Vector3.zero;
				m_anim.Play();

				m_face.Setup(visitor);
			}
			else if(m_visitor != visitor)
			{
				m_visitor = visitor;
				// A different visitor reuses the same view model, so its event handlers stay
				// attached.
				m_viewmodel.UpdateModel(visitor);
				m_anim.transform.localScale = Vector3.zero;
				m_anim.Play();

				m_face.Setup(visitor);

				m_viewmodel.SetDirty();
			}
			else
			{
				// The same visitor again re-enables the UI that Hide turned off.
				m_viewmodel.enableUI = true;
				m_anim.transform.localScale = Vector3.zero;
				m_anim.Play();
				m_viewmodel.SetDirty();
			}
		}

		public void Hide()
		{
			if (m_viewmodel != null) {
				m_request = false;
				m_viewmodel.enableUI = false;
				m_viewmodel.SetDirty ();
			}
		}

		public void OnDisable()
		{
			if (m_viewmodel != null) {
				m_request = false;
				// Unbinds the context but keeps the view model, so a later Set reuses it.
				m_context.SetViewModel (null);
			}
		}

		// さっちコール
		public void OnThankYou()
		{
			// The visitor is marked as thanked locally before the request goes out.
			m_visitor.model.sendThankYou = true;
			Hide ();
			Models.Session.current.user.VisitorThankYou (m_visitor.model.id);
		}

		// フォローするボタン
		public void OnFollow()
		{
			if( ! m_request ) {
				m_request = true;

				// The callback clears the flag and stores the new follow state on the visitor's
				// model; until it runs, further follow and unfollow presses are ignored unless
				// Hide or OnDisable clears the flag.
				UserRelationshipModel.SetFollow(m_visitor.model.id,true,(FriendUserModel model) => {
					
					m_request = false;
					m_visitor.model.isFollow = true;
					m_viewmodel.SetDirty();
					
				});
			}
		}

		// きらいなやつ登録ボタン
		public void OnUnFollow()
		{
			if( ! m_request ) {
				m_request = true;

				UserRelationshipModel.SetFollow(m_visitor.model.id,false,(FriendUserModel model) => {
					
					m_request = false;
					m_visitor.model.isFollow = false;
					m_viewmodel.SetDirty();
					
				});
			}
		}

		public void OnUpdateFollowStatus()
		{
			// Lets outside code refresh the bindings after the follow state changed elsewhere.
			m_viewmodel.SetDirty ();
		}
	}
}

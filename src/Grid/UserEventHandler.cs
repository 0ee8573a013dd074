/*
 * Base for grid components that react to user events: facade looks up the sibling GridFacade on
 * every access, and handleAllUsers defaults to false.
 */
using UnityEngine;
using President.Models;

namespace President.Grid
{
	public abstract class UserEventHandler : MonoBehaviour
	{
        protected GridFacade facade
        {
            get
            {
                return GetComponent<GridFacade>();
            }
        }
        protected GridCamera gridCamera
        {
            get
            {
                return SingletonBehaviour<GridCamera>.Instance;
            }
        }
        public virtual bool handleAllUsers
        {
            get
            {
                return false;
            }
        }
        public abstract void HandleEvent(UserModel.Event evt);
	}
}

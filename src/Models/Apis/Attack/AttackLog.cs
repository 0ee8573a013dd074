/*
 * Requests the attack log, posting whether the call happens at login. The response is read as a
 * list of AttackLogModel.
 */
using UnityEngine;
using System.Collections.Generic;

using President.Models.Apis;

using President.Networking;

namespace President.Models.Apis.Attack
{
    [EntryPoint("/attack/log")]
	public class AttackLog : Api<List<AttackLogModel>>
    {   
		[PostParam("login")]
        protected bool m_login;


        public AttackLog(bool isLogin)
		{
			m_login = isLogin;
		}

        public bool login{get{return m_login;}}
	}
	
}

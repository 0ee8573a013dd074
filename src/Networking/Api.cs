/*
 * Base for HTTP API calls. Each instance gets a fresh token from the hash generator, sent as the
 * "rcToken" post parameter, and InheritTokenFrom can reuse another call's token. The generic
 * subclass reads its EntryPoint attribute for the path, region key and default region. It builds
 * the URL from the credentials' scheme, the resolved region and the API host, and gathers
 * PostParam fields by reflection. Every request overload funnels into the three-argument form,
 * which goes through ApiRequester. A static registry of weak references lets live calls be dumped.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using President.Models;
using President.Models.Apis;

namespace President.Networking
{
	public abstract class Api
	{
		//## Public/Protected static properties
		private static object lockRoot = new object();
		/// <summary>
		/// Weak references do not keep calls alive; every access is guarded by lockRoot.
		/// </summary>
		private static List<WeakReference<Api>> s_apis = new List<WeakReference<Api>>();

		//## Public property
		public bool waitSignal { get; private set; }

		//## Private properties
		[PostParam("rcToken")]
		protected string m_token;

		//## Constructor / Destructor section
		public Api()
		{
			m_token = HashGenerator.defaultGenerator.Generate();
		}

		~Api()
		{}

		//## Public/Protected static functions
		public static void Add(Api api)
		{
			lock (lockRoot)
			{
				s_apis.Add(new WeakReference<Api>(api));
			}
		}

		public static void Remove(Api api)
		{
			lock (lockRoot)
			{
				// Rebuilds the list, dropping the given call along with any references that are no
				// longer alive.
				s_apis = s_apis.Where(x => x.IsAlive && x.Target != api).ToList();
			}
		}

		public static void Dump()
		{
			Debug.Log("dump apis");

			lock (lockRoot)
			{
				foreach (var api in s_apis.Where(x => x.IsAlive))
				{
					Debug.Log(string.Format("{0}", api.Target));
				}
			}
		}
		//## Public/Protected abstract functions
		public abstract string GetPartialURL();
		public abstract string GetRegionApiKey();
		public abstract string GetRegionURL();
		public abstract string GetURL();
		public abstract bool HasPostParams();
		public abstract void SetPostParams(Dictionary<string, string> table);
		public abstract Hashtable GetPostParams();
		public abstract YieldInstruction Request(Action<Error, object> callback);

		//## Public properties section
		public virtual bool forceAdjustTime { get { return false; } }
		public string token { get { return m_token; } }

		//## Functions
		public void SetWaitSignal(bool wait)
		{
			waitSignal = wait;
		}
	}

	/// <summary>
	/// @brief Pure virtual class
	/// </summary>
	public abstract class Api<T> : Api
	{
		//## Public/Protected static properties
		protected static Logger logger = new Logger("api");

		//## Constructor / Destructor section
		protected Api()
		{}

		//## Functions
		public Api<T> InheritTokenFrom(Api api)
		{
			// A null source keeps the call's own token; returning this allows chaining.
			if(api != null)
				m_token = api.token;
			return this;
		}

		public static Type GetResponseType()
		{
			return typeof(T);
		}

		public override string GetPartialURL()
		{
			return GetType().GetAttribute<EntryPointAttribute>().prefixedPartialUrl;
		}

		public override string GetRegionApiKey()
		{
			return GetType().GetAttribute<EntryPointAttribute>().regeionApiKey;
		}

		public override string GetRegionURL()
		{
			// Resolution order is the region manager's entry for the key, then the player prefs
			// region, then the attribute default, then "near". Only a manager value of
			// "CITY_REGION" is replaced by the requester's city region.
			string region = ApiRegionManager.Instance.GetRegion(GetRegionApiKey());

			if (string.IsNullOrEmpty(region))
			{
				region = SingletonBehaviour<President.App.Main>.Instance.playerPrefsModel.region;

				if (string.IsNullOrEmpty(region))
				{
					region = GetType().GetAttribute<EntryPointAttribute>().defaultRegion;

					if (string.IsNullOrEmpty(region))
					{
						region = "near";
					}
				}
			}
			else if (region == "CITY_REGION")
			{
				region = ApiRequester.Instance.cityRegion;
			}

			return region;
		}

		public override string GetURL()
		{
			// The staging host joins region and host with "-", and every other host uses ".". For
			// a region R and host H, this gives R-H versus R.H, followed by the partial path.
			if (SingletonBehaviour<Credentials>.Instance.hostType == Credentials.HostType.STAGING_AWS20)
			{
				return SingletonBehaviour<Credentials>.Instance.http + GetRegionURL() + "-" + SingletonBehaviour<Credentials>.Instance.apiHost + GetPartialURL();
			}
			else
			{
				return SingletonBehaviour<Credentials>.Instance.http + GetRegionURL() + "." + SingletonBehaviour<Credentials>.Instance.apiHost + GetPartialURL();
			}
		}

		public override void SetPostParams(Dictionary<string, string> table)
		{
			EachPostParams((attr, f) =>
			{
				// Every PostParam name must be present in the table, or the dictionary lookup
				// throws. Each string is converted to the field's type with Convert.ChangeType.
				f.SetValue(this, Convert.ChangeType(table[attr.name], f.FieldType));
			});
		}

		public override bool HasPostParams()
		{
			var cnt = 0;
			EachPostParams((x, y) =>
			{
				cnt++;
			});
			return 0 < cnt;
		}

		public override Hashtable GetPostParams()
		{
			Hashtable ret = new Hashtable();
			EachPostParams((attr, f) =>
			{
				ret[attr.name] = f.GetValue(this);
			});
			return ret;
		}

		private void EachPostParams(Action<PostParamAttribute, FieldInfo> callback)
		{
			// Static fields are included, as are inherited protected ones such as the token field.
			foreach (FieldInfo fld in GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static))
			{
				var attr = fld.GetAttribute<PostParamAttribute>();
				if (attr != null)
				{
					callback(attr, fld);
				}
			}
		}

		public override YieldInstruction Request(Action<Error, object> callback)
		{
			return Request((e, res, headers) =>
			{
				callback(e, res);
			});
		}
		
		public YieldInstruction Request(Action<Error, T> callback)
		{
			return Request((e, res, headers) =>
			{
				callback(e, res);
			});
		}

		public YieldInstruction Request(Action<Error, T, Dictionary<string, string>> callback)
		{
			// The requester's third value is forwarded as the header dictionary in the caller's
			// callback.
			return ApiRequester.Instance.Request<T>(this, (error, response, www) =>
			{
				callback.SafeInvoke(error, response, www);
			});
		}

		public override string ToString()
		{
			var builder = new StringBuilder();
			builder.Append(GetURL());
			builder.Append("{");
			var data = GetPostParams();
			foreach (var key in data.Keys)
			{
				// Produces the URL followed by each post parameter as "name = json, " inside
				// braces, which includes the token.
				builder.AppendFormat("{0} = {1}, ", key, Serializer.jsonSerializer.Serialize(data[key]));
			}
			builder.Append("}");
			return builder.ToString();
		}
	}
}

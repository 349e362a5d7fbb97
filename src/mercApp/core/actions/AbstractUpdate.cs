/*
 * Base for every server action: a subclass names the action and adds its fields, Run records the
 * send time and hands the action to App, and App later calls back GetForm, GetBinder and the
 * result hooks. On success, the reply's timestamps correct the client's view of server time, the
 * returned models replace the shared ones and raise change events, a refresh timer is set for the
 * next known deadline, and server events fire; then the subclass hook and the caller's delegate
 * run. Errors also apply any returned models before the error handler sees them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BestHTTP;
using BestHTTP.Forms;
using mercApp.models;
using mercApp.models.profiles;
using mercApp.models.types;
using Newtonsoft.Json;
using scene.ui;
using mercApp.core.serverEvent;
using UnityEngine;

namespace mercApp.core.actions {

	public abstract class AbstractUpdate {

		/// <summary>
		/// Maps type names in the reply to concrete profile and server event types.
		/// </summary>
		protected static readonly Dictionary<string, Type> DEFAULT_MAPPINGS = new Dictionary<string, Type> {
			{"user", typeof(UserProfile)},
			{"group", typeof(GroupProfile)},
			{"npc", typeof(NpcProfile)},
			{"admin", typeof(AdminProfile)},
			{"clearMapEvent", typeof(ClearMapEvent)},
			{"clearClanEvent", typeof(ClearClanEvent)},
			{"achievementEvent", typeof(AchievementEvent)},
			{"rankUpEvent", typeof(RankUpEvent)},
			{"questEvent", typeof(QuestEvent)},
			{"battleStartEvent", typeof(BattleStartEvent)},
			{"battleEndEvent", typeof(BattleEndEvent)},
			{"hasBeenAttackedEvent", typeof(HasBeenAttackedEvent)},
			{"unlockResearchEvent", typeof(UnlockResearchEvent)},
			{"groupJoinedEvent", typeof(GroupJoinedEvent)},
			{"deleteGroupEvent", typeof(DeleteGroupEvent)},
			{"dismissedFromGroupEvent", typeof(DismissedFromGroupEvent)}
		};

		protected static readonly SerializationBinder DEFAULT_BINDER = new Binder(DEFAULT_MAPPINGS);

	}


	public abstract class AbstractUpdate<T> : AbstractUpdate, RequestAction<T>
	where T : Result {

		/// <summary>
		/// Used when a constructor gets no handler; there is one instance per result type T.
		/// </summary>
		private static readonly AbstractErrorHandler<T> DEFAULT_ERROR_HANDLER = new LogErrorHandler<T>();

		private static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		private readonly AbstractErrorHandler<T> _errorHandler;
		private readonly string _name;
		private readonly SerializationBinder _binder;
		private readonly HTTPFormBase _additionalFields;

		/// <summary>
		/// Set by Run and read in OnSuccess to measure the round trip.
		/// </summary>
		private DateTime _clientOut;

		public delegate void OnSuccessDelegate(T result);
		private OnSuccessDelegate _successDelegate;

		/// <summary>
		/// Extra mappings are merged into the caller's dictionary itself, with default entries
		/// overwriting any of the same key. A null or empty name throws ArgumentException.
		/// </summary>
		protected AbstractUpdate(string name, AbstractErrorHandler<T> errorHandler = null,
			Dictionary<string, Type> additionalMappings = null) {
			if(string.IsNullOrEmpty(name)) {
				throw new ArgumentException("name = " + name);
			}
			_errorHandler = errorHandler ?? DEFAULT_ERROR_HANDLER;
			SerializationBinder binder;
			if(additionalMappings == null) {
				binder = DEFAULT_BINDER;
			} else {
				foreach(var e in DEFAULT_MAPPINGS) {
					additionalMappings[e.Key] = e.Value;
				}
				binder = new Binder(additionalMappings);
			}
			_name = name;
			_binder = binder;
			_additionalFields = new HTTPFormBase();
		}

		#region implemented abstract members of RequestAction

		public SerializationBinder GetBinder() {
			return _binder;
		}

		/// <summary>
		/// Appends the action name, the API version, each model's version (-1 when that model isn't
		/// loaded) and the language to the fields the subclass added. It then copies all of them
		/// into a multipart form if any binary data was added, and into a URL-encoded one
		/// otherwise.
		/// </summary>
		public HTTPFormBase GetForm() {
			AddField("action", _name);
			AddField("v", App.REQUEST_API_VERSION);
			AddField("i", Models.i18n == null ? -1 : Models.i18n.version);
			AddField("c", Models.con == null ? -1 : Models.con.version);
			AddField("u", Models.user == null ? -1 : Models.user.version);
			AddField("t", Models.town == null ? -1 : Models.town.version);
			AddField("m", Models.map == null ? -1 : Models.map.version);
			AddField("g", Models.group == null ? -1 : Models.group.version);
			AddField("w", -1);
			AddField("lang", App.Locale.TwoLetterISOLanguageName);
			HTTPFormBase form;
			if(_additionalFields.HasBinary) {
				form = new HTTPMultiPartForm();
			} else {
				form = new HTTPUrlEncodedForm();
			}
			form.CopyFrom(_additionalFields);
			return form;
		}

		public void OnComplete() {}

		public void OnHttpError(HTTPResponse response) {
			_errorHandler.OnHttpError(response);
		}

		public void OnJsonError(JsonReaderException jsonException) {
			_errorHandler.OnJsonError(jsonException);
		}

		/// <summary>
		/// Models are updated first, so the handler and the subclass see the state the server
		/// returned with the error.
		/// </summary>
		public void OnError(Response<T> response) {
			UpdateModels(response);
			_errorHandler.OnError(response);
			OnError(response.result);
		}

		public void OnSuccess(Response<T> response) {
			DateTime clientIn = DateTime.UtcNow;
			DateTime serverIn = EPOCH.AddSeconds(response.result.serverIn);
			DateTime serverOut = EPOCH.AddSeconds(response.result.serverOut);
			// Half the round trip minus the server's own processing time: sent at 0 and received
			// at 1000 ms, with 200 ms spent on the server, gives (1000 - 200) * 0.5 = 400 ms.
			double latency = (clientIn - _clientOut - (serverOut - serverIn)).TotalMilliseconds * 0.5;
			// Server time at arrival is estimated as serverOut plus that one-way latency; the
			// delta is its difference from the client clock.
			App.serverTimeDelta = serverOut.AddMilliseconds(latency) - clientIn;
			UpdateModels(response);
			// The timer fires at the earliest of the auto-refresh interval, any queue entry's end,
			// and any sector battle end or liberation. Sector times are compared as they are but
			// stored 10 seconds later.
			var nextRefresh = App.ServerNow.Add(App.REQUEST_AUTO_REFRESH_MINUTES);
			foreach(var entry in Models.town.next.Values) {
				if(entry.dtEnd < nextRefresh) {
					nextRefresh = entry.dtEnd;
				}
			}
			foreach(var sector in Models.map.sectors) {
				if(sector.dtBattleEnd != null) {
					if(sector.dtBattleEnd < nextRefresh) {
						nextRefresh = sector.dtBattleEnd.Value.AddSeconds(10);
					}
				}
				if(sector.dtLiberation != null) {
					if(sector.dtLiberation < nextRefresh) {
						nextRefresh = sector.dtLiberation.Value.AddSeconds(10);
					}
				}
			}
			// Only one refresh timer is kept; the old one is removed before the new one is
			// registered.
			if(App.refreshTimer != null) {
				TimerController.DeregisterTimer(App.refreshTimer);
			}
			App.refreshTimer = TimerController.RegisterTimer(nextRefresh, () => {
				new Refresh().Run();
			});
			if(response.events != null) {
				foreach(IServerEvent e in response.events) {
					e.Fire();
				}
			}
			OnSuccess(response.result);
			if(_successDelegate != null) {
				_successDelegate(response.result);
			}
			if(UiController.overlay != null) {
				UiController.overlay.feedback.Show();
			}
		}

		/// <summary>
		/// All new data is stored before any change event fires, so a listener for one model
		/// already sees the others updated; Localization fires before Constants. Group goes through
		/// its own SetData and MaybeFireChanged.
		/// </summary>
		private void UpdateModels(Response<T> response) {
			Constants oldCon = null;
			if(response.con != null) {
				oldCon = ChangeEventSource<Constants>.SetData(response.con);
			}
			Localization oldI18n = null;
			if(response.i18n != null) {
				oldI18n = ChangeEventSource<Localization>.SetData(response.i18n);
			}
			User oldUser = null;
			if(response.user != null) {
				oldUser = ChangeEventSource<User>.SetData(response.user);
			}
			Town oldTown = null;
			if(response.town != null) {
				oldTown = ChangeEventSource<Town>.SetData(response.town);
			}
			Map oldMap = null;
			if(response.map != null) {
				oldMap = ChangeEventSource<Map>.SetData(response.map);
			}
			Group oldGroup = null;
			if(response.group != null) {
				oldGroup = Group.SetData(response.group);
			}
			Wares oldWares = null;
			if(response.wares != null) {
				oldWares = ChangeEventSource<Wares>.SetData(response.wares);
			}
			if(response.i18n != null) {
				ChangeEventSource<Localization>.MaybeFireChanged(oldI18n, response.i18n);
			}
			if(response.con != null) {
				ChangeEventSource<Constants>.MaybeFireChanged(oldCon, response.con);
			}
			if(response.user != null) {
				ChangeEventSource<User>.MaybeFireChanged(oldUser, response.user);
			}
			if(response.town != null) {
				ChangeEventSource<Town>.MaybeFireChanged(oldTown, response.town);
			}
			if(response.map != null) {
				ChangeEventSource<Map>.MaybeFireChanged(oldMap, response.map);
			}
			if(response.group != null) {
				Group.MaybeFireChanged(oldGroup, response.group);
			}
			if(response.wares != null) {
				ChangeEventSource<Wares>.MaybeFireChanged(oldWares, response.wares);
			}
		}

		protected virtual void OnError(T result) {}

		protected virtual void OnSuccess(T result) {}

		#endregion

		protected void AddField(string fieldName, string value) {
			_additionalFields.AddField(fieldName, value);
		}

		/// <summary>
		/// Numbers, including int arguments widened to double, are sent as their ToString text, so
		/// 42 becomes "42".
		/// </summary>
		protected void AddField(string fieldName, double value) {
			_additionalFields.AddField(fieldName, value.ToString());
		}

		protected void AddBinaryData(string fieldName, byte[] content, string fileName = null, string mimeType = null) {
			_additionalFields.AddBinaryData(fieldName, content, fileName, mimeType);
		}

		/// <summary>
		/// Each call replaces the stored success delegate and restarts the round-trip clock.
		/// </summary>
		public void Run(OnSuccessDelegate successDelegate = null) {
			_successDelegate = successDelegate;
			_clientOut = DateTime.UtcNow;
			App.instance.SendRequest(this);
		}
		
	}

}

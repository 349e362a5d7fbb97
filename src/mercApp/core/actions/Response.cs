using System.Collections.Generic;
using mercApp.core.serverEvent;
using mercApp.models;

namespace mercApp.core.actions {

	/// <summary>
	/// One answer of the server. A model left out (null) is unchanged.
	/// </summary>
	public class Response<T> where T : Result {
		public T result;
		public Constants con;
		public Localization i18n;
		public User user;
		public Town town;
		public Map map;
		public Group group;
		public Wares wares;
		public List<IServerEvent> events;
	}

}

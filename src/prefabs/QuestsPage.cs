/*
 * Lists the user's quests. Enabling the page marks unread quests as read and subscribes to user
 * changes. The list is cleared and rebuilt from Models.user on each change, not on enable itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using mercApp.core;
using mercApp.core.actions;
using mercApp.models;

namespace prefabs
{
	public class QuestsPage : Page
	{
		public GameObject questPrefab;
		public GameObject contentContainer;

		public override string GetTitle() { return Models.i18n.Get("quests"); }

		#region Construction / Destruction

		private void OnEnable()
		{
			// MarkQuestsRead is sent only when something is unread, and without a callback.
			if (Models.user.numUnreadQuests > 0)
			{
				new MarkQuestsRead().Run(null);
			}

			ChangeEventSource<User>.Changed += OnUserChanged;
		}

		private void OnDisable()
		{
			ChangeEventSource<User>.Changed -= OnUserChanged;
		}

		#endregion

		private void OnUserChanged(object sender, ChangedArgs<User> args)
		{
			Refresh();
		}

		private void Refresh()
		{
			Clear();

			foreach (User.UserQuest quest in Models.user.quests.Values)
			{
				QuestEntity entry = contentContainer.AddInstance<QuestEntity>(questPrefab);
				entry.SetData(quest.GetCon(), quest);
			}
		}

		private void Clear()
		{
			List<GameObject> children = contentContainer.Children().ToList();
			foreach (GameObject child in children)
			{
				Destroy(child);
			}
		}
	}
}

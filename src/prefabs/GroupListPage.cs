/*
 * Group search page: each enable starts a search and hides the detail view, or shows a group
 * stored earlier by SetGroup. Search removes the old rows and hands the term and this page to
 * SearchGroup; CreateList adds one GroupListEntry per result and resizes the scroll content.
 */
using System.Collections.Generic;
using mercApp.core;
using mercApp.core.actions;
using mercApp.models;
using mercApp.models.profiles;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class GroupListPage : TabPage
	{
		public GameObject groupPrefab;
		public GameObject contentContainer;
		public GroupView viewArea;
		public InputField _searchTerm;
		public Text _captionSearch;
		private IGroupProfileable _group;
		private List<GroupListEntry> _groupEntries = new List<GroupListEntry>();

		private void Clear ()
		{
			foreach (GroupListEntry entry in _groupEntries)
			{
				UnityEngine.Object.Destroy(entry.gameObject);
			}
			_groupEntries.Clear();
		}

		public override string GetTitle ()
		{
			return Models.i18n.Get("groupSearch");
		}

		private void Awake ()
		{
			_searchTerm.keyboardType = TouchScreenKeyboardType.Default;
			_searchTerm.inputType = InputField.InputType.AutoCorrect;
			_searchTerm.shouldHideMobileInput = true;
		}
		
		void OnEnable ()
		{
			// Once the UI is initialized the event runs the handler at once and keeps none, so
			// each enable runs one Search.
			UiController.InitializedEvent += () => Search();
			viewArea.gameObject.SetActive(false);
			// A group stored by SetGroup is shown once and then dropped, so the next enable shows
			// only the list.
			if ( _group != null ) {
				viewArea.DisplayGroup(_group);
				_group = null;
			}
		}

		void Update()
		{
			// Pressing Return in the focused field with text in it searches and then empties the
			// field.
			if (_searchTerm.isFocused && _searchTerm.text != string.Empty && Input.GetKey(KeyCode.Return))
			{
				Search();
				_searchTerm.text = string.Empty;
			}
		}

		public void CreateList (List<SearchGroup.GroupInfo> groups)
		{
			foreach (SearchGroup.GroupInfo group in groups)
			{
				GroupListEntry entry = contentContainer.AddInstance<GroupListEntry>(groupPrefab);
				entry.SetData(group);
				_groupEntries.Add(entry);
			}

			float height = Utilities.UpdateScrollableHeight<GroupListEntry>(contentContainer, _groupEntries);
			// Scrolling is on only when the content is at least as tall as the viewport, e.g. 400
			// units of content in a 300-unit viewport scrolls.
			contentContainer.transform.parent.GetComponent<ScrollRect>().enabled = (contentContainer.transform.parent.transform as RectTransform).rect.height <= height;
		}

		public void Search ()
		{
			Clear();
			string term = _searchTerm.text;
			
			new SearchGroup(term, this).Run();
		}

		public void SetGroup (IGroupProfileable group)
		{
			_group = group;
		}
	}
}

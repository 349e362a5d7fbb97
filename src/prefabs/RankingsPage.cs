/*
 * Shows one ranking list chosen by rankingType. ShowRanking sets the type, and Refresh requests
 * the ranking for that type and the selected month. SetData then clears the list, fills _myRank
 * with the player's own entry and adds one RankingEntry per profile. The month dropdown is shown
 * only for types whose IsHof is true, and each selection requests the ranking again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using mercApp.core;
using mercApp.core.actions;
using mercApp.models;
using mercApp.models.profiles;
using scene.ui;

namespace prefabs
{
    public class RankingsPage : TabPage
    {
		public GameObject _rankingPrefab;
		public GameObject _contentContainer;
		public GameObject _scrollArea;
		public string rankingType;
		public ListBox _ddlMonth;
		public RankingEntry _myRank;
		private GetRanking.RankingType _type;
		
		public override string GetTitle() { return Models.i18n.Get("ranking." + rankingType); }

		#region Construction / Destruction

		private void Awake()
		{
			// Subscribed once in Awake, so the month handler stays attached across disable and
			// enable.
			_ddlMonth.onValueChanged += OnMonthSelected;
		}

		private void OnEnable()
		{
			// Once the UI is initialized the event runs the lambda at once and keeps none, so
			// each enable runs one ShowRanking.
			UiController.InitializedEvent += () => ShowRanking(GetRanking.RankingType.FromString(rankingType));
		}
		#endregion

		public void Refresh()
		{
			// With nothing selected (-1), month index 0 is requested.
			int month = _ddlMonth.GetSelectedIndex() != -1 ? _ddlMonth.GetSelectedIndex() : 0;
			new GetRanking(_type, month).Run (delegate(GetRanking.Result result) {
				SetData (result);
			});
		}

		public void ShowRanking(GetRanking.RankingType type)
		{
			_type = type;
			Refresh ();
		}

		private void OnMonthSelected(ListBox aListBox)
		{
			Refresh();
		}

		public void SetData(GetRanking.Result result)
		{
			Clear();
			// The type is taken from the result, so the page follows what the server answered
			// rather than what was asked.
			_type = GetRanking.RankingType.FromString(result.type);
			if (_type.IsHof())
			{
				_ddlMonth.SetOptions(result.yearMonth.ToArray());
				_ddlMonth.SetSelectedIndex(result.yearMonthIndex);
				// An empty month list leaves the dropdown visible but disabled.
				_ddlMonth.enabled = result.yearMonth.Count > 0;
				_ddlMonth.gameObject.SetActive(true);
			}

            IProfile player = result.player;
			List<IProfile> ranking = result.ranking;

			player.Accept(_myRank);
			// The scroll area is hidden when the list is empty, while the player's own entry is
			// still filled in.
			_scrollArea.SetActive(ranking.Count > 0);

			foreach (IProfile profile in ranking)
			{
                RankingEntry entry = _contentContainer.AddInstance<RankingEntry>(_rankingPrefab);
				profile.Accept(entry);
			}
		}
		
		private void Clear()
		{
			List<GameObject> children = _contentContainer.Children().ToList();
			foreach (GameObject child in children)
			{
				Destroy (child);
			}
			_ddlMonth.gameObject.SetActive(false);
		}
    }
}

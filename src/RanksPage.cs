/*
 * Shows the user's progress toward the next rank and a two-column list of all ranks. The list is
 * built lazily on the first user change after the page is enabled. Each change updates the points
 * text, progress bar and both icons, and moves the highlight to the user's rank.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using mercApp.core;
using mercApp.models;
using prefabs;

public class RanksPage : Page {
	public GameObject rankPrefab;
	public Text rankPoints;
	public Slider progress;
	public Image currentRankIcon;
	public Image nextRankIcon;
	public GameObject leftCol;
	public GameObject rightCol;
	/// <summary>
	/// Rank currently highlighted in the list. 0 means none yet, which is why the old row is reset
	/// only when this is above 0.
	/// </summary>
	private int _currentRank;
	private int _currentProgress = -1;
	public override string GetTitle () {
		return Models.i18n.Get ("ranksOverview");
	}
	void OnEnable () {
		ChangeEventSource<User>.Changed  += OnUserChange;
	}

	void OnDisable () {
		ChangeEventSource<User>.Changed -= OnUserChange;
	}

	private List<RankItem> _ranks;

	public void OnUserChange (object sender, ChangedArgs<User> args)
	{
		if (_ranks == null)
		{
			Init();
		}
		UpdateCurrentRank(args.Now);
	}

	private void Init() {
		_ranks = new List<RankItem>();
		for (int i = 1 ; i <= Models.con.ranks.Count; i++) {
			// With 9 ranks, 9 / 2 == 4, so ranks 1–4 go left and ranks 5–9 go right; an odd count
			// puts the extra rank in the right column.
			GameObject column = i <= Models.con.ranks.Count / 2 ? leftCol : rightCol;
			RankItem ri = column.AddInstance<RankItem>(rankPrefab);
			ri.Init(i);
			_ranks.Add (ri);
		}
	}

	private void UpdateCurrentRank(User user) {
		// At the highest rank there is no next threshold: the step ends at the points earned, so
		// the text reads for example "500 / 500" with a full bar, and both icons show that rank.
		bool highestRank = user.rank == Models.con.ranks.Count;

		_currentProgress = user.rankProgress;
		progress.value = _currentProgress;
		// Models.con.ranks holds point thresholds indexed from 0, so [rank - 1] is where the
		// current rank starts and [rank] is where the next one begins. With thresholds 0, 100 and
		// 250, rank 2 and 180 points, the text reads "80 / 150".
		int rankPointsFrom = Models.con.ranks [user.rank - 1];
		int rankPointsTo = highestRank ? user.rankPoints : Models.con.ranks [user.rank];
		int currentRankPoints = user.rankPoints;
		rankPoints.text = string.Format("{0} / {1}", currentRankPoints - rankPointsFrom, rankPointsTo - rankPointsFrom);

		currentRankIcon.sprite = Models.con.GetRankSprite (user.rank);
		nextRankIcon.sprite = Models.con.GetRankSprite (highestRank ? user.rank : user.rank + 1);

		// The highlight moves only when the rank has changed; the texts and icons above refresh
		// every time.
		if (user.rank == _currentRank) {
			return;
		}

		if (_currentRank > 0) {
			_ranks[_currentRank - 1].SetNormal();
		}
		_ranks[user.rank - 1].SetCurrent();
		_currentRank = user.rank;
	}
}

/*
 * One row of the ranks list. Init fills in the number, icon and localized name for a rank and
 * gives the row its normal colours. SetCurrent and SetNormal then swap the colours of the row's
 * own Image, the number and the name as the highlight moves.
 */
using UnityEngine;
using UnityEngine.UI;

using mercApp.models;

public class RankItem : MonoBehaviour {
	public Text rankNumber;
	public Image rankIcon;
	public Text rankName;

	private int _rank;

	/// <summary>
	/// Even ranks get this faint light background (alpha 16 of 255), while odd ranks get a fully
	/// transparent one, so the rows alternate in stripes. The text colours differ only for the
	/// current rank.
	/// </summary>
	private static readonly Color32 _lightBgColor = new Color32(235, 235, 235, 16);
	private static readonly Color32 _lightNumberColor = new Color32(235, 235, 235, 64);
	private static readonly Color32 _lightTextColor = new Color32(235, 235, 235, 255);
	
	private static readonly Color32 _darkBgColor = new Color32(0, 0, 0, 0);
	private static readonly Color32 _darkNumberColor = new Color32(235, 235, 235, 64);
	private static readonly Color32 _darkTextColor = new Color32(235, 235, 235, 255);

	private static readonly Color32 _currentBgColor = new Color32(0, 170, 61, 255);
	private static readonly Color32 _currentNumberColor = new Color32(41, 40, 39, 64);
	private static readonly Color32 _currentTextColor = new Color32(41, 40, 39, 255);

	public void Init(int rank) {
		_rank = rank;
		rankNumber.text = rank.ToString();
		rankIcon.sprite = Models.con.GetRankSprite(rank);
		rankName.text = Models.i18n.Get("rank_" + rank.ToString());
		SetNormal ();
	}

	public void SetCurrent() {
		GetComponent<Image>().color = _currentBgColor;
		rankNumber.color = _currentNumberColor;
		rankName.color = _currentTextColor;
	}

	public void SetNormal() {
		// Rank 3 gives 3 % 2 == 1 and so gets the dark, transparent style; rank 4 gets the light
		// one.
		if (_rank % 2 == 1) {
			GetComponent<Image>().color = _darkBgColor;
			rankNumber.color = _darkNumberColor;
			rankName.color = _darkTextColor;
		} else {
			GetComponent<Image>().color = _lightBgColor;
			rankNumber.color = _lightNumberColor;
			rankName.color = _lightTextColor;
		}
	}
}

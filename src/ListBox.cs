using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A drop-down list: options with ids and titles, one selected option (index -1 = none). Select is
/// the user's choice and raises onValueChanged; SetSelectedIndex does not. With
/// changeTitleToSelectedOption the title shows the selected option, else its own text.
/// </summary>
public class ListBox : MonoBehaviour
{
	public Text txtTitle;
	public bool changeTitleToSelectedOption;
	public event ValueChangedMethod onValueChanged;

	private int[] _ids = new int[0];
	private string[] _titles = new string[0];
	private int _selected = -1;
	private string _title;

	public int valueInt
	{
		get { return _selected < 0 ? -1 : _ids[_selected]; }
	}

	private void Awake()
	{
		_title = txtTitle.text;
	}

	public int GetSelectedIndex()
	{
		return _selected;
	}

	public void SetSelectedIndex(int index)
	{
		_selected = index >= 0 && index < _titles.Length ? index : -1;
		if (changeTitleToSelectedOption) {
			txtTitle.text = _selected < 0 ? _title : _titles[_selected];
		}
	}

	public void SetOptions(string[] titles)
	{
		int[] ids = new int[titles.Length];
		for (int i = 0; i < ids.Length; i++) {
			ids[i] = i;
		}
		SetOptions(ids, titles);
	}

	public void SetOptions(int[] ids, string[] titles)
	{
		_ids = ids;
		_titles = titles;
		SetSelectedIndex(-1);
	}

	public void Reset()
	{
		SetOptions(new int[0], new string[0]);
	}

	public void Select(int index)
	{
		if (!enabled) {
			return;
		}
		SetSelectedIndex(index);
		if (onValueChanged != null) {
			onValueChanged(this);
		}
	}
}

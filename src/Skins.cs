/// <summary>
/// Declares a callback taking a ListBox, and the three states of a skin item.
/// </summary>
public delegate void ValueChangedMethod(ListBox aListBox);

public enum SkinItemState
{
	NOT_BOUGHT,
	BOUGHT,
	ACTIVE
};

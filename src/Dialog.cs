using System;
using System.Collections.Generic;
using mercApp.models;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The overlay's message box: a title, a text and up to two buttons. A button's callback gets the
/// dialog and closes it itself (SlideOut); a button without a callback just closes it. The first
/// button always shows, as "ok" when no label is given. A dialog shown while another is open
/// waits until that one closes.
/// </summary>
public class Dialog : MonoBehaviour
{
	public Text txtTitle;
	public Text txtText;
	public Button button1;
	public Text txtButton1;
	public Button button2;
	public Text txtButton2;

	private Action<Dialog> _on1;
	private Action<Dialog> _on2;
	private static readonly Queue<Action<Dialog>> _waiting = new Queue<Action<Dialog>>();

	public static void Show(string title, string text, string btn1 = null, Action<Dialog> on1 = null, string btn2 = null, Action<Dialog> on2 = null)
	{
		Dialog dialog = UiController.overlay != null ? UiController.overlay.dialog : null;
		if (dialog == null) {
			Debug.Log("dialog: " + title + " - " + text);
			return;
		}
		if (dialog.gameObject.activeSelf) {
			_waiting.Enqueue(d => d.Open(title, text, btn1, on1, btn2, on2));
			return;
		}
		dialog.Open(title, text, btn1, on1, btn2, on2);
	}

	private void Awake()
	{
		button1.onClick.AddListener(OnButton1Clicked);
		button2.onClick.AddListener(OnButton2Clicked);
	}

	private void Open(string title, string text, string btn1, Action<Dialog> on1, string btn2, Action<Dialog> on2)
	{
		txtTitle.text = title;
		txtText.text = text;
		txtButton1.text = btn1 ?? (Models.i18n != null ? Models.i18n.Get("ok") : "OK");
		txtButton2.text = btn2 ?? string.Empty;
		button2.gameObject.SetActive(btn2 != null);
		_on1 = on1;
		_on2 = on2;
		gameObject.SetActive(true);
	}

	public void OnButton1Clicked()
	{
		Click(_on1);
	}

	public void OnButton2Clicked()
	{
		Click(_on2);
	}

	private void Click(Action<Dialog> callback)
	{
		if (callback != null) {
			callback(this);
		} else {
			SlideOut();
		}
	}

	public void SlideOut()
	{
		gameObject.SetActive(false);
		if (_waiting.Count > 0) {
			_waiting.Dequeue()(this);
		}
	}
}

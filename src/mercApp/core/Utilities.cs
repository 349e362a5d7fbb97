/*
 * Static helpers for UI code: tap detection that ignores touches landing on UI, compact time and
 * number strings, and sizing of grid-based scrollable content to fit its items. Number suffixes
 * come from Models.i18n, so ShortNum needs localization loaded for values of 1000 or more.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using mercApp.models;

namespace mercApp.core {
	public static class Utilities {

		public static bool IsNonUIClick() {
			return Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended
				&& EventSystem.current.currentSelectedGameObject == null && !IsPointerOverUIObject();
		}

		public static bool IsPointerOverUIObject() {
			PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
			eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			List<RaycastResult> results = new List<RaycastResult>();
			// A hit from any raycaster counts, whatever its layer.
			EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
			return results.Count > 0;
		}
		
		/// <summary>
		/// Shows the two largest units, zero-padded: 123 days gives "123d", 1 day 2 h gives "01d
		/// 02h", 90 minutes gives "01h 30m", 65 seconds gives "01m 05s".
		/// </summary>
		public static string FormatTime(TimeSpan ts) {
			if(ts.Days >= 100) {
				return string.Format("{0}d", ts.Days);
			} else if(ts.Days >= 1) {
				return string.Format("{0:00}d {1:00}h", ts.Days, ts.Hours);
			} else if(ts.Hours >= 1) {
				return string.Format("{0:00}h {1:00}m", ts.Hours, ts.Minutes);
			} else {
				return string.Format("{0:00}m {1:00}s", ts.Minutes, ts.Seconds);
			}
		}

		public static string FormatTime(double seconds) {
			return FormatTime(TimeSpan.FromSeconds(seconds));
		}

		/// <summary>
		/// Below 1000 in magnitude, prints num with group separators and adds "+" only when signed
		/// and num is positive, so 0 gets no sign. Larger values are scaled and truncated, not
		/// rounded: 1234 gives 1.23 plus the thousand unit, 45678 gives 45.6, 999999 gives 999.
		/// </summary>
		public static string ShortNum(int num, bool signed = false) {
			// int.MinValue makes Math.Abs throw OverflowException.
			int val = Math.Abs(num);
			if(val < 1000) {
				string sign = num > 0 ? "+" : string.Empty;
				return (signed ? sign : string.Empty) + num.ToString("N0");
			} else {
				double shortVal = val;
				string unit;
				if(val < 1000000) {
					shortVal *= 0.001;
					unit = Models.i18n.Get("shortNum_thousand");
				} else if(val < 1000000000) {
					shortVal *= 0.000001;
					unit = Models.i18n.Get("shortNum_million");
				} else {
					shortVal *= 0.000000001;
					unit = Models.i18n.Get("shortNum_billion");
				}
				string str;
				if(shortVal < 10) {
					str = string.Format("{0:F2}{1}", Math.Floor(shortVal * 100) * 0.01, unit);
				} else if(shortVal < 100) {
					str = string.Format("{0:F1}{1}", Math.Floor(shortVal * 10) * 0.1, unit);
				} else {
					str = string.Format("{0:F0}{1}", Math.Floor(shortVal), unit);
				}
				// The sign comes from num because val lost it.
				return (num < 0 ? "-" : signed ? "+" : string.Empty) + str;
			}
		}

		/// <summary>
		/// Height is the cells plus the gaps between them: 3 items of 100 with spacing 10 give 320.
		/// An empty collection returns 0 and leaves the rect untouched.
		/// </summary>
		public static float UpdateScrollableHeight<T>(GameObject scrollable, ICollection<T> items) {
			if(items.Count == 0) return 0f;
			var layout = scrollable.GetComponent<GridLayoutGroup>();
			float h = items.Count * layout.cellSize.y + (items.Count - 1) * layout.spacing.y;
			var rectTransform = scrollable.transform as RectTransform;
			rectTransform.sizeDelta = new Vector2(rectTransform.rect.width, h);
			rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, -rectTransform.rect.height * 0.5f);
			return h;
		}
		
		public static float UpdateScrollableWidth<T>(GameObject scrollable, ICollection<T> items) {
			if(items.Count == 0) return 0f;
			var layout = scrollable.GetComponent<GridLayoutGroup>();
			float w = items.Count * layout.cellSize.x + (items.Count - 1) * layout.spacing.x;
			var rectTransform = scrollable.transform as RectTransform;
			rectTransform.sizeDelta = new Vector2(w, rectTransform.rect.height);
			rectTransform.anchoredPosition = new Vector2(rectTransform.rect.width * 0.5f, rectTransform.anchoredPosition.y);
			return w;
		}
	}
}

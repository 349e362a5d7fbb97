using System;
using System.Collections.Generic;
using mercApp.core;
using mercApp.core.actions;
using mercApp.models;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public class SupportPage : Page {

		public Text _textUsername;
		public Text _textUserID;
		public InputField _inputMail;
		public InputField _inputMessage;

		public Text _textCategorySelected;
		public ListBox _ddlCategories;

		private List<Category> _categories;
		
		private void Awake() {
			// some fixes for this input field in browser (http://forum.unity3d.com/threads/input-field-selection-size-appears-larger-when-not-selected.331366/)
			#if UNITY_EDITOR
			_inputMail.keyboardType = TouchScreenKeyboardType.EmailAddress;
			_inputMail.inputType = InputField.InputType.Standard;
			_inputMail.shouldHideMobileInput = false;
			#else
			_inputMail.keyboardType = TouchScreenKeyboardType.EmailAddress;
			_inputMail.inputType = InputField.InputType.AutoCorrect;
			_inputMail.shouldHideMobileInput = true;
			#endif
		}

		public override string GetTitle() {
			return Models.i18n.Get("support.page.title");
		}

		void Start() {
			SetCategories();
			_ddlCategories.changeTitleToSelectedOption = true;
		}

		void OnEnable() {
			ChangeEventSource<User>.Changed += OnUserChanged;
		}

		void OnDisable() {
			ChangeEventSource<User>.Changed -= OnUserChanged;
		}

		private void OnUserChanged (object sender, ChangedArgs<User> e) {
			_textUserID.text   = e.Now.userID.ToString();
			_textUsername.text = e.Now.name;
			if (e.Now.email != null) {
				_inputMail.text    = e.Now.email;
			}
		}
		
		public void SendTicket() {
			string[] values = _categories[_ddlCategories.valueInt].id.Split('_');
			
			if (_inputMail.text.Length <= 4 || !_inputMail.text.Contains("@")) {
				Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("support.missingMail"));
			}
			else if (_inputMessage.text.Length == 0) {
				Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("support.enterMessage"));
			}
			else if (values.Length != 2) {
				Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("support.chooseSubject"));
			}
			else {
				new RequestSupport(_inputMail.text, values[0], values[1], _inputMessage.text).Run();
			}
		}
		
		void SetCategories() {
			this._ddlCategories.Reset();
			
			_categories = new List<Category>();
			_categories.Add(new Category("0", Models.i18n.Get("pleaseChoose")));
			
			_categories.Add(new Category("49_9", Models.i18n.Get("49").ToUpper()));
			_categories.Add(new Category("49_10", "  " + Models.i18n.Get("10")));
			_categories.Add(new Category("49_11", "  " + Models.i18n.Get("11")));
			_categories.Add(new Category("49_12", "  " + Models.i18n.Get("12")));
			_categories.Add(new Category("49_13", "  " + Models.i18n.Get("13")));
			_categories.Add(new Category("49_9", "  " + Models.i18n.Get("9")));

			_categories.Add(new Category("50_9", Models.i18n.Get("50").ToUpper()));
			_categories.Add(new Category("50_14", "  " + Models.i18n.Get("10")));
			_categories.Add(new Category("50_15", "  " + Models.i18n.Get("11")));
			_categories.Add(new Category("50_16", "  " + Models.i18n.Get("12")));
			_categories.Add(new Category("50_18", "  " + Models.i18n.Get("13")));
			_categories.Add(new Category("50_9", "  " + Models.i18n.Get("9")));
			
			_categories.Add(new Category("52_52", Models.i18n.Get("52").ToUpper()));
			_categories.Add(new Category("52_51", "  " + Models.i18n.Get("51")));
			_categories.Add(new Category("52_53", "  " + Models.i18n.Get("53")));
			_categories.Add(new Category("52_54", "  " + Models.i18n.Get("54")));
			_categories.Add(new Category("52_52", "  " + Models.i18n.Get("52")));

			// Populate listbox.
			int[] ids = new int[_categories.Count];
			string[] titles = new string[_categories.Count];

			int counter = 0;
			foreach (Category cur in _categories) {
				ids[counter] = counter;
				titles[counter] = cur.text;
				++counter;
			}

			_ddlCategories.SetOptions(ids, titles);
			_ddlCategories.SetSelectedIndex(0);
		}

		private struct Category {
			public string id;
			public string text;
			
			public Category(string id, string text) {
				this.id = id;
				this.text = text;
			}
		}
	}
}

/*
 * Drives the compose-message tab. A search fetches suggestions that leave out recipients already
 * chosen, and fills choiceContainer with RecipientItem rows, each holding a fresh RecipientModel.
 * Choosing a row adds its model to _model through SelectRecipient, and deleting it removes it
 * through UnselectRecipient. Send checks that between 1 and 20 recipients are chosen and that the
 * trimmed text is not empty, then sends one message to all of them. Update, ShowSearchResults and
 * HideSearchResults switch between the results list and the search and close buttons.
 */
using System.Collections.Generic;
using System.Linq;
using scene.audio;
using scene.ui;
using mercApp.core;
using mercApp.core.actions;
using mercApp.models;
using mercApp.models.messaging;
using mercApp.models.profiles;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace prefabs
{
  public class ComposeMessagePage : TabPage
  {

    public class RecipientModel
    {
      /// <summary>
      /// Turns a user profile into a "user" recipient and a group profile into a "group" recipient,
      /// each keyed by its own ID; one selector is shared by all models.
      /// </summary>
      static readonly ProfileSelector<Recipient> recipientSelector = new ProfileSelector<Recipient>()
        .User(u => new Recipient(u.userID, "user"))
        .Group(g => new Recipient(g.groupID, "group"));

      public RecipientModel(IProfile profile)
      {
        this.profile = profile;
        this.selected = false;
      }
        
      public bool selected { get; private set; }
      public IProfile profile { get; private set; }

      public void SetSelected(bool selected)
      {
        this.selected = selected;
      }

      /// <summary>
      /// Used both for the send targets and for the exclusion list of a suggestion search.
      /// </summary>
      public Recipient ToParticipant()
      {
        return recipientSelector.Select(profile);
      }
      
    }

    private List<RecipientModel> _model = new List<RecipientModel>();

    public InputField searchInput;
    public Button searchButton;
    public Button closeResultsButton;
    public GameObject recipientsList;
    public InputField message;
    public GameObject choiceContainer;
    public GameObject participantPrefab;
    public Button submitButton;
    public GameObject submitButtonDisabled;
    
    private void Awake()
    {      
      searchInput.keyboardType = TouchScreenKeyboardType.Default;
      searchInput.inputType = InputField.InputType.AutoCorrect;
      searchInput.shouldHideMobileInput = true;
    }

    public override string GetTitle()
    {
      return Models.i18n.Get("messages.compose.title");
    }
    
    /// <summary>
    /// A click closes the results when the selected object has one of these names, or when nothing
    /// is selected.
    /// </summary>
    private List<string> elementsThatCloseTheResultList = new List<string>(){ "", "messageInput", "searchButton", "closeResultsButton", "send" };

    void Update()
    {
      // Reacts only to a left click or a single tap that lands over UI.
      if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).tapCount == 1))
      {
        if (EventSystem.current.IsPointerOverGameObject())
        {
          if (!EventSystem.current.currentSelectedGameObject
            || elementsThatCloseTheResultList.Contains(EventSystem.current.currentSelectedGameObject.name))
          {
              HideSearchResults();
          }
        }
      }
    }

    public void Send()
    {
      List<RecipientModel> selected = GetSelectedRecipients();
      string text = message.text.Trim();

      if (selected.Count == 0)
      {
        Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("message.compose.noRecipient"));
      } 
      else if (selected.Count > 20)
      {
        Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("message.compose.tooManyRecipients"));
      }

      // Each failed check shows its own dialog, so no recipients plus empty text gives two dialogs
      // in a row.
      if (string.IsNullOrEmpty(text))
      {
        Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("message.compose.noMessage"));
      }

      // Repeats the checks above so that nothing is sent after any error dialog.
      if (selected.Count > 0 && selected.Count <= 20 && !string.IsNullOrEmpty(text))
      {
        new SendMessage(selected.Select(e => e.ToParticipant()).ToArray(), text, "user")
          .Run((DefaultResult a) => {
            // If sending the message was successful
            UiController.content.ShowWindow("messages.user");
          });
      }
    }

    private List<RecipientModel> GetSelectedRecipients()
    {
      // Filters on the flag, so a model added to _model but not yet flagged is not counted.
      return _model.FindAll(delegate(RecipientModel e) { return e.selected; });
    }

    private void CreateRecipientsChoice(List<IProfile> suggestions)
    {
      // Clearing also hides the list; StartGetSuggestions shows it again only if suggestions came
      // back.
      ClearResults();

      foreach (IProfile profile in suggestions)
      {
        // These models join _model only once their row is selected.
        RecipientModel item = new RecipientModel(profile);

        RecipientItem participant = choiceContainer.AddInstance<RecipientItem>(participantPrefab);
        participant.Init(item, this);
      }
    }

    public void ClearResults()
    {
      // Only rows still under choiceContainer are destroyed; chosen rows have already been moved
      // to recipientsList, so they survive a new search.
      foreach (Transform child in choiceContainer.transform)
      {
        Destroy(child.gameObject);
      }

      HideSearchResults();
    }
    
    public void StartGetSuggestions()
    {
      Recipient[] exclude = GetSelectedRecipients().Select(e => e.ToParticipant()).ToArray();
      string name = searchInput.text.Trim();

      // A blank or whitespace-only query returns without a request and leaves the earlier results
      // in place.
      if (string.IsNullOrEmpty(name))
      {
        return;
      }

      new GetSuggestions(name, exclude).Run((GetSuggestions.Result result) => {
        CreateRecipientsChoice(result.suggestions);
        if (result.suggestions.Count > 0)
        {
          ShowSearchResults();
        }
      });
    }

    public bool SelectRecipient(RecipientModel recipient)
    {
      // With 20 already chosen, the 21st is refused and false is returned, so the calling row
      // stays in the results.
      if (GetSelectedRecipients().Count >= 20)
      {
        Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("message.compose.tooManyRecipients"));
        return false;
      }

      _model.Add(recipient);
      UpdateSendButton();
      HideSearchResults();

      return true;
    }

    public void UnselectRecipient(RecipientModel recipient)
    {
      // Leaves the row alone; RecipientItem.Delete destroys it itself.
      _model.Remove(recipient);
      UpdateSendButton();
    }

    public void OnMessageValueChanged()
    {
      UpdateSendButton();
    }

    void UpdateSendButton()
    {
      // Tests the untrimmed text, so whitespace alone enables the button while Send still rejects
      // it after trimming.
      bool sendable = _model.Count > 0 && !string.IsNullOrEmpty(message.text);

      submitButton.interactable = sendable;
      submitButtonDisabled.SetActive(!sendable);
    }

    public void ShowSearchResults()
    {
      choiceContainer.SetActive(true);
      searchButton.gameObject.SetActive(false);
      closeResultsButton.gameObject.SetActive(true);
    }

    public void HideSearchResults()
    {
      choiceContainer.SetActive(false);
      searchButton.gameObject.SetActive(true);
      closeResultsButton.gameObject.SetActive(false);
    }
  }
}

/*
 * A recipient row that starts in select mode in the search results and shows the profile's name
 * with a user or group icon. Tapping it asks the compose page to accept the recipient. On
 * acceptance the row moves into recipientsList, switches to delete mode and its colours, and flags
 * its model selected. A tap in delete mode unflags the model, removes it from the page and
 * destroys the row.
 */
using System.Collections.Generic;
using scene.audio;
using mercApp.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
  public class RecipientItem : MonoBehaviour
  {
    public enum Mode
    {
      SELECT,
      DELETE
    }

    public Image recipientType;
    public Text recipientName;
    
    public Sprite groupIcon;
    public Sprite userIcon;
    
    public Button deleteButton;
    public Button selectButton;

    /// <summary>
    /// Both colour sets need the "bg", "icon" and "font" keys, because SetColors reads all three.
    /// </summary>
    public Dictionary<string, Color> selectColors = new Dictionary<string, Color>(){
      { "bg",   new Color(0.92f, 0.92f, 0.92f) },
      { "icon", new Color(0.16f, 0.155f, 0.15f, 0.5f) },
      { "font", new Color(0.16f, 0.155f, 0.15f) }
    };

    public Dictionary<string, Color> deleteColors = new Dictionary<string, Color>(){
      { "bg",   new Color(0.49f, 0.49f, 0.49f, 0.5f) },
      { "icon", new Color(1f, 1f, 1f) },
      { "font", new Color(0.92f, 0.92f, 0.92f) }
    };

    ComposeMessagePage _parent;
    ComposeMessagePage.RecipientModel _model;

    public void Init(ComposeMessagePage.RecipientModel model, ComposeMessagePage parent)
    {
      _model = model;
      _parent = parent;
      
      SetMode(Mode.SELECT);

      // Only user and group profiles get a renderer, so the name and icon are set just for those
      // two kinds.
      new ProfileRenderer()
      .User(RenderUserProfile)
      .Group(RenderGroupProfile)
      .Render(_model.profile);
    }

    private void RenderUserProfile(IUserProfile profile)
    {
      recipientName.text = profile.name;
      recipientType.sprite = userIcon;
    }

    private void RenderGroupProfile(IGroupProfile profile)
    {
      recipientName.text = GroupHelpers.GroupText(profile);
      recipientType.sprite = groupIcon;
    }

    private void SetMode(Mode mode)
    {
      deleteButton.gameObject.SetActive(mode == Mode.DELETE);
      selectButton.gameObject.SetActive(mode == Mode.SELECT);

      SetColors(mode == Mode.SELECT ? selectColors : deleteColors);

      Button button = GetComponent<Button>();
      // Old listeners are cleared first so that a tap on the row runs only the current mode's
      // action, never both.
      button.onClick.RemoveAllListeners();

      if (mode == Mode.SELECT)
      {
        button.onClick.AddListener(Select);
      }
      else
      {
        button.onClick.AddListener(Delete);
      }

    }

    private void SetColors(Dictionary<string, Color> colors)
    {
      GetComponent<Image>().color = colors["bg"];
      recipientType.color = colors["icon"];
      recipientName.color = colors["font"];
    }

    public void Delete()
    {
      _model.SetSelected(false);
      // The flag is cleared before the page removes the model, so the selected count drops at
      // once.
      _parent.UnselectRecipient(_model);

      Destroy(gameObject);
    }

    public void Select()
    {
      // When the page refuses, for example because 20 are already chosen, the row stays in the
      // results in select mode.
      if (!_parent.SelectRecipient(_model))
      {
        return;
      }

      transform.SetParent(_parent.recipientsList.transform);
      SetMode(Mode.DELETE);
      // The flag is set only after acceptance, so SelectRecipient's limit check counted only
      // earlier recipients.
      _model.SetSelected(true);
    }
  }
}

using mercApp.models;

namespace prefabs
{
  public class MessagingPages : PageCollection
  {

    /// <summary>
    /// Group changes may add or remove tabs, so the tabs are rebuilt on every change while enabled.
    /// </summary>
    void OnEnable()
    {
      ChangeEventSource<Group>.Changed += OnGroupChanged;
    }

    void OnDisable()
    {
      ChangeEventSource<Group>.Changed -= OnGroupChanged;
    }

    private void OnGroupChanged(object sender, ChangedArgs<Group> e)
    {
      UpdateTabs();
    }

  }
}

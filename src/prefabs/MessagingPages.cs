using System.Linq;
using mercApp.models;

namespace prefabs
{
  public class MessagingPages : PageCollection
  {

    /// <summary>
    /// Group changes may add or remove tabs, so the tabs are rebuilt on every change while enabled;
    /// a shown tab that a change removes gives way to the first enabled one.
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
      if (_tabContainer.activeSelf && !_active.enabled)
        SetTabActive(_tabs.First(t => t.enabled));
    }

  }
}

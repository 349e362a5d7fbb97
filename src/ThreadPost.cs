/*
 * Renders one post of a thread. Init stores the post and shows its text, then has the writer
 * profile call back the Visit overload that matches its kind. That overload sets the icon and a
 * "name, short date, short time" line from the post time in local time. Init must run first,
 * because every Visit reads _post.
 */
using mercApp.models.profiles;
using mercApp.models.messaging;
using prefabs;
using UnityEngine;
using UnityEngine.UI;

public class ThreadPost : MonoBehaviour, IProfileView
{

  public Logo writerIcon;
  public Text message;
  public Text nameAndDate;

  private Post _post;
  
  public void Init(Post post)
  {
    _post = post;
    message.text = _post.message;
    _post.writer.Accept(this);
  }

  public void Visit(IUserProfile profile)
  {
    writerIcon.SetData(profile, profile.userID > 0);
    // {1:d} and {1:t} format the same local time argument, as short date followed by short time.
    nameAndDate.text = string.Format("{0}, {1:d}, {1:t}",
      profile.name,
      _post.dt.ToLocalTime());
  }

  public void Visit(INpcProfile profile)
  {
  }

  public void Visit(IGroupProfile profile)
  {
    writerIcon.SetData(profile, profile.groupID > 0);
    string name = mercApp.models.Models.i18n.Get("messaging.userWriterForGroup",
          "username", _post.userWriter.name,
          "groupname", GroupHelpers.GroupText(profile));
    // For a group writer, the line names the user who wrote on the group's behalf.
    nameAndDate.text = string.Format("{0}, {1:d}, {1:t}",
      name,
      _post.dt.ToLocalTime());
  }

  public void Visit(IAdminProfile profile)
  {
    writerIcon.SetData(profile, true);
    nameAndDate.text = string.Format("{0}, {1:d}, {1:t}",
      mercApp.models.Models.i18n.Get("admin"),
      _post.dt.ToLocalTime());
  }

}

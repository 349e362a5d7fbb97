/*
 * Draws one row of a thread list: writer icon, read state, writer name, other participants with
 * their count, the message excerpt and a date. Ignore and Unignore send a request and, once it
 * succeeds, swap the two buttons and fade or restore the row. ShowThread fetches the full thread,
 * hands it to the shared thread page and shows that page. Init must run first, since every action
 * uses the stored thread and _readAs.
 */
using scene.ui;
using scene.audio;
using mercApp.core.actions;
using mercApp.models;
using mercApp.models.profiles;
using mercApp.models.messaging;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
  public class ThreadItem : MonoBehaviour
  {
    /// <summary>
    /// Admins show the localized admin label, groups their group text and users their name.
    /// </summary>
    private static readonly ProfileSelector<string> profileNameSelector = new ProfileSelector<string>()
      .Admin(a => Models.i18n.Get("admin"))
      .Group(g => GroupHelpers.GroupText(g))
      .User(u => u.name);

    public Color unreadColor;
    public Color readColor;
    public GameObject unreadIndicator;
    public Logo writerIcon;
    public Text writerName;
    public Text participantCount;
    public Text participantList;
    public Text messageStub;
    public Text messageDate;
    public Button ignoreThread;
    public Button unignoreThread;

    private Thread _thread;
    private string _readAs;

    private ViewThreadPage _threadDisplay;

    public void Init(Thread thread, string readAs, ViewThreadPage threadDisplay)
    {
      _thread = thread;
      _readAs = readAs;
      _threadDisplay = threadDisplay;

      writerIcon.SetData(_thread.writer, false);
      SetStatus(_thread.status);
      SetParticipants(_thread);
      messageStub.text = _thread.message;
      messageDate.text = GetMessageDateTime(_thread.dt);
      SetIgnoreStates(_thread);
    }

    private bool WriterIsMe(IProfile writer)
    {
      IUserProfile user = writer as IUserProfile;
      // Only user profiles can be the local user; any other kind gives false.
      return user == null ? false : UserHelpers.IsMyUser(user);
    }

    /// <summary>
    /// Messages from today show only the short time, older ones only the short date, both in local
    /// time; a message from yesterday at 23:50 shows its date.
    /// </summary>
    private string GetMessageDateTime(System.DateTime dt)
    {
      System.DateTime local = dt.ToLocalTime();
      if (local.Date == System.DateTime.Today)
      {
        return string.Format("{0:t}", local);
      }
      return string.Format("{0:d}", local);
    }

    private void SetStatus(string status)
    {
      if (status == "unread")
      {
        MarkUnread();
      }
      else
      {
        MarkRead();
      }
    }

    private void SetParticipants(Thread thread)
    {
      int listedCount = 0;
      string toSkip = string.Empty;

      // Index 0 sets the writer label and toSkip. After that, every participant, index 0 included,
      // is listed unless it is the local user or its name equals the writer's display text. A user
      // writer's display text is its name, so that writer is not listed again. Example: [writer A,
      // me, B] gives the list "B" and the count "+1".
      for (int i = 0; i < thread.participants.Length; i++) {
        // Writer is always on position 0 in participants array.
        if (i == 0)
        {
          string writerText = profileNameSelector.Select(thread.participants[i]);
          writerName.text = writerText;
          toSkip = writerText;
        }

        if (WriterIsMe(thread.participants[i]))
        { // skip this user!
          continue;
        }

        // In case the user has an ambiguously named group with itself
        // E.g. the writer writes to the group "Their Name" and they are named "Their Name"
        if (thread.participants[i].name == toSkip)
        {
          continue;
        }

        // Appends to the label's existing text, so calling Init twice on one row would add the
        // names again; the comma goes only between names.
        if (participantList.text.Trim() != string.Empty)
        {
          participantList.text += ", ";
        }

        participantList.text += profileNameSelector.Select(thread.participants[i]);
        listedCount++;
      }

      if (listedCount > 0)
      {
        participantCount.text = "+" + listedCount;
      }
      else
      { // hide the entire element if there are no participants (yet)
        // With nobody listed, the count's parent object is hidden instead of showing "+0".
        participantCount.transform.parent.gameObject.SetActive(false);
      }
    }

    private void SetIgnoreStates(Thread thread)
    {
      bool ignoredThread = thread.status == "ignored";
      // Threads written by an admin show neither button, so they cannot be ignored from this row.
      bool writerIsAdmin = thread.writer is IAdminProfile;

      ignoreThread.gameObject.SetActive(!writerIsAdmin && !ignoredThread);
      unignoreThread.gameObject.SetActive(!writerIsAdmin && ignoredThread);

      if (ignoredThread)
      {
        // The same 0.35 fade that Ignore applies after a successful request.
        GetComponent<CanvasGroup>().alpha = 0.35f;
      }
    }

    public void MarkUnread()
    {
      unreadIndicator.SetActive(true);
      writerName.color = unreadColor;
    }

    public void MarkRead()
    {
      unreadIndicator.SetActive(false);
      writerName.color = readColor;
    }

    public void Ignore()
    {
      SoundController.PlaySound(Sound.BUTTON);
      // The buttons and fade change only inside the callback, so the row keeps its state until the
      // request succeeds.
      new IgnoreThread(_thread.threadID, _readAs, true)
        .Run((DefaultResult result) => {
          ignoreThread.gameObject.SetActive(false);
          unignoreThread.gameObject.SetActive(true);

          GetComponent<CanvasGroup>().alpha = 0.35f;
        });
    }

    public void Unignore()
    {
      SoundController.PlaySound(Sound.BUTTON);
      new IgnoreThread(_thread.threadID, _readAs, false)
        .Run((DefaultResult result) => {
          ignoreThread.gameObject.SetActive(true);
          unignoreThread.gameObject.SetActive(false);
          
          GetComponent<CanvasGroup>().alpha = 1;
        });
    }

    public void ShowThread()
    {
      new GetThread(_thread.threadID, _readAs)
        .Run((GetThread.Result result) => {
          // Passes both this list entry and the fetched full thread, then shows the page.
          _threadDisplay.Init(_thread, result.thread, _readAs);
          _threadDisplay.gameObject.SetActive(true);
        });
    }
  }
}

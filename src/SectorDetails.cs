/*
 * Displays a region label and a countdown to a liberation time. A TimerController timer drives the
 * countdown, with one callback each second and one when it ends. The component holds at most one
 * timer: ShowCountdown and OnDisable deregister the previous timer before it is replaced or the
 * component is disabled.
 */
using System;
using mercApp.core;
using mercApp.models;
using UnityEngine;
using UnityEngine.UI;

public class SectorDetails : MonoBehaviour
{
    public Text _txtInfo;
    public Text _txtCountdown;

    private TimerController.Timer _duration;

    void OnDisable()
    {
        if (_duration != null)
        {
            TimerController.DeregisterTimer(_duration);
            _duration = null;
        }
    }

    void OnSecondTick(double totalSecondsTillEnd)
    {
        // Ticks at zero or below leave the last text in place, and OnCountdownEnded hides the
        // label instead.
        if (totalSecondsTillEnd > 0)
        {
            _txtCountdown.text = Models.i18n.Get("map.countdown", new object[] { "time", Utilities.FormatTime((int)Math.Round(totalSecondsTillEnd)) });
        }
    }

    void OnCountdownEnded()
    {
        _txtCountdown.gameObject.SetActive(false);
    }

    public void SetRegion(string name)
    {
        _txtInfo.text = Models.i18n.Get("map.targetDetails", new object[] { "name", name });
    }

    public void ShowCountdown(DateTime? dtLiberation)
    {
        // Dropping the old timer first keeps a stale countdown from writing into the label after a
        // new time is shown.
        if (_duration != null)
        {
            TimerController.DeregisterTimer(_duration);
            _duration = null;
        }

        // A null time hides the countdown label rather than starting a timer.
        if (dtLiberation == null)
        {
            _txtCountdown.gameObject.SetActive(false);
        }
        else
        {
            _duration = TimerController.RegisterTimer((DateTime)dtLiberation,
                                                      OnSecondTick, 1, OnCountdownEnded);
            _txtCountdown.gameObject.SetActive(true);
        }
    }
}

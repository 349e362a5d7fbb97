/*
 * Plays a one-shot label that pops up at a screen point, flies to one resource's bar slot and
 * fades out, timed by wall-clock milliseconds in Update. Start runs Init, which stores the scene
 * instance and the resource-to-target map in static fields, then hides the object. The static
 * Animate sets the shared origin and target and the label text, then calls Play, which stamps the
 * start time and activates the object. Update advances size, position and alpha each frame until
 * the timeline ends and Stop deactivates it.
 */
using System;
using System.Collections.Generic;
using mercApp.core;
using UnityEngine;
using UnityEngine.UI;

public class TransferWaresAni : MonoBehaviour
{
    /// <summary>
    /// Sizes are font points and times are milliseconds after Play; with these values the popup
    /// lasts until 750 ms, the flight runs from 750 to 1450 ms, the fade runs from 1050 to 1550 ms,
    /// and Stop fires once 1550 ms has passed.
    /// </summary>
    private const int ANI_FONTSIZE_START = 56;
    private const int ANI_FONTSIZE_CHANGE = 40;
    private const int ANI_POPUP_TIME = 100;
    private const int ANI_OFFSET = 750;
    private const int ANI_DURATION = 700;
    private const int ANI_FADE_OFFSET = -400;
    private const int ANI_FADETIME = 500;

    public Text amount;
    public RectTransform foodTarget;
    public RectTransform buildingMatTarget;
    public RectTransform fuelTarget;
    public RectTransform ammoTarget;


    /// <summary>
    /// Init sets this and the static Animate uses it, so Animate works only after this component's
    /// Start has run.
    /// </summary>
    private static TransferWaresAni _instance;

    /// <summary>
    /// Keys are the resource names Animate accepts; any other name makes the lookup throw
    /// KeyNotFoundException.
    /// </summary>
    private static Dictionary<string, RectTransform> _targets;


    private bool _running;
    /// <summary>
    /// Origin and target are static and written by Animate; Play rejects a run while either still
    /// equals Vector2.zero.
    /// </summary>
    private static Vector2 _origin = Vector2.zero;
    private static Vector2 _target = Vector2.zero;
    private DateTime _dtStart;
    private bool _initialized;

    // Use this for initialization
    private void Start()
    {
        Init();
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    private void Update()
    {
        if (!_running) return;

        var ms = (DateTime.UtcNow - _dtStart).TotalMilliseconds;
        var timeEnd = ANI_OFFSET + ANI_DURATION + ANI_FADE_OFFSET + ANI_FADETIME;
       
        if (ms > timeEnd)
        {
            Stop();
            return;
        }

        if (ms > ANI_OFFSET)
        {
            // Flight phase: the size shrinks linearly from 56 to 16; at 1100 ms t is 0.5, giving
            // 36, and the clamp holds 16 after 1450 ms.
            var flightMs = ms - ANI_OFFSET;
            var t = flightMs / ANI_DURATION;
            t = Math.Min(1d, Math.Max(0d, t));
            amount.fontSize = (int) (ANI_FONTSIZE_START - ANI_FONTSIZE_CHANGE*t);
        }
        else
        {
            // Popup phase: the size grows from 0 to 56 over the first 100 ms, e.g. 50 ms gives 28,
            // and then holds 56 until the flight starts.
            var t = Math.Min(1d, ms / ANI_POPUP_TIME);
            amount.fontSize = (int) (ANI_FONTSIZE_START*t);
        }

        // The label waits at the origin until 750 ms; after 1450 ms t2 exceeds 1, but Vector2.Lerp
        // clamps it, so the label rests on the target.
        var t2 = ms > ANI_OFFSET ? (float) ((ms - ANI_OFFSET)/ANI_DURATION) : 0f;
        transform.position = Vector2.Lerp(_origin, _target, t2);

        // Fading begins at 1050 ms and overlaps the last 400 ms of the flight; e.g. at 1300 ms
        // alpha is 1 - 250/500 = 0.5.
        var timeEndFade = ANI_OFFSET + ANI_DURATION + ANI_FADE_OFFSET;
        if (ms <= timeEndFade)
        {
            return;
        }

        var fade = (float) (ms - timeEndFade)/ANI_FADETIME;
        GetComponent<CanvasGroup>().alpha = 1f - fade;
    }

    private void Init()
    {
        if (_initialized)
        {
            return;
        }

        _instance = this;

        _targets = new Dictionary<string, RectTransform>
        {
            {"food", foodTarget},
            {"buildingMat", buildingMatTarget},
            {"fuel", fuelTarget},
            {"ammo", ammoTarget}
        };

        _initialized = true;
    }

    public static void Animate(string resource, int amount, Vector2 origin)
    {
        // The target is read from the slot's world position on each call, so it follows the slot
        // if the bar moves.
        _origin = origin;
        _target = _targets[resource].position;

        _instance.amount.text = "+" + Utilities.ShortNum(amount);

        _instance.Play();

    }

    public void Play()
    {
        if (_origin == Vector2.zero || _target == Vector2.zero)
        {
            throw new MissingMemberException("origin and target must BOTH be set");
        }

        // A run already in progress is cut off, so a new transfer restarts the timeline from zero.
        if (_running)
        {
            Stop();
        }

        // Alpha has to be reset because the previous fade or Stop left it at or near 0.
        GetComponent<CanvasGroup>().alpha = 1f;
        _running = true;
        _dtStart = DateTime.UtcNow;
        gameObject.SetActive(true);
    }

    public void Stop()
    {
        gameObject.SetActive(false);
        _dtStart = DateTime.MinValue;
        GetComponent<CanvasGroup>().alpha = 0;
        _running = false;
    }
}

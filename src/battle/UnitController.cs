using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using mercApp.core;
using mercApp.models;
using mercApp.models.types;

namespace battle
{
  public class UnitController : MonoBehaviour
  {
    // Stops running 0.8f (world units) before the destination point defined by navMeshAgent
    private const float STOP_RUNNING_OFFSET = 0.8f;
    // Smooth shooting rotation speed
    private const float ROTATION_SPEED = 1.0f;
    // Default rotations by party type
    private readonly Quaternion DEFAULT_OPPONENT_QUATERNION = Quaternion.Euler(0, 0, 0);
    /// <summary>
    /// Own units face 180 degrees, toward the opponent side, which lies at lower Z in the position
    /// tables.
    /// </summary>
    private readonly Quaternion DEFAULT_OWN_QUATERNION = Quaternion.Euler(0, 180, 0);

    /// <summary>
    /// Hashes are computed once per instance so the per-frame animator calls avoid string lookups.
    /// </summary>
    public readonly int ANIMATOR_DEAD = Animator.StringToHash("dead");
    public readonly int ANIMATOR_SHOOTING = Animator.StringToHash("shooting");
    public readonly int ANIMATOR_RUNNING = Animator.StringToHash("running");

    public GameObject uiContainer;
    public Animator animator;
    public SkinnedMeshRenderer skinnedMeshRenderer;
    public NavMeshAgent navMeshAgent;
    public AudioSource shootingAudioSource;
    public AudioSource runAudioSource;
    public AudioSource deadAudioSource;

    /// <summary>
    /// Unit reached its destination
    /// </summary>
    public event EventHandler<UnitReachedDestinationEvent> DestinationReached;
    
    /// <summary>
    /// Unit reached destination, because it has been called, when the destination has been reached 
    /// </summary>
    public class UnitReachedDestinationEvent : EventArgs
    {
      public UnitReachedDestinationEvent(UnitController unit)
      {
        this.unit = unit;
      }

      public UnitController unit { get; private set; }
    }

    public delegate void EndShooting();

    private Camera _camera;
    private AUnitUi _ui;
    private bool _animationSound;

    /// <summary>
    /// Battle unit defined for this instance
    /// </summary>
    public BattleUnitModel model { get; private set; }

    /// <summary>
    /// Attached UI, AUnitUi, BattleDefenseUnitUi or BattleUnitUi
    /// </summary>
    public AUnitUi ui
    {
      get { return _ui; }
      private set { _ui = value; }
    }

    /// <summary>
    /// Unit in shooing mode
    /// </summary>
    public bool shooting { get; private set; }

    /// <summary>
    /// Unit is in the process of rotating
    /// </summary>
    public bool rotating { get; private set; }

    /// <summary>
    /// Unit is running, and not standing still
    /// </summary>
    public bool running { get; private set; }

    /// <summary>
    /// Unit is dead
    /// </summary>
    public bool dead { get; private set; }

    /// <summary>
    /// Sets corresponding model to this instance, initializes and assigns events and related stuff
    /// </summary>
    public void SetData(BattleUnitModel model)
    {
      this.model = model;

      animator.SetBool(ANIMATOR_DEAD, false);
      animator.SetBool(ANIMATOR_SHOOTING, false);
      animator.SetBool(ANIMATOR_RUNNING, false);
      // A handler is added on every SetData call and never removed, so the model keeps this
      // controller reachable for as long as the model lives.
      model.AmountChanged += (sender, e) =>
      {
        if (e.newAmount == 0)
        {
          dead = true;
          animator.SetBool(ANIMATOR_DEAD, dead);
          // Clearing the path stops a dead unit from running on and from raising
          // DestinationReached later.
          navMeshAgent.ResetPath();
        }
      };

      _animationSound = Settings.SOUND.IsEnabled();
      // Removed again in OnDestroy, so the static setting keeps no destroyed unit.
      Settings.SOUND.Changed += OnSoundChanged;
    }

    private void OnSoundChanged(object sender, Settings.SettingChangedEvent e)
    {
      _animationSound = e.setting.IsEnabled();
    }

    private void OnDestroy()
    {
      Settings.SOUND.Changed -= OnSoundChanged;
    }

    /// <summary>
    /// Adds a display ui for this particular controller.
    /// </summary>
    public AUnitUi SetDisplayUi(AUnitUi uiPrefab)
    {
      // Only one display UI is kept; the old one is destroyed before the new prefab is added.
      if (_ui != null)
      {
        // destroy old ui
        Destroy(_ui.gameObject);
      }

      return _ui = uiContainer.AddInstance<AUnitUi>(uiPrefab.gameObject);
    }

    /// <summary>
    /// Rotates the info ui to right direction
    /// </summary>
    public void RotateUiToCamera(Camera camera)
    {
      _camera = camera;
      UpdateUiRotation();
    }

    /// <summary>
    /// Updates the ui rotation relative to provided camera rotation
    /// </summary>
    private void UpdateUiRotation()
    {
      if (_camera)
      {
        // Sets the UI's forward to the camera's backward direction, so the panel faces the camera
        // and keeps its up axis level with the screen.
        var lookat = uiContainer.transform.position + _camera.transform.rotation * Vector3.back;
        var up = _camera.transform.rotation * Vector3.up;
        uiContainer.transform.LookAt(lookat, up);
      }
    }

    /// <summary>
    /// Sets skin material from the configured skin items
    /// </summary>
    public void SetSkin(string skin)
    {
      skinnedMeshRenderer.material = Models.con.skinItems[skin].material;
    }

    /// <summary>
    /// Sets the world position of this unit
    /// </summary>
    public void SetWorldPosition(Vector3 pos)
    {
      // We need to disable, while changing position hard
      navMeshAgent.enabled = false;

      transform.position = pos;

      // Re-enabling the agent places it on the navmesh at the new position.
      navMeshAgent.enabled = true;
    }
    
    /// <summary>
    /// Sets the running to specific position
    /// </summary>
    public void RunToPosition(Vector3 pos)
    {
      navMeshAgent.SetDestination(pos);
    }
    
    /// <summary>
    /// Smoothly rotates the unit to the given rotation
    /// </summary>
    public void SetRotation(Quaternion q)
    {
      // Coroutines are not stopped first, so a second call while one is running makes both slerp
      // the rotation in the same frames.
      StartCoroutine(RotateCoroutine(q));
    }

    /// <summary>
    /// Rotates to its default position as defined in constants
    /// </summary>
    public void SetRotationByType()
    {
      SetRotation(model.partyType == BattlePartyType.OPPONENT ? 
        DEFAULT_OPPONENT_QUATERNION : 
        DEFAULT_OWN_QUATERNION);
    }
    
    /// <summary>
    /// Smoothly rotates unit to shooting rotation to opponent and executes given method when finished
    /// </summary>
    public void ShootAt(UnitController unit, float shootTime, EndShooting endShooting)
    {
      var direction = (unit.transform.position - transform.position).normalized;
      var targetRotation = Quaternion.LookRotation(direction);
      shooting = true;

      StartCoroutine(RotateCoroutine(targetRotation));
      // Shooting stays on for 0.5 s longer than shootTime before the callback runs.
      StartCoroutine(EndShootingCoroutine(shootTime + 0.5f, endShooting));
    }

    /// <summary>
    /// Smoothly rotates to calculated rotation
    /// </summary>
    private IEnumerator RotateCoroutine(Quaternion rotation)
    {
      rotating = true;
      
      var rotationProgress = 0f;
      while (rotationProgress < 1f)
      {
        // With ROTATION_SPEED 1 the turn takes about one second; slerping from the current
        // rotation each frame eases it out toward the end.
        rotationProgress += ROTATION_SPEED * Time.deltaTime;
        
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation,
          Math.Min(1f, rotationProgress));
        
        UpdateUiRotation();
        
        yield return 0;
      }

      rotating = false;
    }
    
    /// <summary>
    /// Turns off shooting model mode and then executes endShooting callback
    /// </summary>
    private IEnumerator EndShootingCoroutine(float secs, EndShooting endShooting)
    {
      yield return new WaitForSeconds(secs);
      shooting = false;
      endShooting();
    }

    /// <summary>
    /// Updates some properties according to navMeshAgent and others.
    /// </summary>
    private void Update()
    {
      if (navMeshAgent.hasPath)
      {
        running = true;
      }

      if (_camera && running)
      {
        UpdateUiRotation();
      }

      // Running ends 0.8 units before the agent stops, so the run animation and sound stop a
      // little before arrival.
      if (navMeshAgent.hasPath && navMeshAgent.remainingDistance <=
          (navMeshAgent.stoppingDistance + STOP_RUNNING_OFFSET))
      {
        running = false;
      }

      // Runs on every frame until ResetPath inside ReachedDestination clears hasPath, so it fires
      // once per path.
      if (navMeshAgent.hasPath && navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance)
      {
        ReachedDestination();
      }

      // The shooting animation is held back while the unit is still running.
      animator.SetBool(ANIMATOR_SHOOTING, (shooting && !running));
      animator.SetBool(ANIMATOR_RUNNING, running);
      
      if (running && _animationSound && !runAudioSource.isPlaying)
      {
        runAudioSource.Play();
      }
      else if (!running && runAudioSource.isPlaying)
      {
        runAudioSource.Stop();
      }
    }

    /// <summary>
    /// Is called when the running has been ended
    /// </summary>
    private void ReachedDestination()
    {
      // Clears path
      navMeshAgent.ResetPath();

      SetRotationByType();

      if (DestinationReached != null)
      {
        DestinationReached(this, new UnitReachedDestinationEvent(this));
      }
    }

    /// <summary>
    /// Called by name, probably as an animation event, so renaming it can break that link.
    /// </summary>
    public void OnSootingStart()
    {
      if (_animationSound)
      {
        shootingAudioSource.Play();
      }
    }

    public void OnUnitDie()
    {
      if (_animationSound)
      {
        deadAudioSource.Play();
      }
    }
  }
}

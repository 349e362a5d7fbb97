/*
 * Replays a recorded battle in the scene. SetData clears earlier state and spawns a position and
 * unit for each attacker and defender entry that has a start amount. It then fills the name plates
 * and turns the recorded turn lists into BattleTurn and BattleRoundAtomicPlay objects that point
 * at the spawned UnitControllers. Each spawned unit raises _movingUnits, and the last one to reach
 * its destination starts BattlePlay as a coroutine on this controller. After the final turn and a
 * short pause, a battle without a winner runs Refresh, and a decided one shows the victory or
 * defeat screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using mercApp.core;
using mercApp.core.actions;
using mercApp.models;
using static mercApp.models.Constants;
using mercApp.models.profiles;
using prefabs;
using scene.ui;
using UnityEngine;

namespace battle.play
{
  public class BattlePlayController : MonoBehaviour
  {
    public Camera worldCamera;

    public GameObject positionContainer;
    public GameObject positionPrefab;
    public GameObject[] unitPrefabs;
    public AUnitUi unitUiPrefab;

    public BattlePartyOverlayController opponentNamePlate;
    public BattlePartyOverlayController ownNamePlate;

    private GetBattleInfo.Result _battle;

    /// <summary>
    /// Keys are the indexes found with FindIndex during setup, and turn actions look up their
    /// shooter and target by these keys; a repeated index makes Add throw.
    /// </summary>
    private Dictionary<int, UnitController> _attackerUnits = new Dictionary<int, UnitController>();
    private Dictionary<int, UnitController> _defenderUnits = new Dictionary<int, UnitController>();

    private BattlePlay _battlePlay;
    private bool       _isAttacker;
    /// <summary>
    /// Number of spawned units still moving to their position; playback waits until it drops back
    /// to zero.
    /// </summary>
    private int        _movingUnits;


    private void OnEnable()
    {
      UiController.InitializedEvent += () => UiController.headUpDisplay.Show(HeadUpDisplayController.View.PLAY);
    }

    private void OnDisable()
    {
      UiController.headUpDisplay.Hide(HeadUpDisplayController.View.PLAY);
      StopAllCoroutines();
    }

    public void SetData(GetBattleInfo.Result battle)
    {
      _battle     = battle;
      // If the attacker is not an IUserProfile, the null-conditional comparison is false and the
      // viewer is treated as the defender.
      _isAttacker = (_battle.attacker as IUserProfile)?.userID == Models.user.userID;
      // Stops coroutines from any earlier playback, so old turns do not keep firing at units that
      // are about to be destroyed.
      StopAllCoroutines();

      _attackerUnits.Clear();
      _defenderUnits.Clear();

      // Copies the children into a list before destroying them, so the loop does not walk the
      // container while it changes.
      var positions = positionContainer.Children().ToList();
      foreach (var position in positions)
        Destroy(position);
      // The old units are gone, so the count restarts and each newly spawned unit adds one.
      _movingUnits = 0;

      _battlePlay = new BattlePlay();

      ShowScreenPlay();
    }

    private void ShowScreenPlay()
    {
      SetupAttacker();
      SetupDefender();
      SetupOverlayUi();
      SetupBattlePlay();
    }

    private void SetupAttacker()
    {
      var partyType = _isAttacker ? BattlePartyType.OWN : BattlePartyType.OPPONENT;

      foreach (var e in _battle.battle.attacker.positions)
      {
        // A position without a start amount gets no unit and no dictionary entry.
        if (!_battle.battle.attacker.startUnits.ContainsKey(e.Key))
          continue;

        var positionController = positionContainer.AddInstance<PositionController>(positionPrefab);

        var battlePositionType = Models.con.battlePositions[e.Value];
        var amount = _battle.battle.attacker.startUnits[e.Key];
        positionController.SetData(partyType, battlePositionType);

        var unitModel = new BattleUnitModel(partyType, e.Key, amount);

        // One index selects both the prefab and the dictionary key, so unitPrefabs must be in the
        // same order as battleUnits; an unknown type gives -1 and indexing fails.
        var unitIndex = Models.con.battleUnits.FindIndex(element => element.type == e.Key);
        var unitController = positionController.SetUnit(unitPrefabs[unitIndex], unitModel);
        _movingUnits++;
        unitController.DestinationReached += OnUnitDestinationReached;
        unitController.SetSkin(_battle.battle.attacker.skin);
        unitController.RotateUiToCamera(worldCamera);

        var battleUnitUi = unitController.SetDisplayUi(unitUiPrefab) as BattlePlayUnitUi;
        // The type icon is shown only when the battle already has a winner.
        battleUnitUi.SetData(unitModel, _battle.winner != "none");


        _attackerUnits.Add(unitIndex, unitController);
      }
    }

    private void SetupDefender()
    {
      var partyType = !_isAttacker ? BattlePartyType.OWN : BattlePartyType.OPPONENT;

      foreach (var e in _battle.battle.defender.positions)
      {
        if (!_battle.battle.defender.startUnits.ContainsKey(e.Key))
          continue;

        var positionController = positionContainer.AddInstance<PositionController>(positionPrefab);

        var battlePositionType = Models.con.battlePositions[e.Value];
        var amount = _battle.battle.defender.startUnits[e.Key];
        positionController.SetData(partyType, battlePositionType);

        var unitModel = new BattleUnitModel(partyType, e.Key, amount);

        // Defenders look up their type in defenseUnits but still take their prefab from the same
        // unitPrefabs array.
        var unitIndex = Models.con.defenseUnits.FindIndex(element => element.type == e.Key);
        var unitController = positionController.SetUnit(unitPrefabs[unitIndex], unitModel);
        _movingUnits++;
        unitController.DestinationReached += OnUnitDestinationReached;
        unitController.SetSkin(_battle.battle.defender.skin);
        unitController.RotateUiToCamera(worldCamera);

        var battleUnitUi = unitController.SetDisplayUi(unitUiPrefab) as BattlePlayUnitUi;
        battleUnitUi.SetData(unitModel, _battle.winner != "none");

        _defenderUnits.Add(unitIndex, unitController);
      }
    }

    private void SetupOverlayUi()
    {
      if (_isAttacker)
      {
        ownNamePlate.SetData(_battle.attacker, _attackerUnits.Select(e => e.Value).ToList());
        opponentNamePlate.SetData(_battle.defender, _defenderUnits.Select(e => e.Value).ToList());
      }
      else
      {
        ownNamePlate.SetData(_battle.defender, _defenderUnits.Select(e => e.Value).ToList());
        opponentNamePlate.SetData(_battle.attacker, _attackerUnits.Select(e => e.Value).ToList());
      }
    }

    private void SetupBattlePlay()
    {
      foreach (var battleTurn in _battle.battle.turns)
      {
        var turn = new BattleTurn();

        // Each action is [shooter key, target key, damage]; "a" actions take the shooter from the
        // attackers and the target from the defenders, and "d" actions the reverse. A key that is
        // not in the dictionaries throws.
        foreach (var attackerAction in battleTurn["a"])
        {
          var shooter = _attackerUnits[attackerAction[0]];
          var target = _defenderUnits[attackerAction[1]];
          turn.AddAttackerPlay(new BattleRoundAtomicPlay(shooter, target, attackerAction[2]));
        }

        foreach (var defenderAction in battleTurn["d"])
        {
          var shooter = _defenderUnits[defenderAction[0]];
          var target = _attackerUnits[defenderAction[1]];
          turn.AddDefenderPlay(new BattleRoundAtomicPlay(shooter, target, defenderAction[2]));
        }

        _battlePlay.AddTurn(turn);
      }
    }

    private void OnUnitDestinationReached(object sender, UnitController.UnitReachedDestinationEvent e)
    {
      // Pre-decrement, so with three units the third arrival reaches zero and starts playback from
      // turn 0.
      if (--_movingUnits == 0)
        _battlePlay.Play(this, 0);
    }

    private void OnFinishBattlePlay()
    {
      // A winner of "none" means the battle has not been decided, so a refresh runs instead of the
      // result screen.
      if (_battle.winner == "none")
        new Refresh().Run();
      else
        ShowBattleResultScreen();
    }

    private void ShowBattleResultScreen()
    {
      // Avoids opening a second fullscreen window over one that is already shown.
      if (UiController.overlay.fullscreenWindow.gameObject.activeSelf)
        return;

      // && binds tighter than ||, so the viewer wins when the attacker won and they attacked, or
      // when the defender won and they defended.
      var isWinner = _battle.winner == "attacker" && _isAttacker ||
          _battle.winner == "defender" && !_isAttacker;
      var title    = isWinner ? "battleVictory" : "battleDefeat";

      UiController.overlay
                  .ShowFullscreen<BattleResultController>(title, controller =>
                                                         {
                                                           controller.SetData(isWinner,
                                                                              _battle.battle.loot,
                                                                              _battle.battle.medEvac);
                                                         });
    }

    /// <summary>
    /// Holds the ordered turns and plays them one after another through a coroutine started on the
    /// controller.
    /// </summary>
    private class BattlePlay
    {
      public enum STATE
      {
        STOP,
        PLAYING,
        DONE
      }

      /// <summary>
      /// Seconds per action: a battle with fewer than 20 actions in total plays slowly, and a
      /// longer one plays at double speed.
      /// </summary>
      public const float BATTLE_ACTION_SEC_SHORT_BATTLE = 6f;
      public const float BATTLE_ACTION_SEC_LONG_BATTLE  = 3f;

      private int _currentIndex;
      private BattleTurn _current;

      private List<BattleTurn> _battleTurns = new List<BattleTurn>();

      public BattlePlay()
      {
        state = STATE.STOP;
      }

      public STATE state { get; private set; }

      public void AddTurn(BattleTurn battleTurn)
      {
        _battleTurns.Add(battleTurn);
      }

      public void Play(BattlePlayController controller, int index = 0)
      {
        // An out-of-range index is ignored and the current position is kept.
        if (index >= 0 && index < _battleTurns.Count)
          _currentIndex = index;

        state = STATE.PLAYING;
        controller.StartCoroutine(Run(controller));
      }

      public float GetBattleActionSec()
      {
        // Sums each turn's larger side, for example turns with 5 and 8 actions give 13, which is
        // below 20, so each action gets 6 seconds.
        var count = _battleTurns.Sum(t => t.GetActionCount());

        return count < 20 ? BATTLE_ACTION_SEC_SHORT_BATTLE : BATTLE_ACTION_SEC_LONG_BATTLE;
      }

      public System.Collections.IEnumerator Run(BattlePlayController controller)
      {
        // Play sets PLAYING before starting this coroutine. If the state is not PLAYING here, the
        // yield only waits one frame and then carries on.
        if (!IsPlaying())
          yield return null;

        yield return new WaitForSeconds(1f);  // Wait for everything to load correctly

        var battleActionSec = GetBattleActionSec();
        while (_currentIndex < _battleTurns.Count)
        {
          _current = _battleTurns.ElementAt(_currentIndex++);
          _current.OnCurrent();

          // Both sides run at the same time, and the turn waits for the longer side; for example,
          // 4 attacker plays and 2 defender plays at 6 seconds give a 24-second wait.
          controller.StartCoroutine(_current.AttackerCoroutine(battleActionSec));
          controller.StartCoroutine(_current.DefenderCoroutine(battleActionSec));

          yield return new WaitForSeconds(_current.GetActionCount() * battleActionSec);
        }

        state = STATE.DONE;
        // Pauses after the last turn so the final shots can finish before the outcome is handled.
        yield return new WaitForSeconds(4f);
        controller.OnFinishBattlePlay();
      }

      public bool IsPlaying()
      {
        return state == STATE.PLAYING;
      }
    }

    /// <summary>
    /// One recorded turn: two separate lists of plays, each walked by its own cursor in its own
    /// coroutine.
    /// </summary>
    private class BattleTurn
    {
      private int _attackerIndex;
      private int _defenderIndex;

      private List<BattleRoundAtomicPlay> _attackerPlays = new List<BattleRoundAtomicPlay>();

      private List<BattleRoundAtomicPlay> _defenderPlays = new List<BattleRoundAtomicPlay>();

      public BattleTurn()
      {}

      public void OnCurrent()
      {
        // Resets both cursors so that the coroutines start from the first play of this turn.
        _attackerIndex = 0;
        _defenderIndex = 0;
      }

      public void AddAttackerPlay(BattleRoundAtomicPlay play)
      {
        _attackerPlays.Add(play);
      }

      public void AddDefenderPlay(BattleRoundAtomicPlay play)
      {
        _defenderPlays.Add(play);
      }

      public System.Collections.IEnumerator AttackerCoroutine(float battleActionSec)
      {
        while (_attackerIndex < _attackerPlays.Count)
        {
          // Starts one shot, then waits a full action time before the next one, so the shots of
          // one side never overlap.
          _attackerPlays.ElementAt(_attackerIndex++).Run(battleActionSec);
          yield return new WaitForSeconds(battleActionSec);
        }
      }

      public System.Collections.IEnumerator DefenderCoroutine(float battleActionSec)
      {
        while (_defenderIndex < _defenderPlays.Count)
        {
          _defenderPlays.ElementAt(_defenderIndex++).Run(battleActionSec);
          yield return new WaitForSeconds(battleActionSec);
        }
      }

      public int GetActionCount()
      {
        // The turn lasts as long as its longer side.
        return Math.Max(_attackerPlays.Count(), _defenderPlays.Count());
      }
    }

    private class BattleRoundAtomicPlay
    {
      private UnitController _shooter;
      private UnitController _target;
      private int            _damage;

      public BattleRoundAtomicPlay(UnitController shooter, UnitController target, int damage)
      {
        _shooter = shooter;
        _target  = target;
        _damage  = damage;
      }

      public void Run(float playTime)
      {
        // Damage reaches the model only through the callback given to ShootAt, so the amount
        // changes when ShootAt calls it, not when Run returns.
        _shooter.ShootAt(_target, playTime, () => { _target.model.ApplyDamage(_damage); });
      }
    }
  }
}

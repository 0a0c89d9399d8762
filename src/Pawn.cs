using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Base of Zombie and Monster: state machine, movement and attack stats, Animator.
/// </summary>
public abstract class Pawn : MonoBehaviour
{
    protected Dictionary<ePawnState, FSMState> StateList = new Dictionary<ePawnState, FSMState>();
    protected eScene currentScene;
    protected float moveSpeed;
    protected float attackPower;
    protected int attackCount;
    protected float boundRange;

    FSMState state;
    ePawnState currentState;
    Vector3 faceDir = Vector3.down;
    List<Action> cancelers = new List<Action>();
    Broadcaster<ePawnState>.MIC onFinishAnimeStateMIC = new Broadcaster<ePawnState>.MIC();

    public Animator Animator { get; private set; }
    public ePawnState CurrentState { get { return currentState; } }
    /// <summary>
    /// How long the current state lasts; states that use it set it (a monster's Idle, a boss entrance).
    /// </summary>
    public float StateDuration { get; set; } = 1f;
    public float MoveSpeed { get { return moveSpeed; } set { moveSpeed = value; } }
    public int AttackCount { get { return attackCount; } }
    public float BoundRange { get { return boundRange; } }
    public Vector3 FaceDir { get { return faceDir; } }
    public Vector3 BottomPos { get { return transform.position + Vector3.down * boundRange; } }
    public Broadcaster<ePawnState> OnFinishAnimeState { get { return onFinishAnimeStateMIC.Broadcaster; } }

    protected virtual void Initialize()
    {
        Animator = GetComponentInChildren<Animator>(true);
        CircleCollider2D coll = GetComponent<CircleCollider2D>();
        if (coll != null) boundRange = coll.radius;
        state = null;
        StateList.Clear();
    }

    public void InitializeState(ePawnState _state)
    {
        state = null;
        SetCurrentState(_state);
    }

    /// <summary>
    /// Leaves the current state (its Exit runs unless callExit is false) and enters the new one;
    /// a state may be entered again.
    /// </summary>
    public void SetCurrentState(ePawnState _state, bool callExit = true)
    {
        if (state != null && callExit) state.Exit();
        currentState = _state;
        state = StateList[_state];
        clipTime = 0f;
        state.Enter();
    }

    // Clips whose end the states wait for (an animation event in the game's clips): Death, and
    // the WakeUp that ends a lobby zombie's creation. No clip plays here, so the end is said one
    // second after the state began, and again each second while it lasts.
    static readonly Dictionary<ePawnState, string> endClips = new Dictionary<ePawnState, string>
    {
        { ePawnState.Death, "Death" },
        { ePawnState.Lobby_Create, "WakeUp" },
    };
    float clipTime;

    protected virtual void Update()
    {
        if (state == null) return;
        state.Doing();
        clipTime += Time.deltaTime;
        string clip;
        if (clipTime >= 1f && endClips.TryGetValue(currentState, out clip))
        {
            clipTime = 0f;
            OnFinishAnime(clip);
        }
    }

    /// <summary>
    /// Animation event at the end of a clip; the clip name is the state it belongs to.
    /// </summary>
    public void OnFinishAnime(string stateName)
    {
        ePawnState s;
        if (Enum.TryParse(stateName, true, out s)) onFinishAnimeStateMIC.Say(s);
    }

    public virtual void SetFaceDir(Vector3 _faceDir)
    {
        faceDir = _faceDir;
    }

    /// <summary>
    /// Shows the pawn as a still picture (library screens): no state machine, no collisions.
    /// </summary>
    public virtual void SetIconMode(bool addSortOrder)
    {
        Animator = GetComponentInChildren<Animator>(true);
        state = null;
        foreach (Collider2D c in GetComponentsInChildren<Collider2D>(true)) c.enabled = false;
        Animator.Play("Idle");
        if (addSortOrder) GetComponent<SortingGroup>().sortingOrder += 100;
    }

    /// <summary>
    /// The canceler runs when the pawn is destroyed.
    /// </summary>
    public void RegistSubscribeCanceler(Action canceler)
    {
        cancelers.Add(canceler);
    }

    protected virtual void OnDestroy()
    {
        foreach (Action c in cancelers) c();
        cancelers.Clear();
    }
}

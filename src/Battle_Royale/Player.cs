/*
 * Binds a player object to a Character. SetChar parents this object under the character,
 * subscribes to its death, initialises it and then starts the OnSetChar coroutine. DropChar undoes
 * the binding. Deinit, which also runs on despawn, clears the character's cars and turns off
 * pseudo fog for the local character before dropping it. Subclasses hook in through the virtual
 * OnSetChar, OnDropChar, OnDeinit, OnDeath and OnFrameUpdate methods, and frame updates run only
 * while a character is held.
 */
namespace Battle_Royale {
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Photon;
using Battle_Royale;


public class Player : BaseObj {
    [SerializeField]
    protected Character _character = null;
    protected bool hasChar = false;
    int ownerId;
    protected Assets.Battle_Royale.Scripts.Battle.BattleEventsDispatcher playerBattleEventsDispatcher;


    public virtual bool IsSelf { get { return false; } }
    public Character Character { get { return _character; } }
    public virtual string PlayerName { get { return _character.Nickname; } }
    public int OwnerId { get { return ownerId; } }
    public bool HasCharacter { get { return hasChar; } }
    public virtual BotState BotState { get { return BotState.Disabled; } }
    

    public virtual void SetChar(Character character) {
        // GameStarted runs before the character is bound, so the event dispatcher exists before
        // Init and the coroutine run; the base version installs an empty dispatcher.
        GameStarted();

        _character = character;
        ownerId = _character.OwnerId;
        // Passing false keeps the local position, rotation and scale values, so this object sits
        // at the same local offset under the character.
        transform.SetParent(_character.transform, false);
        _character.OnDeath += Character_OnDeath;
        _character.Init(this);

        hasChar = true;

        StartCoroutine(OnSetChar());
    }

    protected virtual void GameStarted() {
        playerBattleEventsDispatcher = new Assets.Battle_Royale.Scripts.Battle.EmptyBattleEventDispatcher();
    }

    public virtual void HandleEvent(Assets.Battle_Royale.Scripts.Battle.BattleEvent battleEvent, object eventParam = null) {
        playerBattleEventsDispatcher.HandleEvent(battleEvent, eventParam);
    }

    public void DropChar() {
        // Returning early keeps a repeated drop from calling OnDropChar again or unsubscribing
        // twice.
        if(!hasChar) return;

        OnDropChar();

        _character.OnDeath -= Character_OnDeath;
        // Bots are switched to Disabled when they lose their character.
        if(this is BotPlayer) {
            ((BotPlayer)this).SetState(BotState.Disabled);
        }

        _character = null;
        // -1 marks that no character owner is held.
        ownerId = -1;
        hasChar = false;
    }

    public void Deinit() {
        // Cars and fog are handled here, before DropChar nulls the character reference.
        if(_character != null) {
            _character.ClearCars();

            if(_character.IsMine) {
                Boot.CommonCamera.DeactivatePseudoFog();
            }
        }

        DropChar();

        OnDeinit();
    }


    protected override void OnDespawn() {
        Deinit();
    }


    void Character_OnDeath(Character character, int killer) {
        OnDeath(killer);
    }

    void Update() {
        if(!hasChar) return;

        OnFrameUpdate();
    }

    protected virtual IEnumerator OnSetChar() {
        yield break;
    }

    protected virtual void OnDropChar() {}
    protected virtual void OnDeinit() {}
    protected virtual void OnDeath(int killer) {}
    protected virtual void OnFrameUpdate() {}

    public virtual void OnLanded() { }
    public virtual void OnHeliLaunched() { }
    public virtual void OnTakeDamage(IAttacker attacker) { }
}
}

/*
 * An abstract Unity component that caches singleton instances of the character, camera, guard,
 * game and track in Awake for subclasses, and offers empty overridable coroutines and hooks plus
 * an elapsed-time helper.
 */
using System.Collections;
using UnityEngine;
public abstract class BaseGameManager : MonoBehaviour {
    protected Animation characterAnimation;
    protected FollowingGuard enemies;
    protected Character character;
    protected CharacterCamera characterCamera;
    protected Game game;
    public Track track;
    [HideInInspector]
    public float startTime;
    protected virtual void Awake(){
        character = Character.Instance;
        characterCamera = CharacterCamera.Instance;
        // This reads through character, so Character.Instance and its model must already exist
        // when this Awake runs.
        characterAnimation = character.characterModel.characterAnimation;
        enemies = FollowingGuard.Instance;
        game = Game.Instance;
        track = Track.Instance;
    }
	public virtual IEnumerator TopMenu () {
		yield return null;
    }
	public virtual void StartNewGame(){
	}
    public virtual IEnumerator DelayGameOverScreen () {
		yield return null;
    }
    public virtual IEnumerator Intro () {
		yield return null;
    }
    public virtual void HandleCriticalHit () {
    }
    public virtual bool IsDead () {
        return false;
    }
    public float GetDuration () {
        // startTime must be set first: startTime 10 at Time.time 25 gives 15.
        return Time.time - startTime;
    }
}

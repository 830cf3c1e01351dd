/*
 * Runs race mode. TopMenu and StartNewGame switch the sound loop. Intro hides the enemies, waits
 * for the BeginRun camera clip, restarts the two registered RacePlayer opponents, disables the
 * enemies and enters Running. SetOtherCharacter registers opponents with their
 * SingleRaceHandleData, and ClearOtherCharacter drops and destroys them. Finishing a race records
 * its duration in Record, waits one second, and returns to the top menu with the race game-over
 * screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RaceManager : BaseGameManager
{
    /// <summary>
    /// Filled lazily by Instance through a scene search.
    /// </summary>
    private static RaceManager _instance;

    private SingleRaceHandleData player1;
    private SingleRaceHandleData player2;
    private RacePlayer character1;
    private RacePlayer character2;

    public static RaceManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(RaceManager)) as RaceManager;
            }
            return _instance;
        }
    }

    public override IEnumerator TopMenu()
    {
        SoundManager.Instance.SetLoopState(LoopType.race);
        SoundManager.Instance.BackgroundSoundChange(true);
        yield return null;
    }

    public void Restart()
    {
    }

    public override void StartNewGame()
    {
        SoundManager.Instance.SetLoopState(LoopType.raceStart);
        SoundManager.Instance.BackgroundSoundChange(false);
    }

    public override IEnumerator Intro()
    {
        SoundManager.Instance.SetLoopState(LoopType.race);
        SoundManager.Instance.BackgroundSoundChange(false);
        enemies.ShowEnemies(false);

        // Waits one frame before the camera clip starts.
        yield return null;
        
        characterCamera.transform.parent.GetComponent<Animation>()["BeginRun"].speed = 1f;
        characterCamera.transform.parent.GetComponent<Animation>().CrossFade("BeginRun", 0.2f);
        float time = characterCamera.transform.parent.GetComponent<Animation>()["BeginRun"].length;
        // Counts the BeginRun clip length down by frame time, so Running starts only after the pan
        // ends.
        while (time > 0)
        {
            time -= Time.deltaTime;
            yield return null;
        }

        if (character1 != null)
        {
            character1.Restart();
        }
        if (character2 != null)
        {
            character2.Restart();
        }

        enemies.enabled = false;

        game.stats.Reset();
        game.ChangeState(game.Running);
    }

    public void SetOtherCharacter(RacePlayer c, SingleRaceHandleData data, int id)
    {
        // Id 0 fills the first slot, and any other id fills the second, replacing whatever was
        // registered there before.
        switch (id)
        {
            case 0:
                character1 = c;
                player1 = data;
                break;
            default:
                character2 = c;
                player2 = data;
                break;
        }
    }

    /// <summary>
    /// The data references are cleared. Destroy takes effect at the end of the frame, after which
    /// Unity's null comparison treats the character references as null.
    /// </summary>
    public void ClearOtherCharacter()
    {
        player1 = null;
        player2 = null;
        if (character1 != null)
        {
            Destroy(character1.gameObject);
        }
        if (character2 != null)
        {
            Destroy(character2.gameObject);
        }
    }

    public void HandleFinishRace()
    {
        // Duration is read before the one-second delay, so the recorded race time excludes it.
        Record.Instance.RaceTime = Game.Instance.gameManager.GetDuration();
        StartCoroutine(FinishRace());
    }

    private IEnumerator FinishRace()
    {
        var wait = Time.time + 1f;

        while (Time.time < wait)
        {
            yield return null;
        }

        StopAllCoroutines();
        game.ChangeState(null, game.TopMenu());
        StartCoroutine("DelayGameOverScreen");
    }

    /// <summary>
    /// Returns to the top menu without triggering the race game-over screen.
    /// </summary>
    public void HandleCancelRace()
    {
        game.ChangeState(null, game.TopMenu());
    }

    public override IEnumerator DelayGameOverScreen()
    {
        yield return null;
        UIScreenController.Instance.RaceGameOverTriggered();
    }

    public override void HandleCriticalHit()
    {
        base.HandleCriticalHit();
    }

    public void AddHandle(SingleRaceHandleData.Type type)
    {
        // Records the handle at its time since startTime.
        Record.Instance.AddHandle(Time.time - startTime, type);
    }

    public RacePlayer Character1
    {
        get
        {
            return character1;
        }
    }

    public RacePlayer Character2
    {
        get
        {
            return character2;
        }
    }
}

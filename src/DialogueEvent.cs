/*
 * Defines dialogue callback actions as serializable classes with an awaitable Execute, and maps
 * each DialogueCallback value to the class that implements it.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;


[Serializable]
public abstract class DialogueEvent {
    public abstract Task Execute();

    static public Type GetEventType(DialogueCallback _cb_type) {
        // Values without a mapping give null, so callers must check the result before creating an
        // instance.
        return _cb_type switch {
            DialogueCallback.Debug => typeof(DebugEvent),
            DialogueCallback.Wait => typeof(WaitEvent),
            DialogueCallback.RevealPreference => typeof(RevealPreferenceEvent),
            _ => null,
        };
    }
}


[Serializable]
public class DebugEvent : DialogueEvent {
    public string Message;

    public override Task Execute() {
        Debug.Log(Message);
        return Task.CompletedTask;
    }
}

[Serializable]
public class WaitEvent : DialogueEvent {
    public float Time;

    public override async Task Execute() {
        // Awaits Unity's Awaitable for Time seconds, so whoever awaits Execute pauses on this
        // event until the time elapses.
        await Awaitable.WaitForSecondsAsync(Time);
    }
}

[Serializable]
public class RevealPreferenceEvent : DialogueEvent {
    public string preference;

    public override Task Execute() {
        Debug.Log("perference is " + preference);
        return Task.CompletedTask;
    }
}

// Stand-in for UnityEngine.MonoBehaviour, its coroutines (Coroutine, WaitForSeconds) and Invoke timers.
using System.Collections;

namespace UnityEngine {

public class MonoBehaviour : Behaviour {
    internal bool awoken, started, live;   // live: OnEnable ran and OnDisable has not since

    // Brings the life cycle up to date with the object's state: pending Awake, then OnEnable/OnDisable.
    internal void UpdateState() {
        if (destroyed || go is null) return;
        if (!awoken && go.activeInHierarchy) {
            awoken = true;
            Message("Awake");
            if (destroyed) return;
        }
        bool should = awoken && enabled_ && go.activeInHierarchy;
        if (should == live) return;
        live = should;
        if (should) Message("OnEnable");
        else {
            Message("OnDisable");
            if (!go.activeInHierarchy) Runtime.StopCoroutines(this, null);
        }
    }

    // Calls a life-cycle method by name if the class has one; an IEnumerator result runs as a coroutine.
    internal void Message(string method) {
        var m = Runtime.FindMethod(GetType(), method);
        if (m == null || m.GetParameters().Length != 0) return;
        if (Runtime.Call(this, m, null) is IEnumerator e) StartCoroutine(e);
    }

    public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
    public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
    public Coroutine StartCoroutine(string methodName, object value) {
        var m = Runtime.FindMethod(GetType(), methodName);
        if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
        return StartCoroutine(Runtime.Call(this, m, value) as IEnumerator, methodName);
    }
    Coroutine StartCoroutine(IEnumerator routine, string name) {
        if (routine == null) return null;
        if (!go.activeInHierarchy || destroyed) {
            Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
            return null;
        }
        var c = new Coroutine { owner = this, routine = routine, name = name };
        Runtime.coroutines.Add(c);
        c.Step();
        return c;
    }

    public void StopCoroutine(string methodName) { Runtime.StopCoroutines(this, methodName); }
    public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
    public void StopAllCoroutines() { Runtime.StopCoroutines(this, null); }

    public void Invoke(string methodName, float time) {
        Runtime.invokes.Add(new Runtime.Invocation { owner = this, name = methodName, at = Time.time + time });
    }
    public void CancelInvoke(string methodName) { Runtime.invokes.RemoveAll(i => i.owner == (object)this && i.name == methodName); }
    public void CancelInvoke() { Runtime.invokes.RemoveAll(i => i.owner == (object)this); }

    public static void print(object message) { Debug.Log(message); }
}

public class YieldInstruction { }

public sealed class WaitForSeconds : YieldInstruction {
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public sealed class Coroutine : YieldInstruction {
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal string name;
    internal bool done;
    object wait;       // what the last step yielded: null, a WaitForSeconds, or a Coroutine
    float until;
    Coroutine waiter;  // the coroutine waiting for this one; it goes on as soon as this one ends
    int frame = -1;    // the frame of the last step: a routine goes on at most once a frame

    internal bool Ready {
        get {
            if (frame == Time.frameCount) return false;
            if (wait is Coroutine c) return c.done;
            if (wait is WaitForSeconds) return Time.time >= until - 1E-04f;
            return true;
        }
    }

    // Runs the routine to its next yield. A nested IEnumerator runs as a child coroutine that this one waits for;
    // a child that is already finished is passed at once.
    internal void Step() {
        frame = Time.frameCount;
        while (!done) {
            if (owner.destroyed) { done = true; return; }
            object y;
            try {
                if (!routine.MoveNext()) {
                    done = true;
                    if (waiter != null && !waiter.done && waiter.wait == this) waiter.Step();
                    return;
                }
                y = routine.Current;
            } catch (System.Exception e) {
                done = true;
                Debug.LogException(e);
                return;
            }
            if (y is IEnumerator inner) y = owner.StartCoroutine(inner);
            if (y is WaitForSeconds w) until = Time.time + w.seconds;
            if (y is Coroutine c) {
                if (c.done) continue;
                c.waiter = this;
            }
            wait = y is WaitForSeconds || y is Coroutine ? y : null;
            return;
        }
    }
}

}

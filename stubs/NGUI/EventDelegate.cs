// Stand-in for NGUI's EventDelegate: callback lists that buttons, toggles and tweens run.
using System.Collections.Generic;

public class EventDelegate {
    public delegate void Callback();

    readonly Callback mCallback;
    public bool oneShot;

    public EventDelegate(Callback call) { mCallback = call; }

    public void Execute() { if (mCallback != null) mCallback(); }

    // Replaces the list's content with this one callback.
    public static void Set(List<EventDelegate> list, Callback callback, bool oneShot = false) {
        if (list == null) return;
        list.Clear();
        Add(list, callback, oneShot);
    }

    public static void Add(List<EventDelegate> list, Callback callback, bool oneShot = false) {
        if (list != null) list.Add(new EventDelegate(callback) { oneShot = oneShot });
    }

    // Runs each delegate of the list once; one-shot ones are taken out. A delegate removed by an earlier one is skipped.
    public static void Execute(List<EventDelegate> list) {
        if (list == null) return;
        foreach (var del in list.ToArray()) {
            if (!list.Contains(del)) continue;
            if (del.oneShot) list.Remove(del);
            del.Execute();
        }
    }
}

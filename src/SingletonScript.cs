using System;
using System.Collections.Generic;

/// <summary>
/// A Script of which one live instance per concrete type is the master. RegisterSingleton (from
/// Awake) makes the first instance master and runs its ManualInit; a later one gets false while
/// the master is alive, and takes over once the master is destroyed.
/// </summary>
public class SingletonScript : Script
{
    private static readonly Dictionary<Type, SingletonScript> masters = new Dictionary<Type, SingletonScript>();

    public bool Master
    {
        get
        {
            SingletonScript master;
            return masters.TryGetValue(GetType(), out master) && master == this;
        }
    }

    public bool RegisterSingleton()
    {
        SingletonScript master;
        // Unity's equality: a destroyed master compares equal to null.
        if (masters.TryGetValue(GetType(), out master) && master != null)
        {
            return master == this;
        }
        masters[GetType()] = this;
        ManualInit();
        return true;
    }

    protected virtual void ManualInit()
    {
    }
}

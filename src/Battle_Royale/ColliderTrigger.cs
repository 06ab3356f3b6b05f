/*
 * Forwards Unity trigger enter and exit callbacks on this object as C# events, carrying the other
 * collider in a generic EventArgs holder.
 */
using UnityEngine;

namespace Battle_Royale {
/// <summary>
/// Holds one value of any type in an EventArgs; SomeObject returns that same value.
/// </summary>
public class EventArgsGeneric<T>  : System.EventArgs
{
    private T _someObj;
    public EventArgsGeneric (T obj)
    {
        _someObj = obj;
    }

    public T SomeObject
    {
        get { return _someObj; }
    }
}

public class ColliderTrigger : MonoBehaviour 
{
    public event System.EventHandler<EventArgsGeneric<Collider>> TriggerEnter;
    public event System.EventHandler<EventArgsGeneric<Collider>> TriggerExit;

    void OnTriggerEnter(Collider other) 
    {
        if (TriggerEnter != null)
        {
            TriggerEnter (this, new EventArgsGeneric<Collider>(other));
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (TriggerExit != null)
        {
            TriggerExit(this, new EventArgsGeneric<Collider>(other));
        }
    }
}
}

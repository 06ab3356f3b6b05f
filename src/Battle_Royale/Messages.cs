/*
 * Serializable data that pairs message keys with localization keys, stored as an array so Unity's
 * serializer can fill it.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
    [Serializable]
    public class Messages
    { 
	    [SerializeField] public MessagesTopsItem[] messagesTops;
    }
    

    [Serializable]
    public class MessagesTopsItem
    {
	    [SerializeField] public string Key;
	    [SerializeField] public string LocKey;
    }
}

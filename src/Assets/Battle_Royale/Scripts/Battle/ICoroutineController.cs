/*
 * Lets code start and stop Unity coroutines through an object that can host them.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Battle_Royale.Scripts.Battle
{
    public interface ICoroutineController
    {
        Coroutine StartCoroutine(IEnumerator routine);
        void StopCoroutine(Coroutine routine);
    }
}

using Battle_Royale;
using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// Тестируем работу со спавнами объектов
    /// </summary>
    public class TestPools : BaseObj
    {
        [SerializeField]
        private string resName;
        [SerializeField]
        private GameObject prefab;
        private GameObject res;
        private GameObject pref1;
        private GameObject pref2;
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.T))
            {
                Boot.PreSpawn(resName);
                Boot.PreSpawn(prefab);
                res = Boot.Spawn(transform, resName);
                pref1 = Boot.Spawn(transform, prefab.name);
                pref2 = Boot.Spawn(transform, prefab);
            }
            if (Input.GetKeyDown(KeyCode.U))
            {
                Boot.Despawn(res);
            }
            if (Input.GetKeyDown(KeyCode.I))
            {
                Boot.Despawn(pref1);
            }
            if (Input.GetKeyDown(KeyCode.O))
            {
                Boot.Despawn(pref2);
            }
        }
    }
}

/*
 * Implements IJacketHandler without adding any members of its own.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace Battle_Royale
{
    public class JacketHandler : IJacketHandler
    {


    }
}

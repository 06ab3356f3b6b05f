/*
 * Declares no members of its own beyond what BaseUI provides.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class UIHints : BaseUI
    {
    }
}

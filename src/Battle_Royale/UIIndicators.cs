/*
 * A panel type with no members beyond what it inherits from BaseUI.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIIndicators : BaseUI
    {
    }
}

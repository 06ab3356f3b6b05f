/*
 * Delegate type for callbacks that receive a slot's SlotType.
 */
namespace Battle_Royale
{
    public delegate void UISlotHandler(SlotType type);
}

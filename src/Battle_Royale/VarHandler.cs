/*
 * Parameterless delegate type for callbacks that take and return nothing.
 */
namespace Battle_Royale
{
    public delegate void VarHandler();
}

/*
 * Selectable match modes: solo, group and zombies.
 */
namespace Battle_Royale
{
    public enum GameMode
    {
        PlayAlone,
        Group,
        Zombies
    }
}

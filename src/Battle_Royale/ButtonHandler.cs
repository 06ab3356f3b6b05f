/*
 * Callback signature for events raised with the advanced button that triggered them.
 */
namespace Battle_Royale
{
    public delegate void ButtonHandler(ButtonAdvanced button);
}

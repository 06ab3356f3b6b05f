/*
 * Attribute with no data that can be applied only to fields.
 */
using System;

namespace Battle_Royale
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ShowOnlyAttribute : Attribute
    {
    }
}

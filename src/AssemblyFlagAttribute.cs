/*
 * An assembly-level attribute, allowed once and not inherited, that stores the flag passed to its
 * constructor.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = false)]
internal sealed class AssemblyFlagAttribute : Attribute
{
    bool wildcard;
    bool initialized;
    public AssemblyFlagAttribute(bool on)
    {
        wildcard = on;
        initialized = true;
    }
}

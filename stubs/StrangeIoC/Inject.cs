// Stand-in for StrangeIoC's [Inject] attribute (global namespace): marks a public property that the
// context fills; the optional name selects a named binding (e.g. ContextKeys.CONTEXT_VIEW).
using System;

[AttributeUsage(AttributeTargets.Property)]
public class Inject : Attribute
{
    public Inject()
    {
    }

    public Inject(object name)
    {
        this.name = name;
    }

    public object name { get; private set; }
}

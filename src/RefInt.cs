/*
 * Wraps an int in a class so holders share one mutable value.
 */
using System;

public class RefInt
{

    public int i;

    public RefInt(Int32 value)
    {
        i = value;
    }
}

/*
 * Holds HP, STR, INT and AGI values and an updateTime starting at 0.
 */
using System;

public class TrialBuffEffect
{
    public Int32 HP;
    public Single STR;
    public Int32 INT;
    public Int32 AGI;

    public Int64 updateTime = 0;
}

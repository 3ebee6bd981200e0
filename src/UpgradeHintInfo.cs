/*
 * Pairs an upgrade hint kind with two integer parameters.
 */
using UnityEngine;

public class UpgradeHintInfo
{
    public eUpgradeHintKind kind;
    public int parameter_1;
    public int parameter_2;

    public UpgradeHintInfo(eUpgradeHintKind kind)
    {
        this.kind = kind;
    }
}

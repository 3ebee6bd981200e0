/*
 * Serializable table row holding one rank byte and an array of integer entries.
 */
using System;

[Serializable]
public class EqMaterialTabData
{
    public byte Rank; //稀有度(1~6)
    public int[] idx;//個rank可以用來進化的卡片(cardid為索引)
}

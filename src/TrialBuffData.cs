using System;

public class TrialBuffData
{
    public int ID;
    /// <summary>
    /// 1 HP up, 2 strength up, 3 intelligence up, 4 priority up.
    /// </summary>
    public int BuffKind;  //建Buff种类 1.体力UP 2.力量up 3.智力up 4.优先权up
    /// <summary>
    /// Percent value, shown as "+N%".
    /// </summary>
    public Single UpPrecentage;  //数值上升的百分比
    public int Cost;    //显示该商品的单价 
    public String Name; //种类名
    /// <summary>
    /// Colour set: 1 red, 2 green, 3 blue, 4 multicolour.
    /// </summary>
    public int SpriteKind;  //显示的色系 1.红色 2.绿色 3.蓝色 4.彩色
}

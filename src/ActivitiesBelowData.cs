/*
 * Plain bundle of a sale event tab, its UI objects and callbacks; it holds no logic, and every
 * field is public for callers to fill.
 */
using UnityEngine;
using System;

public class ActivitiesBelowData
{
    public int index;
    public SaleEventTabData data;
    public UIScrollView BelowScrollViewComp;
    public GameObject obj;
    public GameObject parent;
    public Action<SaleEventTabData> act;
    public Action pageSelectAct; //可用于跳转页签用
    public RecommendSaleInfo RecommendSaleData;
    public Predicate<RecommendSaleInfo> RecommendSaleAct;
    public Action UpdateRemindAct;
}

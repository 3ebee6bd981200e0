/// <summary>
/// ConstantTab ids that rank limits are read from: the card limit of rank r is id CRV1Limit + r,
/// the equipment limit of base rank r is id ERV1Limit + r (EquipmentInfo reads 16 + r).
/// </summary>
public enum eConstantTab
{
	CRV1Limit = 10,
	ERV1Limit = 16
}

namespace MapPlayCommonDefine
{
	public class Define
	{
		/// <summary>
		/// Line an enemy stands on, as PlayDataMgr.FindLinePos reads it: 0 the front half, 1 the
		/// back half, any other value anywhere.
		/// </summary>
		public enum StageELineMode
		{
			kStageENearLine,
			kStageEFarLine,
			kStageEMiddleLine
		}
	}
}

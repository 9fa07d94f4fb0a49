using System;

namespace PlayShared
{
	/// <summary>
	/// Marks which step of the cursor a method belongs to; it documents the code and does nothing.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class Mark : Attribute
	{
		public enum MarkType
		{
			CURSOR_STEP_0,
			CURSOR_STEP_1,
			CURSOR_STEP_2,
		}

		public MarkType type;

		public Mark(MarkType type)
		{
			this.type = type;
		}
	}
}

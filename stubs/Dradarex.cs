// Stand-in for the maker's shared Unity library (namespace Dradarex.UnityCommon), of which the package
// editor uses a property-setting helper and the container type of its two lists.
namespace Dradarex.UnityCommon
{
	public enum CONTAINER_TYPE
	{
		NONE,
		TYPE_1,
		TYPE_2,
	}

	public static class SetPropUtil
	{
		/// <summary>Assigns newValue and answers true when it differs from current (two nulls are equal).</summary>
		public static bool SetClass<T>(ref T current, T newValue) where T : class
		{
			if ((current == null && newValue == null) || (current != null && current.Equals(newValue)))
				return false;
			current = newValue;
			return true;
		}
	}
}

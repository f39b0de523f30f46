using System;

namespace Boomlagoon.JSON
{	
	/// <summary>
	/// This JSON value type
	/// </summary>
	public enum JSONValueType
	{
		/// <summary>
		/// String is 0, so an unset JSONValueType reads as String. Ulong and Long are kept apart
		/// from Number.
		/// </summary>
		String = 0,		
		Number,
		Ulong,
        Long,
		Object,
		Array,
		Boolean,
		Null
	}

}

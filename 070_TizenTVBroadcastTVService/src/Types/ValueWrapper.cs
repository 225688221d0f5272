using System;

namespace Tizen.TV.Broadcast.TVService.Types
{
	/// <summary>
	/// Wrapper class for nullable value holding both value and type
	/// </summary>
	internal class ValueWrapper
	{
		/// <summary>
		/// The pointer is kept alongside its Type so a consumer knows how to read it. This class
		/// does not own or free the pointer.
		/// </summary>
		public unsafe ValueWrapper(void* val, Type type)
		{
			Value = val;
			ValueType = type;
		}

		public unsafe void* Value { get; set; }
		public Type ValueType { get; set; }
	}
}

/*
 * Holds a reflected member, its type, and whether it is a field, with fields laid out in declared
 * order.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace LitJson
{
	[StructLayout (LayoutKind.Sequential)]
	internal struct PropertyMetadata {
		public MemberInfo Info;
		public bool       IsField;
		public System.Type Type;
	}
}
